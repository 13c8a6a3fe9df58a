/*
 * Ordered sequence of the action references read from one action-list statement; an instance can
 * be built only through CreateFromStatement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class ActionList : IEnumerable<ActionReference>
	{
		List<ActionReference> _actions;

		ActionList()
		{
			_actions = new List<ActionReference>();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		internal static ActionList CreateFromStatement(Statement stmt)
		{
			var list = new ActionList();
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				// Only direct child statements of type ActionReference are kept, in their original
				// order; tokens and other statement kinds are skipped.
				if (s != null && s.Type == StatementType.ActionReference)
				{
					list._actions.Add(ActionReference.CreateFromStatement(s));
				}
			}
			return list;
		}

		public IEnumerator<ActionReference> GetEnumerator()
		{
			return _actions.GetEnumerator();
		}
	}
}
