/// <summary>
/// Card ranks rise from C3 = 0 through CA = 11 and C2 = 12 to Joker = 13, with NotUse -1 and Pass
/// 99; the aliases reuse values, so Two equals C2.
/// </summary>
public enum CardNumber
{
	NotUse = -1,
	C3 = 0,
	C4,
	C5,
	C6,
	C7,
	C8,
	C9,
	C10,
	CJ,
	CQ,
	CK,
	CA,
	C2,
	Joker,
    Pass = 99,
	// DaifugoTurnManager の呼び名
	Three = C3,
	Five = C5,
	King = CK,
	Two = C2
}
