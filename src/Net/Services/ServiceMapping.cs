/*
 * Pairs a service interface type with its implementation type; the hub adds each pair to
 * GameServices and later unregisters its service type.
 */
using System;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// サービス対応表
	/// </summary>
    internal struct ServiceMapping
    {
        public readonly Type ServiceType;
        public readonly Type ImplementationType;

        public ServiceMapping(Type serviceType, Type implType)
        {
            ServiceType = serviceType;
            ImplementationType = implType;
        }
    }
}
