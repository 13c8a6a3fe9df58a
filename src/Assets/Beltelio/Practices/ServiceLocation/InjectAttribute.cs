using System;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Marks a field to be filled with the registered service of its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class InjectAttribute : Attribute
    {
    }
}
