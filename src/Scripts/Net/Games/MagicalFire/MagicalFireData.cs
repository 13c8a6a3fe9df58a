namespace Solnelix.MiniGames
{
	public class MagicalFireData : GameData
	{
	}
}
