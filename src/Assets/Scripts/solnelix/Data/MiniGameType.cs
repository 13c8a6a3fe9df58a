namespace Solnelix.Models
{
	public enum MiniGameType
	{
		MagicalWord = 1,
		TruckRunner = 2,
		ChainSlot = 3,
		DAIFUGO = 4,
		BINGO = 5,
		PACMAN = 6,
		YOKAI = 7,
		COLLECT = 8,
		RUNNER = 9,
		LOBBY = 100,
	}
}
