/*
 * Holds one queued quiz step: its type and integer parameters and, for answer selections, a
 * snapshot of the received answer state.
 */
using System;
using Solnelix.Net;
using Solnelix.Net.Services;
using Solnelix.Models;
using Solnelix.MiniGames;
using ZendeTra;

public class TruckQuizAction
{
    public TruckQuizAction(TruckQuizActionType type, params int[] data)
    {
        Type = type;
        Parameters = data;
    }

    public TruckQuizActionType Type
    {
        get;
        private set;
    }

    public int[] Parameters
    {
        get;
        private set;
    }

    public MinigameSlimData SlimData
    {
        get;
        private set;
    }

    /// <summary>
    /// Copies the turn flag, last result and answerer index when the action is queued, so later
    /// packets cannot change them.
    /// </summary>
    public void CreateSlimData(TruckRunnerData data)
    {
        SlimData = new MinigameSlimData();
        SlimData.IsCurrentPlayersTurn = data.IsCurrentPlayersTurn;
        SlimData.LastAnswerResult = data.LastAnswerResult;
        SlimData.AnswererIndex = data.AnswererIndex;
    }
}
