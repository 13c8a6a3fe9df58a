/// <summary>
/// サークルへの参加方法 (サーバの join_type)
/// </summary>
public enum eCircleRequestType
{
    None = 0,
    Auto,
    Judge,
    No,
}
