using System;

namespace Beltelio.SemanticEvent
{
	/// <summary>
	/// Declares an event a class raises: "Name -> phrase | other phrase", a description and the argument types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class EventProviderAttribute : Attribute
	{
		public EventProviderAttribute(string declaration, string description, params Type[] parameterTypes)
		{
			var arrow = declaration.IndexOf("->", StringComparison.Ordinal);
			if (arrow < 0)
			{
				throw new ArgumentException("Event declaration needs 'Name -> phrase': " + declaration);
			}
			EventName = declaration.Substring(0, arrow).Trim();
			EventPhrase = declaration.Substring(arrow + 2).Trim();
			Description = description;
			ParameterTypes = parameterTypes ?? new Type[0];
		}

		public string EventName { get; private set; }

		public string EventPhrase { get; private set; }

		public string Description { get; private set; }

		public Type[] ParameterTypes { get; private set; }
	}
}
