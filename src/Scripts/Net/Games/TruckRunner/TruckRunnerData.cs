namespace Solnelix.MiniGames
{
	/// <summary>
	/// トラックランナーのゲームデータ（GameData にトラックの速度と距離を加えたもの）
	/// </summary>
	public class TruckRunnerData : GameData
	{
		// トラックの速度
		public float Speed { get; set; }

		// 走った距離（スコア）
		public float Distance { get; set; }
	}
}
