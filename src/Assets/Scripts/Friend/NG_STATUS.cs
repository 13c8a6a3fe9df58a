/// <summary>
/// NG登録・解除・確認 (api/ng) の結果
/// </summary>
public enum NG_STATUS
{
	NO_ERROR = 0,
	NG = 1,
	ALREADY_REGISTERED = 2,
	NOT_REGISTERED = 3,
	NO_TARGET_ID = 4,
	I_AM_NG_USER = 5,
	I_AM_NOT_NG_USER = 6,
}
