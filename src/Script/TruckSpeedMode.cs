/// <summary>
/// トラックの速さの段階（煙とエンジンのアニメーションを切り替える）
/// </summary>
public enum TruckSpeedMode
{
	None,		// 停止
	Normal,		// 10未満
	Speed,		// 10~20
	SuperSpeed,	// 20以上
}
