namespace Solnelix.MiniGames
{
	/// <summary>
	/// ロビー（トップ画面）のゲームデータ
	/// </summary>
	public class LobbyRunnerData : GameData
	{
		public float Speed { get; set; }

		public float Distance { get; set; }
	}
}
