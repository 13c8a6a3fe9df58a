/// <summary>
/// サークルの方針 (サーバの policy_type)
/// </summary>
public enum eCirclePolicyType
{
	None = 0,
	Waiwai,
	Mattari,
	Mypace,
	Gattsuri,
}
