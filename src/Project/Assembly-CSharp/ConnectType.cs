/// <summary>
/// How two items connect: None, SameHead, SameTail or Continue, valued 0 to 3.
/// </summary>
public enum ConnectType
{
	None = 0,
	SameHead = 1,
	SameTail = 2,
	Continue = 3,
}
