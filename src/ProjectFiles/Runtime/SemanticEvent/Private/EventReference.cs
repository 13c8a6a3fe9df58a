/*
 * A phrase that names one event; its words come from the statement through Phrase.ParsePhrase.
 */
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class EventReference : Phrase
	{
		EventReference()
		{
		}

		internal static EventReference CreateFromStatement(Statement stmt)
		{
			var eventRef = new EventReference();
			eventRef.ParsePhrase(stmt);
			return eventRef;
		}
	}
}
