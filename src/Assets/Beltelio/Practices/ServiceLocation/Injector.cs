using System;
using System.Reflection;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Fills the [Inject] fields of an object from the current service locator.
    /// </summary>
    public static class Injector
    {
        private const BindingFlags FieldFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void InjectDependencies(object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(FieldFlags))
                {
                    if (Attribute.IsDefined(field, typeof(InjectAttribute)))
                    {
                        field.SetValue(target, ServiceLocator.Current.GetInstance(field.FieldType));
                    }
                }
            }
        }
    }
}
