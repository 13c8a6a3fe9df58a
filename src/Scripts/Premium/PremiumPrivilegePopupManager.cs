/// <summary>
/// Yahoo!プレミアム特典の受け取り状態（サーバーの is_received の status）
/// </summary>
public static class PremiumPrivilegePopupManager
{
	public enum Phase
	{
		cannot = 0,		// プレミアム会員ではない
		already = 1,	// 今月は受け取り済み
		can = 2,		// 受け取れる
		noLogin = 3,	// Yahoo! JAPAN IDでログインしていない
	}
}
