using System;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Marks a registered type whose created instances get their dependencies injected.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class InjectableAttribute : Attribute
    {
    }
}
