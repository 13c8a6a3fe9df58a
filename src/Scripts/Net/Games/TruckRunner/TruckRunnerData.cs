namespace Solnelix.MiniGames
{
	public class TruckRunnerData : GameData
	{
	}
}
