namespace Solnelix.MiniGames
{
	/// <summary>
	/// マジカルファイアのゲームデータ（GameData にスコアを加えたもの）
	/// </summary>
	public class MagicalFireData : GameData
	{
		// チームのスコア
		public int Score { get; set; }
	}
}
