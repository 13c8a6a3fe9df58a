/*
 * A compiled behavior pairs the actions to run with the events that trigger them. CreateFromRoot
 * creates one behavior for each SemanticBehavior child of the root. CreateFromStatement fills the
 * action and event lists from the matching child statements.
 */
using System;
using System.Collections.Generic;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class SemanticBehavior
	{
		ActionList _actionList;
		EventList _eventList;

		SemanticBehavior()
		{
		}

		/// <summary>
		/// Null if the statement had no ActionList child.
		/// </summary>
		public ActionList Actions
		{
			get { return _actionList; }
		}

		/// <summary>
		/// Null if the statement had no EventList child.
		/// </summary>
		public EventList Events
		{
			get { return _eventList; }
		}

		internal static SemanticBehavior[] CreateFromRoot(Statement stmt)
		{
			var list = new List<SemanticBehavior>();
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				if (s != null && s.Type == StatementType.SemanticBehavior)
				{
					list.Add(SemanticBehavior.CreateFromStatement(s));
				}
			}
			return list.ToArray();
		}

		static SemanticBehavior CreateFromStatement(Statement stmt)
		{
			var beh = new SemanticBehavior();
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				if (s != null)
				{
					// If a list kind appears more than once, the later one replaces the earlier.
					if (s.Type == StatementType.ActionList)
					{
						beh._actionList = ActionList.CreateFromStatement(s);
					}
					else if (s.Type == StatementType.EventList)
					{
						beh._eventList = EventList.CreateFromStatement(s);
					}
				}
			}
			return beh;
		}
	}
}
