/*
 * Receives bingo minigame events from the server connection and turns them into a serial queue of
 * scene actions. Each queued receive handler stores the incoming BingoData in m_RecvData and
 * enqueues a typed action. Only one action runs at a time, held in m_RunningAction, and
 * DispatchAction hands it to a BingoQuizSceneController coroutine. The scene calls
 * FinishCurrentAction when its animation ends; that reports readiness to the server and dispatches
 * the next queued action. Player info and game-state updates skip the queue and go straight to the
 * scene. Outgoing calls such as ready, answer and skill are thin forwards to the BingoGame
 * session.
 */
using Beltelio.Data;
using System;
using System.Collections.Generic;
using Solnelix;
using Solnelix.MiniGames;
using Solnelix.Models;

/// <summary>
/// ビンゴゲーム受信処理
/// </summary>
public class BingoEventHandle : IBaseQuizHandle
{
    /// <summary>
    /// Current bingo session. It is fetched again once the connection task completes, and null at
    /// that point is treated as a failed connection.
    /// </summary>
    public Solnelix.MiniGames.BingoGame m_Minigame
    {
        get;
        private set;
    }
    /// <summary>
    /// Pending scene actions in arrival order, drained one at a time by DispatchAction.
    /// </summary>
    private Queue<BingoAction> m_ActionQueue;
    private List<BingoAction> m_SkillQueue;
    /// <summary>
    /// Action whose scene coroutine is still running. While it is non-null, Enqueue only queues.
    /// Only FinishCurrentAction clears it.
    /// </summary>
    private BingoAction m_RunningAction;
    /// <summary>
    /// Latest received data, overwritten by every queued handler. A queued action carries only its
    /// int parameters, so when it is dispatched it reads whatever data was received most recently,
    /// not the data that arrived with it.
    /// </summary>
    private BingoData m_RecvData;

