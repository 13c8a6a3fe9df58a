/// <summary>
/// Five image kinds numbered 1 to 5, from CABBAGE to TURNIP.
/// </summary>
public enum FireLetterImageType
{
	CABBAGE = 0x01,
	CARROT = 0x02,
	MEAT = 0x03,
	TOMATO = 0x04,
	TURNIP = 0x05
}
