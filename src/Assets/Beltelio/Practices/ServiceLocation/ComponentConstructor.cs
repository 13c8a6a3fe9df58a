using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  "Constructs" a component service: a new GameObject under the services root carrying the component.
    /// </summary>
    internal sealed class ComponentConstructor : ConstructorInfo
    {
        private readonly Type _componentType;
        private readonly WeakReference _parentRef;

        public ComponentConstructor(Type componentType, WeakReference parentRef)
        {
            _componentType = componentType;
            _parentRef = parentRef;
        }

        public override object Invoke(BindingFlags invokeAttr, Binder binder, object[] parameters, CultureInfo culture)
        {
            var obj = new GameObject(_componentType.Name);
            var parent = _parentRef != null ? _parentRef.Target as GameObject : null;
            if (parent != null)
            {
                obj.transform.parent = parent.transform;
            }
            else
            {
                UnityEngine.Object.DontDestroyOnLoad(obj);
            }

            return obj.AddComponent(_componentType);
        }

        public override object Invoke(object obj, BindingFlags invokeAttr, Binder binder, object[] parameters, CultureInfo culture)
        {
            return Invoke(invokeAttr, binder, parameters, culture);
        }

        public override ParameterInfo[] GetParameters()
        {
            return new ParameterInfo[0];
        }

        public override MethodImplAttributes GetMethodImplementationFlags()
        {
            return MethodImplAttributes.Managed;
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            return new object[0];
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return new object[0];
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return false;
        }

        public override MethodAttributes Attributes
        {
            get { return MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName; }
        }

        public override RuntimeMethodHandle MethodHandle
        {
            get { throw new NotSupportedException(); }
        }

        public override string Name
        {
            get { return ConstructorName; }
        }

        public override Type DeclaringType
        {
            get { return _componentType; }
        }

        public override Type ReflectedType
        {
            get { return _componentType; }
        }
    }
}
