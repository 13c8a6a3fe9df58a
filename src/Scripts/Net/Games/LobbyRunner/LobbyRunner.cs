namespace Solnelix.MiniGames
{
	/// <summary>
	/// ロビー（トップ画面で他のプレイヤーと同じ空間にいる）のミニゲーム
	/// </summary>
	public class LobbyRunner : TurnBasedMiniGame<
		LobbyRunnerData,
		LobbyRunnerGameInfoData,
		LobbyRunnerStateData,
		CommonQuizResultData<LobbyRunnerData, LobbyRunnerStateData>,
		CommonQuizSelectionResultData<LobbyRunnerData>>
	{
	}
}
