/*
 * Ordered sequence of the events read from one event-list statement; only direct child statements
 * of type Event become Event objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class EventList : IEnumerable<Event>
	{
		List<Event> _events;

		EventList()
		{
			_events = new List<Event>();
		}

		/// <summary>
		/// The non-generic enumerator forwards to the generic one over the same list.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		internal static EventList CreateFromStatement(Statement stmt)
		{
			var list = new EventList();
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				if (s != null && s.Type == StatementType.Event)
				{
					list._events.Add(Event.CreateFromStatement(s));
				}
			}
			return list;
		}

		public IEnumerator<Event> GetEnumerator()
		{
			return _events.GetEnumerator();
		}
	}
}
