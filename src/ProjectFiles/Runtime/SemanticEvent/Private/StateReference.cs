/*
 * A phrase that names one state; its words come from the statement through Phrase.ParsePhrase.
 */
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class StateReference : Phrase
	{
		StateReference()
		{
		}

		internal static StateReference CreateFromStatement(Statement stmt)
		{
			var stateRef = new StateReference();
			stateRef.ParsePhrase(stmt);
			return stateRef;
		}
	}
}