    public override void InitMinigame()
    {
        m_Minigame = MiniGame.CurrentAs<BingoGame>();

        m_ActionQueue = new Queue<BingoAction>();
        m_SkillQueue = new List<BingoAction>();

        // Stays -1 until the first ShowItem action is dispatched and copies the server turn count
        // here. MakeAnswer sends this value with every answer.
        m_TurnCount = -1;

        // The queues are created before this call because the registered handlers can fire once
        // the connection starts. The listed constants name the receive handlers passed to the team
        // connection.
        MissionModel.Instance.CurrentTeam.StartAsync(this,
            SHOW_PLAYER, TRY_SELECT_QUIZ, SHOW_QUIZ_AND_TRY_ANSWER, UPDATE_PLAYER_SELECT, PRINT_RESULT,
                   UPDATE_GAME_STATE, SHOW_SKILL_EFFECT, SHOW_PHASE_TIMEUP, SHOW_GAME_OVER,
                   SHOW_PLAYER_DISCONNECT, SHOW_CHAT_MESSAGE).ContinueWith(_ =>
        {
            // 再取得
            m_Minigame = MiniGame.CurrentAs<BingoGame>();
        }).OnCompleted(_ =>
        {
            // The lost-connection dialog is given Retire as its callback, so a failed connection
            // leads back out of the game.
            if (m_Minigame == null)
            {
                UnityEngine.Debug.Log("ミニゲームルーム接続失敗");
                LostConnection();
                return;
            }
            else
            {
                UnityEngine.Debug.Log("ミニゲームルーム接続完了");
            }
        });
    }
    /// <summary>
    /// Leaves the game in order: stops the handler, retires from the mission, retires and disposes
    /// the session, tears down the scene controller and navigates to the mission scene. The
    /// m_Retire guard makes repeated calls from the pause callback or the dialog return
    /// immediately.
    /// </summary>
    public override void Retire()
    {
        if (m_Retire == true)
        {
            return;
        }

        End();

        if (MissionModel.Instance != null)
        {
            MissionModel.Instance.Retire();
        }

        // When no bingo session was obtained, the generic current minigame is disposed instead, if
        // there is one.
        if (m_Minigame != null)
        {
            m_Minigame.RetireFromMission();
            m_Minigame.Dispose();
        }
        else if (MiniGame.Current != null)
        {
            MiniGame.Current.Dispose();
        }

        // Instance is null when the active page is not the bingo scene, and scene teardown is then
        // skipped.
        if (Bingo.BingoQuizSceneController.Instance != null)
        {
            Bingo.BingoQuizSceneController.Instance.ControlEnd();
            Bingo.BingoQuizSceneController.Instance.GCEnd();
        }

        NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController));
    }
    public void Dispose()
    {
        m_Minigame.Dispose();
    }
    public override void SendDebugCommand()
    {
        m_Minigame.DebugCommand();
    }

    public override void Ready()
    {
        m_Minigame.Ready();
    }
    public override void SendStateReady()
    {
        m_Minigame.StateReady();
    }
    public override void SendMessage(MessageToken message)
    {
        m_Minigame.SendMessage(new MessageToken[] { message });
    }

    public override void UseSkill(int skillIndex)
    {
        m_Minigame.UseSkill(skillIndex);
    }
    /// <summary>
    /// サーバーにあなたの手番ですよと送る(旧クイズ)
    /// </summary>
    public override void ChooseQuiz(int index)
    {
    }
    /// <summary>
    /// 選択番号送信
    /// </summary>
    public void MakeAnswer(int answerIndex)
    {
        // The answer is paired with the turn count from the last ShowItem dispatch, so an answer
        // sent before any ShowItem carries -1.
        m_Minigame.MakeAnswer(MiniGameMultiDefine.TurnRecvDataSet(m_TurnCount, answerIndex));
    }

    /// <summary>
    /// プレイヤー情報受信
    /// </summary>
    protected void ShowPlayers(BingoData data)
    {
        if (m_Retire == true)
        {
            return;
        }

        // Not queued: the scene is initialized at once, and its Load polling can start the intro
        // from then on.
        m_RecvData = data;
        Bingo.BingoQuizSceneController.Instance.RecvShowPlayers(data, m_Minigame);
        StartCheckConnection();
    }


    //ゲーム状態
    protected void UpdateGameState(BingoData data)
    {
        if (m_Retire == true)
        {
            return;
        }

        // Applied immediately, even while a queued action is still animating.
        Bingo.BingoQuizSceneController.Instance.RecvUpdateGameState(data);
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    protected void ShowGameOver(BingoData data)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】Game over");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        // FinishCurrentAction never clears a GameOver action. Once GameOver runs, m_RunningAction
        // stays set and nothing queued after it is dispatched.
        Enqueue(BINGOGAME_ACTION_TYPE.GameOver);

    }

    protected override void ShowPlayerDisconnected(GameData data, int a_GlobalId)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】" + a_GlobalId + "Pとの通信が切れた");
        if (m_Retire == true)
        {
            return;
        }

        Bingo.BingoQuizSceneController.Instance.m_Define.PlayerDisconnect((BingoData)data, a_GlobalId);
    }
    protected override void LostConnection()
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】サーバーとの通信が切れた");
        if (m_Retire == true)
        {
            return;
        }

        Bingo.BingoQuizSceneController.Instance.m_Define.ShowLostConnectionMessage(Retire);
    }

    //スキル発動
    protected void ShowSkillEffect(BingoData data, int playerIndex, int skillIndex)
    {
        // A negative skill index is dropped before the retire check, and no action is queued.
        if (skillIndex < 0)
        {
            return;                  // バトル中  スキルなし
        }

        UnityEngine.Debug.Log("【通信:受信ハンドル】Show Skill Effect");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        Enqueue(BINGOGAME_ACTION_TYPE.UseSkill, playerIndex, skillIndex);
    }
    //フェイズ時間切れ
    protected override void ShowPhaseTimeUp()
    {
    }

    /// <summary>
    /// カード情報
    /// </summary>
    protected void TrySelectQuiz(BingoData data)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】カード情報受信");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        Enqueue(BINGOGAME_ACTION_TYPE.CardMake);
    }

    /// <summary>
    /// 選択肢情報
    /// </summary>
    protected void ShowQuizAndTryAnswer(BingoData data)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】選択肢情報受信");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        Enqueue(BINGOGAME_ACTION_TYPE.ShowItem);
    }

    /// <summary>
    /// プレイヤー回答受付
    /// </summary>
    protected void UpdatePlayerSelectAnswer(BingoData data, int answerIndex)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】選択番号情報受信");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        Enqueue(BINGOGAME_ACTION_TYPE.SelectMark, answerIndex);
    }
    protected void PrintResult(BingoData data)
    {
        UnityEngine.Debug.Log("【通信:受信ハンドル】結果");
        if (m_Retire == true)
        {
            return;
        }

        m_RecvData = data;

        Enqueue(BINGOGAME_ACTION_TYPE.ShowResult);
    }
    /// <summary>
    /// The scene calls this when an action's coroutine ends. StateReady goes to the server unless
    /// the action was ShowItem on this player's turn. GameOver returns before m_RunningAction is
    /// cleared, which freezes the queue. In every other case the running action is cleared and the
    /// next one starts, if any is queued.
    /// </summary>
    public void FinishCurrentAction()
    {
        if (m_Retire == true)
        {
            return;
        }

        if (m_RunningAction == null)
        {
            return;
        }

        UnityEngine.Debug.Log("【通信:送信ハンドル】" + m_RunningAction.Type + "終了");

        if (m_RunningAction.Type == BINGOGAME_ACTION_TYPE.GameOver)
        {
            return;
        }//ゲーム終了とクイズアイテム表示は手動

        // The turn flag is read from the scene controller's own m_RecvData, not from this
        // handler's copy.
        if (m_RunningAction.Type != BINGOGAME_ACTION_TYPE.ShowItem || Bingo.BingoQuizSceneController.Instance.m_RecvData.IsCurrentPlayersTurn == false)
        {
            UnityEngine.Debug.Log("【通信:送信ハンドル】SendStateReady");
            SendStateReady();
        }

        m_RunningAction = null;

        // The next action starts synchronously here, so any code the scene runs after calling
        // FinishCurrentAction runs after the next action has already begun.
        if (m_ActionQueue.Count > 0)
        {
            DispatchAction();
        }
    }

    /// <summary>
    /// Parameters keep the order they were passed in. The action starts at once if nothing is
    /// running; otherwise it waits for FinishCurrentAction.
    /// </summary>
    private void Enqueue(BINGOGAME_ACTION_TYPE type, params int[] data)
    {
        if (m_Retire == true)
        {
            return;
        }

        BingoAction action = new BingoAction(type, data);
        m_ActionQueue.Enqueue(action);

        // Count is at least one right after the enqueue, so only the running-action check decides.
        if (m_ActionQueue.Count > 0
            && m_RunningAction == null)
        {
            DispatchAction();
        }
    }

    /// <summary>
    /// Dequeue throws on an empty queue. Both callers reach this method only with at least one
    /// action queued.
    /// </summary>
    private void DispatchAction()
    {
        if (m_Retire == true)
        {
            return;
        }

        var action = m_ActionQueue.Dequeue();
        m_RunningAction = action;
        UnityEngine.Debug.Log(action.Type + "の処理開始");
        switch (action.Type)
        {
            // Runs synchronously. The scene's RecvShowGameOver calls FinishCurrentAction, which
            // only logs and returns for this type.
            case BINGOGAME_ACTION_TYPE.GameOver:
                Bingo.BingoQuizSceneController.Instance.RecvShowGameOver(m_RecvData);
                break;
            case BINGOGAME_ACTION_TYPE.UseSkill:
                // Parameters[0] is the player index and Parameters[1] the skill index, in the
                // order ShowSkillEffect enqueued them.
                StartCoroutine(Bingo.BingoQuizSceneController.Instance.RecvUseSkill(m_RecvData, action.Parameters[0], action.Parameters[1]));
                break;
            case BINGOGAME_ACTION_TYPE.CardMake:
                StartCoroutine(Bingo.BingoQuizSceneController.Instance.RecvTrySelectQuiz(m_RecvData));
                break;
            case BINGOGAME_ACTION_TYPE.ShowItem:
                // The turn count is taken at dispatch, from m_RecvData as it is at that moment,
                // and tags every later answer until the next ShowItem.
                m_TurnCount = m_RecvData.TurnCount;
                UnityEngine.Debug.Log(m_TurnCount + "ターン目");

                StartCoroutine(Bingo.BingoQuizSceneController.Instance.RecvShowQuizAndTryAnswer(m_RecvData));
                break;
            case BINGOGAME_ACTION_TYPE.SelectMark:
                StartCoroutine(Bingo.BingoQuizSceneController.Instance.RecvUpdatePlayerSelectAnswer(m_RecvData, action.Parameters[0]));
                break;
            case BINGOGAME_ACTION_TYPE.ShowResult:
                StartCoroutine(Bingo.BingoQuizSceneController.Instance.RecvPrintResult(m_RecvData));
                break;
        }
    }
}
