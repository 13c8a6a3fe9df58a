namespace Solnelix.MiniGames
{
	public class BingoGame : TurnBasedMiniGame<
		BingoData,
		CommonGameInfoData<BingoData>,
		CommonStateData<BingoData>,
		CommonQuizResultData<BingoData, CommonStateData<BingoData>>,
		CommonQuizSelectionResultData<BingoData>>
	{
	}
}
