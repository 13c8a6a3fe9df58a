namespace Solnelix.MiniGames
{
	public class BingoData : GameData
	{
	}
}
