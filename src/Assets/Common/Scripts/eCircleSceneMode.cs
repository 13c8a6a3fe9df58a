/// <summary>
/// サークル画面の開き方
/// </summary>
public enum eCircleSceneMode
{
    Normal = 0,
    InviteList,
    RequestList,
    SerchCodeCircle,
}
