/*
 * Turns slot minigame network messages into an ordered stream of UI actions. SlotBaseQuizHandle
 * registers its receive handlers through the team's StartAsync, and each handler stores the latest
 * data in m_RecvData and queues a SlotQuizAction. Only one action runs at a time: DispatchAction
 * hands it to SlotQuizController, and the next one starts only when FinishCurrentAction is called
 * or when an action is queued while nothing is running. A selected answer that carries answerer
 * index 99 or a Delete result is held in a side list until a Help or Erase skill arrives, and the
 * skill is then played before the answer. Outgoing calls such as ChooseQuiz, MakeAnswer and
 * CancelSelect carry the turn count taken from the last dispatched question.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.MiniGames;
using Solnelix.Models;
using Solnelix.Net.Services;
using ZendeTra;

public enum SlotQuizActionType
{
    /// <summary>ジャンル選択肢が送られてきた。</summary>
    SelectType = 0,
    /// <summary>問題と選択肢が送られてきた。</summary>
    AnswerPhase,
    /// <summary>リールの決定が送られてきた。</summary>
    SelectAnswer,
    /// <summary>プレイヤーがキャンセルした。</summary>
    DeselectAnswer,
    /// <summary>正誤判定が送られてきた。</summary>
    ShowResult,
    /// <summary>（ローカル）ゲーム開始時。</summary>
    GameStart,
    /// <summary>（ローカル）スキル。</summary>
    UseSkill,
    /// <summary>（ローカル）ゲーム終了。</summary>
    GameOver,
}

/// <summary>
/// One queued step: its type plus the integer arguments of the message, such as reel and choice
/// indices or player and skill indices.
/// </summary>
public class SlotQuizAction
{
    public SlotQuizAction(SlotQuizActionType type, params int[] data)
    {
        this.Type = type;
        this.Parameters = data;
    }

    public SlotQuizActionType Type { get; private set; }
    public int[] Parameters { get; private set; }
    /// <summary>
    /// Null unless CreateSlimData was called; only SelectAnswer actions get it.
    /// </summary>
    public MinigameSlimData SlimData { get; private set; }

    /// <summary>
    /// Copies the turn and answer fields at enqueue time, because m_RecvData is overwritten by
    /// later messages before the action runs.
    /// </summary>
    public void CreateSlimData(Solnelix.MiniGames.ChainSlotData data)
    {
        this.SlimData = new MinigameSlimData();
        this.SlimData.IsCurrentPlayersTurn = data.IsCurrentPlayersTurn;
        this.SlimData.LastAnswerResult = data.LastAnswerResult;
        this.SlimData.AnswererIndex = data.AnswererIndex;
    }
}

#region Slot Base
public class SlotBaseQuizHandle : IBaseQuizHandle
{
    /// <summary>
    /// Actions waiting to run in arrival order.
    /// </summary>
    private Queue<SlotQuizAction> m_ActionQueue;
    /// <summary>
    /// Holding area that pairs Help or Erase skills with the answer selections they affect.
    /// </summary>
    private List<SlotQuizAction> m_SkillQueue;
    /// <summary>
    /// Null while idle; set by DispatchAction and cleared by FinishCurrentAction.
    /// </summary>
    private SlotQuizAction m_RunningAction;

    /// <summary>
    /// Replaced by most incoming messages; actions read it when they are dispatched, not when they
    /// are queued.
    /// </summary>
    public Solnelix.MiniGames.ChainSlotData m_RecvData { get; private set; }
    public Solnelix.MiniGames.ChainSlot m_Minigame { get; private set; }

    //公開関数
    //************************
    public override void InitMinigame()
    {
        // The queues and the minigame reference must exist before StartAsync, since handlers may
        // enqueue as soon as they are registered.
        m_ActionQueue = new Queue<SlotQuizAction>();
        m_Minigame = Solnelix.MiniGames.MiniGame.CurrentAs<Solnelix.MiniGames.ChainSlot>();
        m_SkillQueue = new List<SlotQuizAction>();

        //TurnCountの初期化
        m_TurnCount = -1;

        var team = Solnelix.Models.MissionModel.Instance.CurrentTeam;
        team.StartAsync(
            //メッセージ受信登録
            this, SHOW_PLAYER, TRY_SELECT_QUIZ, SHOW_QUIZ_AND_TRY_ANSWER,
            UPDATE_PLAYER_SELECT, PRINT_RESULT, UPDATE_GAME_STATE,
            SHOW_SKILL_EFFECT, SHOW_PHASE_TIMEUP, SHOW_GAME_OVER, SHOW_PLAYER_DISCONNECT, SHOW_CHAT_MESSAGE, "player deselect answer when answer is canceled")
            .ContinueWith(_ =>
            {
                //接続完了時に接続できたかどうかの確認
                m_Minigame = Solnelix.MiniGames.MiniGame.CurrentAs<Solnelix.MiniGames.ChainSlot>();
            })
            .OnCompleted(_ =>
            {
                // A room that is still missing once the connection finishes is treated as a lost
                // connection, which offers retiring.
                if (m_Minigame == null)
                {
                    Debug.Log("ミニゲームルーム接続失敗");
                    LostConnection();
                    return;
                }
                Debug.Log("ミニゲームルーム接続完了");
            });
    }
    public override void Retire()
    {
        // A second retire is ignored.
        if (m_Retire) return;
        //基底の処理
        End();

        if (MissionModel.Instance != null)
            MissionModel.Instance.Retire();

        // The minigame is told to retire before being disposed; with no reference, whatever
        // minigame is current is disposed instead.
        if (m_Minigame != null)
        {
            m_Minigame.RetireFromMission();
            m_Minigame.Dispose();
        }
        else if (Solnelix.MiniGames.MiniGame.Current != null)
            Solnelix.MiniGames.MiniGame.Current.Dispose();


        //スロットマシーンコントローラの終了
        if (SlotQuizController.Instance != null)
        {
            SlotQuizController.Instance.ControlEnd();
            SlotQuizController.Instance.GCEnd();
        }

        //画面遷移
        NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), null, true);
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

    //チャット
    //*************************
    public override void SendMessage(Solnelix.MiniGames.MessageToken message)
    {
        m_Minigame.SendMessage(message);
    }

    //スキル
    //***************************
    public override void UseSkill(int skillIndex)
    {
        m_Minigame.UseSkill(skillIndex);
    }

    //送信系
    //***************************
    //選択
    public override void ChooseQuiz(int index)
    {
        // Sends the turn count from the last SelectType or AnswerPhase dispatch together with the
        // chosen index.
        m_Minigame.ChooseQuiz(MiniGameMultiDefine.TurnRecvDataSet(m_TurnCount, index));
    }
    //スロットにのみ存在しているリール動作の通信
    public void MakeAnswer(int playerIndex, int choiceIndex)
    {
        m_Minigame.MakeAnswer(m_TurnCount, playerIndex, choiceIndex);
    }

    //リールのキャンセル通信
    public void CancelSelect(int playerIndex)
    {
        m_Minigame.Cancel(m_TurnCount, playerIndex);
    }

    //受信系
    //***************************

    //開始処理
    protected void ShowPlayers(Solnelix.MiniGames.ChainSlotData data)
    {
        Debug.Log("【通信:受信ハンドル】ゲームスタート");
        // The message is logged even after retiring; only the handling is skipped.
        if (m_Retire) return;

        m_RecvData = data;

        SlotQuizController.Instance.RecvShowPlayers(m_RecvData,m_Minigame);

        // Connection checking starts only once the players have been shown.
        StartCheckConnection();
    }
    //更新処理
    protected void UpdateGameState(Solnelix.MiniGames.ChainSlotData data)
    {
        if (m_Retire) return;
        SlotQuizController.Instance.RecvUpdateGameState(data);
    }

    //終了処理
    protected void ShowGameOver(Solnelix.MiniGames.ChainSlotData data)
    {
        Debug.Log("【通信:受信ハンドル】ゲーム終了");
        if (m_Retire) return;
        m_RecvData = data;

        // Game over goes through the queue path so that it is ordered with pending actions.
        EnqueueGameOver();
    }
    protected override void ShowPlayerDisconnected(Solnelix.MiniGames.GameData data, int a_GlobalId)
    {
        Debug.Log("【通信:受信ハンドル】" + a_GlobalId + "Pとの通信が切れた");
        if (m_Retire) return;

        SlotQuizController.Instance.RecvPlayerDisconnect((Solnelix.MiniGames.ChainSlotData)data, a_GlobalId);
    }
    protected override void LostConnection()
    {
        Debug.Log("【通信:受信ハンドル】サーバーとの通信が切れた");
        if (m_Retire) return;

        SlotQuizController.Instance.m_Define.ShowLostConnectionMessage(Retire);
    }

    //スキル系の処理 
    //********************
    protected void ShowSkillEffect(Solnelix.MiniGames.ChainSlotData data, int playerIndex, int skillIndex)
    {
        //スキルタイプ名が0未満（サーバーが把握していない）場合はエラー
        if (skillIndex < 0)
        {
            // Negative skill indices are dropped before the retire check and before m_RecvData is
            // touched.
            return;
        }
        Debug.Log("【通信:受信ハンドル】スキル結果");
        if (m_Retire) return;
        m_RecvData = data;
        // Arguments are the player index and the skill index within that player's avatar.
        Enqueue(SlotQuizActionType.UseSkill, playerIndex, skillIndex);
    }

    //時間切れ
    protected override void ShowPhaseTimeUp()
    {
        Debug.Log("【通信:受信ハンドル】時間切れもしくは通信切れを受信");
        if (m_Retire) return;
        SlotQuizController.Instance.RecvTimeUp();
    }

    //タイピング
    //********************
    protected void TrySelectQuiz(Solnelix.MiniGames.ChainSlotData data)
    {
        Debug.Log("【通信:受信ハンドル】問題の種類選択肢を受信");
        if (m_Retire) return;
        m_RecvData = data;
        Enqueue(SlotQuizActionType.SelectType);
    }

    protected void ShowQuizAndTryAnswer(Solnelix.MiniGames.ChainSlotData data)
    {
        Debug.Log("【通信:受信ハンドル】問題を受信");
        if (m_Retire) return;
        m_RecvData = data;
        Enqueue(SlotQuizActionType.AnswerPhase);
    }

    protected void UpdatePlayerSelectAnswer(Solnelix.MiniGames.ChainSlotData data, int reelIndex, int selectionIndex)
    {
        Debug.Log("【通信:受信ハンドル】リールの決定を受信 リール:" + reelIndex + "ブロック:" + selectionIndex);
        if (m_Retire) return;
        m_RecvData = data;
        Enqueue(SlotQuizActionType.SelectAnswer, reelIndex, selectionIndex);
    }

    /// <summary>
    /// Unlike the other handlers, a cancel carries no data, so m_RecvData keeps its previous value.
    /// </summary>
    protected void PlayerDeselectAnswer(int reelIndex)
    {
        Debug.Log("【通信:受信ハンドル】リールのキャンセルを受信 リール:" + reelIndex + "キャンセル");
        if (m_Retire) return;
        Enqueue(SlotQuizActionType.DeselectAnswer, reelIndex);
    }

    protected void PrintResult(Solnelix.MiniGames.ChainSlotData data)
    {
        Debug.Log("【通信:受信ハンドル】問題の正解・不正解を受信");
        if (m_Retire) return;
        m_RecvData = data;
        Enqueue(SlotQuizActionType.ShowResult);
    }

    //キュー系の処理
    //**************************

    private void EnqueueGameOver()
    {
        if (m_Retire) return;

        // With nothing pending, game over is shown at once, even if an action is still running.
        if (m_ActionQueue.Count == 0)
        {
            SlotQuizController.Instance.RecvShowGameOver();

        }
        else
        {
            // Otherwise every pending action is dropped and game over waits for the running action
            // to finish; m_SkillQueue is left as it is.
            m_ActionQueue.Clear();
            var action = new SlotQuizAction(SlotQuizActionType.GameOver);
            m_ActionQueue.Enqueue(action);
        }
    }

    /// <summary>
    /// The controller has to call this when an action's work is done; without it the queue stalls.
    /// </summary>
    public void FinishCurrentAction()
    {
        Debug.Log("【通信:送信ハンドル】" + m_RunningAction.Type + "終了");
        if (m_Retire) return;
        m_RunningAction = null;
        if (m_ActionQueue.Count > 0)
            DispatchAction();
    }

    private void Enqueue(SlotQuizActionType type, params int[] data)
    {
        if (m_Retire) return;

        var action = new SlotQuizAction(type, data);

        // A selection whose data has answerer index 99 or a Delete result waits for a matching
        // skill; every other selection is queued directly.
        if (type == SlotQuizActionType.SelectAnswer)
        {
            action.CreateSlimData(m_RecvData);

            // Example: an Erase skill is already held, so it is queued first and the selection
            // right after it.
            if (m_RecvData.AnswererIndex != 99 && m_RecvData.LastAnswerResult != AnsweringResult.Delete)
                m_ActionQueue.Enqueue(action);
            else
            {
                // When a held selection is waiting, the incoming selection joins it in the holding
                // list.
                if (m_SkillQueue.Count > 0)
                {
                    if (m_SkillQueue[0].Type == SlotQuizActionType.UseSkill)
                    {
                        for (int ii = 0; ii < m_SkillQueue.Count; ii++)
                            m_ActionQueue.Enqueue(m_SkillQueue[ii]);
                        m_SkillQueue.Clear();
                        m_ActionQueue.Enqueue(action);
                    }
                    else
                        m_SkillQueue.Add(action);
                }
                else
                    m_SkillQueue.Add(action);
            }
        }
        else if (type == SlotQuizActionType.UseSkill)
        {
            // Looks up the skill in the data just stored by ShowSkillEffect, using the player and
            // skill indices.
            var skill = m_RecvData.Players[data[0]].Avatar.Skills[data[1]];
            // Help or Erase releases any held selections behind itself; if nothing is held, the
            // skill waits in the list instead.
            if (skill.EffectType == Solnelix.Models.SkillEffectType.SLOT_Help || skill.EffectType == Solnelix.Models.SkillEffectType.SLOT_Erase)
            {
                if (m_SkillQueue.Count > 0)
                {
                    m_ActionQueue.Enqueue(action);
                    for (int ii = 0; ii < m_SkillQueue.Count; ii++)
                        m_ActionQueue.Enqueue(m_SkillQueue[ii]);
                    m_SkillQueue.Clear();
                }
                else
                    m_SkillQueue.Add(action);
            }
            else
                m_ActionQueue.Enqueue(action);
        }
        else
        {
            m_ActionQueue.Enqueue(action);
        }


        // Starts work only when idle; otherwise the running action's FinishCurrentAction picks
        // this up.
        if (m_ActionQueue.Count > 0 && m_RunningAction == null)
            DispatchAction();
    }

    private void DispatchAction()
    {
        if (m_Retire) return;

        // Callers check the count first, so the queue is not empty here.
        var currentAction = m_ActionQueue.Dequeue();

        //実際に行われているアクションの登録
        this.m_RunningAction = currentAction;

        Debug.Log("dispatch " + currentAction.Type);
        // Actions that start coroutines run on this handler; GameOver and DeselectAnswer call the
        // controller directly.
        switch (currentAction.Type)
        {
            case SlotQuizActionType.UseSkill:
                this.StartCoroutine(SlotQuizController.Instance.RecvUseSkill(this.m_RecvData, currentAction.Parameters[0],currentAction.Parameters[1]));
                break;
            case SlotQuizActionType.GameOver:
                SlotQuizController.Instance.RecvShowGameOver();
                break;
            case SlotQuizActionType.SelectType:
                // The turn count is refreshed from m_RecvData as the action runs, so it reflects
                // the newest received data.
                m_TurnCount = m_RecvData.TurnCount;
                this.StartCoroutine(SlotQuizController.Instance.RecvShowQuestionType(this.m_RecvData));
                break;
            case SlotQuizActionType.AnswerPhase:
                m_TurnCount = m_RecvData.TurnCount;
                SlotQuizController.Instance.RecvShowQuizAndTryAnswer(this.m_RecvData);
                break;
            case SlotQuizActionType.SelectAnswer:
                // Uses the snapshot taken at enqueue time instead of m_RecvData.
                this.StartCoroutine(SlotQuizController.Instance.RecvUpdatePlayerSelectAnswer(currentAction.SlimData, currentAction.Parameters[0], currentAction.Parameters[1]));
                break;
            case SlotQuizActionType.DeselectAnswer:
                SlotQuizController.Instance.RecvPlayerDeselectAnswer(currentAction.Parameters[0]);
                break;
            case SlotQuizActionType.ShowResult:
                this.StartCoroutine(SlotQuizController.Instance.RecvShowResult(this.m_RecvData));
                break;

        }
    }

}
#endregion
