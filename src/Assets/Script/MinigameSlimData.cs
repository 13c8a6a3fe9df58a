/*
 * Plain holder for the last answer result, the current player's turn flag and the answerer index.
 */
using Solnelix.Models;
using Solnelix.MiniGames;
using Solnelix.Net.Services;


public class MinigameSlimData
{
    public AnsweringResult LastAnswerResult;
    public bool IsCurrentPlayersTurn;
    public int AnswererIndex;
}
