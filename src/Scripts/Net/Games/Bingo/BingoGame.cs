namespace Solnelix.MiniGames
{
	/// <summary>
	/// タクティクスビンゴ：選んだ番号でビンゴカードを開け、ビンゴで他のプレイヤーの城を攻める
	/// </summary>
	public class BingoGame : TurnBasedMiniGame<
		BingoData,				// MyGameNameData
		BingoGameInfoData,		// MyGameNameGameData
		BingoStateData,			// MyGameNameStateData
		CommonQuizResultData<BingoData, BingoStateData>,
		CommonQuizSelectionResultData<BingoData>>
	{
	}
}
