/// <summary>
/// Capsule rarity from Normal at 1 up to SuperUltraRare at 6, with no member at 0.
/// </summary>
public enum CapsuleType
{
	Normal = 0x01,
	Rare = 0x02,
	HighRare = 0x03,
	SuperRare = 0x04,
	UltraRare = 0x05,
	SuperUltraRare = 0x06,
}
