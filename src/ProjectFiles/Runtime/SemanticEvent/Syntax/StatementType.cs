namespace Beltelio.SemanticEvent.Syntax
{
	enum StatementType
	{
		Root,
		SemanticBehavior,
		EventList,
		Event,
		EventReference,
		Leave,
		Enter,
		StateReference,
		ActionList,
		ActionReference,
		Phrase,
	}
}
