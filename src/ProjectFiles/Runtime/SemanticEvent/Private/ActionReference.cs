/*
 * A phrase that names one action; its words come from the statement through Phrase.ParsePhrase.
 */
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class ActionReference : Phrase
	{
		ActionReference()
		{
		}

		internal static ActionReference CreateFromStatement(Statement stmt)
		{
			var action = new ActionReference();
			action.ParsePhrase(stmt);
			return action;
		}
	}
}
