using System;
using System.Reflection;
using Beltelio.Internal;

namespace Beltelio
{
	/// <summary>
	/// Subscribes to a source's event without keeping the handler's target alive.
	/// </summary>
	public static class WeakEventManager<TSource, TEventArgs> where TEventArgs : EventArgs
	{
		public static void AddHandler(TSource source, string eventName, EventHandler<TEventArgs> handler)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (handler == null) return;

			var evt = GetEvent(eventName);
			foreach (EventHandler<TEventArgs> single in handler.GetInvocationList())
			{
				var entry = new WeakEventTable.Entry { Event = evt, Method = single.Method };
				var strong = single.Target == null ? single : null;
				entry.Target = strong == null ? new WeakReference(single.Target) : null;
				object src = source;
				EventHandler<TEventArgs> forwarder = (sender, e) =>
				{
					if (strong != null)
					{
						strong(sender, e);
						return;
					}
					var target = entry.Target.Target;
					if (target == null)
					{
						WeakEventTable.Remove(src, entry);
						return;
					}
					entry.Method.Invoke(target, new object[] { sender, e });
				};
				entry.Forwarder = forwarder;
				WeakEventTable.Add(source, entry);
			}
		}

		public static void RemoveHandler(TSource source, string eventName, EventHandler<TEventArgs> handler)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (handler == null) return;

			var evt = GetEvent(eventName);
			foreach (EventHandler<TEventArgs> single in handler.GetInvocationList())
			{
				WeakEventTable.Remove(source, evt, single.Target, single.Method);
			}
		}

		private static EventInfo GetEvent(string eventName)
		{
			var evt = typeof(TSource).GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (evt == null)
			{
				throw new ArgumentException(string.Format("{0} has no event '{1}'.", typeof(TSource), eventName));
			}
			return evt;
		}
	}
}
