/// <summary>
/// トラックランナーの画面で使う数値の定数
/// </summary>
public static class GLOBAL
{
	public const int INT_NEGATIVE_1 = -1;
	public const int INT_ZERO = 0;
	public const int INT_ONE = 1;
	public const int INT_FOUR = 4;
	public const float FLOAT_ZERO_POINT_ONE = 0.1f;
}
