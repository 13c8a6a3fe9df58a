/// <summary>
/// サークルへの参加方法 (サーバの join_type)
/// </summary>
public enum eCircleRequestType
{
    Auto = 1,
    Judge,
    No,
    None,	// the select popup's fourth toggle (toggles[(int)type - 1])
}
