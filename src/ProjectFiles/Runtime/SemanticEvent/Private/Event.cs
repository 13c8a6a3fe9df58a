/*
 * One event of a behavior, in one of three forms: a named event reference, a Leave of a state, or
 * an Enter of a state. CreateFromStatement takes the first child statement of one of those types.
 * For Leave and Enter, SetStates makes the first StateReference the main phrase and the second the
 * optional sub phrase. CallSite reads Type, MainPhrase and SubPhrase to match incoming names.
 */
using System;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class Event
	{
		StatementType _type;
		Phrase _mainPhrase;
		Phrase _subPhrase;

		Event()
		{
		}

		public StatementType Type
		{
			get { return _type; }
		}

		public Phrase MainPhrase
		{
			get { return _mainPhrase; }
		}

		public Phrase SubPhrase
		{
			get { return _subPhrase; }
		}

		internal static Event CreateFromStatement(Statement stmt)
		{
			var evt = new Event();
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				if (s != null)
				{
					if (s.Type == StatementType.EventReference)
					{
						evt._type = StatementType.EventReference;
						evt._mainPhrase = EventReference.CreateFromStatement(s);
						return evt;
					}
					else if (s.Type == StatementType.Leave)
					{
						evt._type = StatementType.Leave;
						SetStates(evt, s);
						return evt;
					}
					else if (s.Type == StatementType.Enter)
					{
						evt._type = StatementType.Enter;
						SetStates(evt, s);
						return evt;
					}
				}
			}
			// If no child is recognised, the event keeps the default type and null phrases.
			return evt;
		}

		static void SetStates(Event evt, Statement leaveOrEnter)
		{
			foreach (var elem in leaveOrEnter.Children)
			{
				var s = elem as Statement;
				if (s != null && s.Type == StatementType.StateReference)
				{
					if (evt._mainPhrase == null)
					{
						evt._mainPhrase = StateReference.CreateFromStatement(s);
					}
					else if (evt._subPhrase == null)
					{
						evt._subPhrase = StateReference.CreateFromStatement(s);
						// Any StateReference after the second is ignored.
						break;
					}
				}
			}
		}

		public override string ToString()
		{
			// For example, a Leave with main phrase "idle" and sub phrase "running" gives "LEAVE
			// 'idle' TO 'running'".
			var str = "Unknown";
			if (_type == StatementType.EventReference)
			{
				str = _mainPhrase.ToString();
			}
			else if (_type == StatementType.Leave)
			{
				str = string.Format("LEAVE '{0}'", _mainPhrase);
				if (_subPhrase != null)
				{
					str += string.Format(" TO '{0}'", _subPhrase);
				}
			}
			else if (_type == StatementType.Enter)
			{
				str = string.Format("ENTER '{0}'", _mainPhrase);
				if (_subPhrase != null)
				{
					str += string.Format(" FROM '{0}'", _subPhrase);
				}
			}
			return str;
		}
	}
}
