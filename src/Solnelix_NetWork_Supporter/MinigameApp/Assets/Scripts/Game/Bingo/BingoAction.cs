/*
 * Holds one bingo game action: its type and integer parameters, fixed at construction. SlimData
 * stays null until CreateSlimData copies the turn flag, last answer result and answerer index from
 * a BingoData.
 */
using Solnelix.MiniGames;


public class BingoAction
{
	public BingoAction(BINGOGAME_ACTION_TYPE type, params int[] data)
	 { Type = type; Parameters = data; }

	/// <summary> アクションのタイプ</summary>
	public BINGOGAME_ACTION_TYPE Type 	{get;private set;}
	/// <summary> パラメーター</summary>
	public int[] Parameters			  	{get;private set;}
	/// <summary> スリムデータ</summary>
	public MinigameSlimData	SlimData	{get;private set;}

	public void CreateSlimData(BingoData a_gameData)
	{
		SlimData	= new MinigameSlimData();

		SlimData.IsCurrentPlayersTurn	= a_gameData.IsCurrentPlayersTurn;
		SlimData.LastAnswerResult		= a_gameData.LastAnswerResult;
		SlimData.AnswererIndex			= a_gameData.AnswererIndex;
	}
}
