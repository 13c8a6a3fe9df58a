/// <summary>
/// How cards lie on the desk: one card, same cards or a sequence.
/// </summary>
public enum CardDeskState
{
	OneCard = 0,
	SameCards = 1,
	SequenceCards = 2
}
