using System;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Marks the constructor the service locator uses when a type has several.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class PreferredConstructorAttribute : Attribute
    {
    }
}
