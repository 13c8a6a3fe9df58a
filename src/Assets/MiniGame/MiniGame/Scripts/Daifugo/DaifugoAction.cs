/*
 * Holds one queued game action: its type, the integer parameters given to the constructor, and a
 * turn-state snapshot that stays null until CreateSlimData copies three fields from game data.
 */
using Solnelix.MiniGames;

public class DaifugoAction
{
	public DaifugoAction(DAIFUGOGAME_ACTION_TYPE type, params int[] data)
	{
		Type = type;
		Parameters = data;
	}

	public DAIFUGOGAME_ACTION_TYPE Type { get; private set; }
	public int[] Parameters { get; private set; }
	public MinigameSlimData SlimData { get; private set; }

	/// <summary>
	/// Replaces any earlier snapshot with a new object on each call.
	/// </summary>
	public void CreateSlimData(Solnelix.MiniGames.DaifugoData a_gameData)
	{
		SlimData = new MinigameSlimData();
		SlimData.IsCurrentPlayersTurn = a_gameData.IsCurrentPlayersTurn;
		SlimData.LastAnswerResult = a_gameData.LastAnswerResult;
		SlimData.AnswererIndex = a_gameData.AnswererIndex;
	}
}
