/// <summary>
/// サークルの方針 (サーバの policy_type)
/// </summary>
public enum eCirclePolicyType
{
	Waiwai = 1,
	Mattari,
	Mypace,
	Gattsuri,
	None,	// the select popup's fifth toggle (toggles[(int)type - 1])
}
