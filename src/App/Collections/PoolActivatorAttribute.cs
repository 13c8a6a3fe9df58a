using System;

namespace Beltelio.Collections
{
	/// <summary>
	/// Names, for a reusable type, the class whose constructor initializes its ObjectPool.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class PoolActivatorAttribute : Attribute
	{
		public PoolActivatorAttribute(Type target, Type activator)
		{
			Target = target;
			Activator = activator;
		}

		public Type Target { get; private set; }

		public Type Activator { get; private set; }
	}
}
