namespace Solnelix.MiniGames
{
	public class MagicalFire : TurnBasedMiniGame<
		MagicalFireData,
		CommonGameInfoData<MagicalFireData>,
		CommonStateData<MagicalFireData>,
		CommonQuizResultData<MagicalFireData, CommonStateData<MagicalFireData>>,
		CommonQuizSelectionResultData<MagicalFireData>>
	{
	}
}
