using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Beltelio.Internal
{
	/// <summary>
	/// The weak subscriptions made by WeakEventManager, per event source.
	/// </summary>
	public static class WeakEventTable
	{
		internal sealed class Entry
		{
			public EventInfo Event;
			public WeakReference Target;
			public MethodInfo Method;
			public Delegate Forwarder;
		}

		private static ConditionalWeakTable<object, List<Entry>> _sTable = new ConditionalWeakTable<object, List<Entry>>();

		internal static void Add(object source, Entry entry)
		{
			lock (_sTable)
			{
				_sTable.GetOrCreateValue(source).Add(entry);
				entry.Event.AddEventHandler(source, entry.Forwarder);
			}
		}

		internal static void Remove(object source, EventInfo evt, object target, MethodInfo method)
		{
			lock (_sTable)
			{
				List<Entry> entries;
				if (!_sTable.TryGetValue(source, out entries))
				{
					return;
				}
				var index = entries.FindIndex(e => e.Event == evt && e.Method == method &&
					(e.Target == null ? target == null : ReferenceEquals(e.Target.Target, target)));
				if (index >= 0)
				{
					evt.RemoveEventHandler(source, entries[index].Forwarder);
					entries.RemoveAt(index);
				}
			}
		}

		internal static void Remove(object source, Entry entry)
		{
			lock (_sTable)
			{
				List<Entry> entries;
				if (_sTable.TryGetValue(source, out entries) && entries.Remove(entry))
				{
					entry.Event.RemoveEventHandler(source, entry.Forwarder);
				}
			}
		}

		public static void Shutdown()
		{
			lock (_sTable)
			{
				foreach (var pair in _sTable)
				{
					foreach (var entry in pair.Value)
					{
						entry.Event.RemoveEventHandler(pair.Key, entry.Forwarder);
					}
				}
				_sTable.Clear();
			}
		}
	}
}
