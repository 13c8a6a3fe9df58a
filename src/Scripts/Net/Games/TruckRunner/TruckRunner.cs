namespace Solnelix.MiniGames
{
	public class TruckRunner : TurnBasedMiniGame<
		TruckRunnerData,
		CommonGameInfoData<TruckRunnerData>,
		CommonStateData<TruckRunnerData>,
		CommonQuizResultData<TruckRunnerData, CommonStateData<TruckRunnerData>>,
		CommonQuizSelectionResultData<TruckRunnerData>>
	{
	}
}
