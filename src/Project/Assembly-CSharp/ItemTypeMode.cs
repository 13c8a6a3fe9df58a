/// <summary>
/// Four item kinds: text, dummy text, good and bad.
/// </summary>
public enum ItemTypeMode
{
	ItemText,
	ItemTextDummy,
	ItemGood,
	ItemBad
}
