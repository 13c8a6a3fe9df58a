/*
 * Connects the truck quiz to the network minigame. InitMinigame joins the team session with the
 * message names it handles, and the send methods pass player input to the TruckRunner. The receive
 * handlers store the latest packet in m_RecvData and turn most of them into TruckQuizAction items.
 * Actions run one at a time: Enqueue or FinishCurrentAction hands the next one to
 * TruckQuizController. Answer and help/erase skill packets are reordered through m_SkillQueue so
 * the skill comes first. Once m_Retire is set, each receive handler does nothing.
 */
using Beltelio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solnelix.MiniGames;
using Solnelix.Models;
using Solnelix.Net;
using ZendeTra;
using Solnelix.Net.Services;
using UnityEngine;


/// <summary>
/// 通信受け渡し
/// </summary>
public class TruckBaseQuizHandle : IBaseQuizHandle
{
    /// <summary>
    /// 未実行のアクションキュー
    /// </summary>
    private Queue<TruckQuizAction> m_ActionQueue;

    /// <summary>
    /// 未実行のスキルアクションキュー
    /// </summary>
    private List<TruckQuizAction> m_SkillQueue;

    /// <summary>
    /// 現在実行中のアクション
    /// </summary>
    private TruckQuizAction m_RunningAction;

    //受信データ退避用
    private TruckRunnerData m_RecvData;

    /// <summary>
    /// ミニゲーム
    /// </summary>
    public TruckRunner m_Minigame { get; private set; }

    /// <summary>
    /// ミニゲームのデータを初期化し、ゲームセッションを設定する
    /// </summary>
    public override void InitMinigame()
    {
        // 現在のミニゲームを取得する
        m_Minigame = MiniGame.CurrentAs<TruckRunner>();

        //受信アクションキューを用意
        m_ActionQueue = new Queue<TruckQuizAction>();
        m_SkillQueue = new List<TruckQuizAction>();

        // m_TurnCount starts at -1 and takes the received TurnCount only when a SelectType or
        // AnswerPhase action is dispatched.
        m_TurnCount = -1;

        Team team = MissionModel.Instance.CurrentTeam;
        // Each name is a message this handler is registered for. After the start finishes, a
        // minigame that is still null is handled as a lost connection.
        team.StartAsync(this, new string[] {
            SHOW_PLAYER,
            TRY_SELECT_QUIZ,
            SHOW_QUIZ_AND_TRY_ANSWER,
            UPDATE_PLAYER_SELECT,
            PRINT_RESULT,
            UPDATE_GAME_STATE,
            SHOW_SKILL_EFFECT,
            SHOW_GAME_OVER,
            SHOW_PLAYER_DISCONNECT,
            SHOW_CHAT_MESSAGE })
            .ContinueWith((_) =>
            {
                // Disposeで以前のインスタンスが破棄されている可能性があるため取りなおし
                m_Minigame = MiniGame.CurrentAs<TruckRunner>();
            })
            .OnCompleted((_) =>
            {
                if (m_Minigame == null)
                {
                    Debug.Log("ミニゲームルーム接続失敗");
                    LostConnection();
                }
                else
                {
                    Debug.Log("ミニゲームルーム接続完了");
                }
            });
    }

    /// <summary>
    /// リタイアした時
    /// </summary>
    public override void Retire()
    {
        // ローカルでの連打対策
        // 1回目：通信
        // 2回目：OnBackButtonTap経由でもくるのでここでリターン
        if (m_Retire)
        {
            return;
        }
        End();

        // Teardown order: retire the mission, then retire and dispose the minigame (or dispose
        // whatever minigame is current), then stop the controller, then go to the mission scene.
        if (MissionModel.Instance != null)
        {
            MissionModel.Instance.Retire();
        }

        // If the cached minigame is null, any other current minigame is still disposed.
        if (m_Minigame != null)
        {
            m_Minigame.RetireFromMission();
            m_Minigame.Dispose();
        }
        else if (MiniGame.Current != null)
        {
            MiniGame.Current.Dispose();
        }

        if (TruckQuizController.Instance != null)
        {
            TruckQuizController.Instance.ControlEnd();            
            TruckQuizController.Instance.GCEnd();
        }

        //ここで遷移
        NavigationHelper.Instance.Navigate(typeof(MissionSceneController), null, true);
    }

    /// <summary>
    /// デバッグコマンドを送信する
    /// </summary>
    public override void SendDebugCommand()
    {
        // The send methods do not check m_Retire; they pass straight to m_Minigame.
        m_Minigame.DebugCommand();
    }

    public override void Ready()
    {
        m_Minigame.Ready();
    }

    /// <summary>
    /// 準備完了を送信する
    /// </summary>
    public override void SendStateReady()
    {
        m_Minigame.StateReady();
    }

    /// <summary>
    /// 文字を送る
    /// </summary>
    public override void SendMessage(MessageToken message)
    {
        m_Minigame.SendMessage(message);
    }

    /// <summary>
    /// スキルを利用する
    /// </summary>
    public override void UseSkill(int skillIndex)
    {
        m_Minigame.UseSkill(skillIndex);
    }

    /// <summary>
    /// 問題ジャンルを選択
    /// </summary>
    public override void ChooseQuiz(int index)
    {
        // Both the genre choice and the answer are sent packed with m_TurnCount through
        // TurnRecvDataSet.
        m_Minigame.ChooseQuiz(MiniGameMultiDefine.TurnRecvDataSet(m_TurnCount, index));
    }

    /// <summary>
    /// 問題に回答する
    /// </summary>
    public void MakeAnswer(int answerIndex)
    {
        m_Minigame.MakeAnswer(MiniGameMultiDefine.TurnRecvDataSet(m_TurnCount, answerIndex));
    }

    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// プレイヤー表示
    /// </summary>
    protected void ShowPlayers(TruckRunnerData data)
    {
        Debug.Log("【通信:受信ハンドル】ゲームスタート");
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        // The start packet skips the action queue and goes straight to the controller, and then
        // the connection check starts.
        TruckQuizController.Instance.RecvShowPlayers(data, m_Minigame);

        //生存確認アプリ終了監視(タイマー開始)
        //ミニゲーム開始時に通信を始める
        StartCheckConnection();
    }


    /// <summary>
    /// ゲーム状態の更新
    /// </summary>
    protected void UpdateGameState(TruckRunnerData data)
    {
        //ゲーム終了後に受信するかも
        if (m_Retire)
        {
            return;
        }

        // State updates skip the action queue and apply at once, even while an action is running.
        TruckQuizController.Instance.RecvUpdateGameState(data);
    }

    /// <summary>
    /// ゲーム結果
    /// </summary>
    protected void ShowGameOver(TruckRunnerData data)
    {
        Debug.Log("【通信:受信ハンドル】ゲーム終了");

        //中断している場合は何もしない
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        EnqueueGameOver();
    }

    /// <summary>
    /// 他プレイヤーの切断
    /// </summary>
    protected override void ShowPlayerDisconnected(GameData data, int a_GlobalId)
    {
        Debug.Log("【通信:受信ハンドル】" + a_GlobalId + "Pとの通信が切れた");
        //中断している場合は何もしない
        if (m_Retire)
        {
            return;
        }

        // The base GameData is cast to TruckRunnerData for the controller.
        TruckQuizController.Instance.RecvPlayerDisconnect((TruckRunnerData)data, a_GlobalId);

    }

    /// <summary>
    /// 自分の切断
    /// </summary>
    protected override void LostConnection()
    {
        Debug.Log("【通信:受信ハンドル】サーバーとの通信が切れた");

        //中断している場合は何もしない
        if (m_Retire)
        {
            return;
        }

        //退室処理
        TruckQuizController.Instance.m_Define.ShowLostConnectionMessage(Retire);
    }

    /// <summary>
    /// スキル発動演出
    /// </summary>
    protected void ShowSkillEffect(TruckRunnerData data, int playerIndex, int skillIndex)
    {
        // 使用無し
        if (skillIndex < 0)
        {
            // A negative skill index stores nothing and queues nothing.
            return;
        }

        Debug.Log("【通信:受信ハンドル】スキル結果");

        // 切断後に来ると面倒なので念のため
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        Enqueue(TruckQuizActionType.UseSkill, playerIndex, skillIndex);
    }

    /// <summary>
    /// 問題の種類を選択する
    /// </summary>
    protected void TrySelectQuiz(TruckRunnerData data)
    {
        Debug.Log("【通信:受信ハンドル】問題の種類選択肢を受信");

        // 切断後は表示しない
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        Enqueue(TruckQuizActionType.SelectType);
    }

    /// <summary>
    /// 問題表示と解答要求
    /// </summary>
    protected void ShowQuizAndTryAnswer(TruckRunnerData data)
    {
        Debug.Log("【通信:受信ハンドル】問題を受信");

        // 切断後は表示しない
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        Enqueue(TruckQuizActionType.AnswerPhase);
    }

    /// <summary>
    /// 解答したプレイヤーのIndex
    /// </summary>
    protected void UpdatePlayerSelectAnswer(TruckRunnerData data, int index)
    {
        Debug.Log("【通信:受信ハンドル】解答に対する操作情報を受信" + index);

        // 切断後は表示しない
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        Enqueue(TruckQuizActionType.SelectAnswer, index);
    }

    /// <summary>
    /// 正解・不正解を表示
    /// </summary>
    protected void PrintResult(TruckRunnerData data)
    {
        Debug.Log("【通信:受信ハンドル】問題の正解・不正解を受信");

        // 切断後は表示しない
        if (m_Retire)
        {
            return;
        }

        //退避
        m_RecvData = data;

        Enqueue(TruckQuizActionType.ShowResult);
    }

    //次のアクションがあれば開始させる
    private void EnqueueGameOver()
    {
        //アクションキューの中身がカラならこのまま開始
        if (m_ActionQueue.Count == 0)
        {
            // With nothing queued, game over is shown at once, without waiting for a running
            // action to finish.
            TruckQuizController.Instance.RecvShowGameOver();
            return;
        }

        //キューの中身がのこってれば、処理中のアクションが終わるまで待機
        //キューの中身は破棄
        m_ActionQueue.Clear();

        //結果表示アクションをキューに
        m_ActionQueue.Enqueue(new TruckQuizAction(TruckQuizActionType.GameOver));
    }

    /// <summary>
    /// 1アクション終了
    /// </summary>
    public void FinishCurrentAction()
    {
        Debug.Log("【通信:送信ハンドル】" + m_RunningAction.Type + "終了");

        // 切断後は動作不要
        if (m_Retire)
        {
            return;
        }

        // Clearing the running action lets Enqueue dispatch at once when the queue is empty;
        // otherwise the next queued action starts here.
        m_RunningAction = null;

        //キューに次のアクションがあればアクション開始
        if (m_ActionQueue.Count > 0)
        {
            DispatchAction();
        }
    }

    /// <summary>
    /// 通信で送られてくるアクションを受信した時にアクションキューに登録
    /// </summary>
    private void Enqueue(TruckQuizActionType type, params int[] data)
    {
        if (m_Retire)
        {
            return;
        }

        // data becomes Parameters: SelectAnswer carries an index, UseSkill carries the player
        // index and the skill slot, and other types carry nothing.
        TruckQuizAction item = new TruckQuizAction(type, data);
        if (type == TruckQuizActionType.SelectAnswer)
        {
            // 受信時点の解答状態を保存する
            item.CreateSlimData(m_RecvData);

            // An answer with AnswererIndex other than 99 and a result other than Delete is queued
            // directly. Any other answer is paired with a help/erase skill through m_SkillQueue,
            // whichever arrives first. Example: if Erase arrives first it is held, and the answer
            // then queues the skill and then itself; if the answer arrives first it is held, and
            // the skill then queues itself and then the answer. Both orders give skill, then
            // answer.
            if (m_RecvData.AnswererIndex != 99
               && m_RecvData.LastAnswerResult != AnsweringResult.Delete)
            {
                m_ActionQueue.Enqueue(item);
            }
            else if (0 < m_SkillQueue.Count)
            {
                // If the held item is another answer, this one joins it and both keep waiting.
                if (m_SkillQueue[0].Type == TruckQuizActionType.UseSkill)
                {
                    // スキル使用が先に来ているので、スキル使用の後に並べる
                    for (int i = 0; i < m_SkillQueue.Count; i++)
                    {
                        m_ActionQueue.Enqueue(m_SkillQueue[i]);
                    }
                    m_SkillQueue.Clear();
                    m_ActionQueue.Enqueue(item);
                }
                else
                {
                    m_SkillQueue.Add(item);
                }
            }
            else
            {
                m_SkillQueue.Add(item);
            }
        }
        else if (type == TruckQuizActionType.UseSkill)
        {
            // 助言・消去スキルは解答操作と順番を調整する
            PlayerSkillData skillData = m_RecvData.Players[data[0]].Avatar.Skills[data[1]];
            // data[0] and data[1] index the player and skill slot in the latest received data.
            // Only Help and Erase take part in the reordering; other skills are queued at once.
            if (skillData.EffectType == SkillEffectType.TRUCK_Help
                || skillData.EffectType == SkillEffectType.TRUCK_Erase)
            {
                // Whatever is held is queued behind this skill; with nothing held, the skill
                // waits.
                if (0 < m_SkillQueue.Count)
                {
                    m_ActionQueue.Enqueue(item);
                    for (int i = 0; i < m_SkillQueue.Count; i++)
                    {
                        m_ActionQueue.Enqueue(m_SkillQueue[i]);
                    }
                    m_SkillQueue.Clear();
                }
                else
                {
                    m_SkillQueue.Add(item);
                }
            }
            else
            {
                m_ActionQueue.Enqueue(item);
            }
        }
        else
        {
            m_ActionQueue.Enqueue(item);
        }

        //現在実行中のアクションがなければ次のアクションを開始する
        if (m_ActionQueue.Count > 0 && m_RunningAction == null)
        {
            // An action is dispatched here only when none is running; a running action pulls the
            // next one through FinishCurrentAction.
            DispatchAction();
        }
    }

    /// <summary>
    /// アクションキューから先頭のアクションを取り出し実行する
    /// </summary>
    private void DispatchAction()
    {
        if (m_Retire)
        {
            return;
        }

        // Dequeue needs a non-empty queue, and both callers check Count first.
        TruckQuizAction action = m_ActionQueue.Dequeue();
        m_RunningAction = action;

        Debug.Log("dispatch " + action.Type);

        switch (action.Type)
        {
            case TruckQuizActionType.GameOver:
                TruckQuizController.Instance.RecvShowGameOver();
                break;
            case TruckQuizActionType.UseSkill:
                // Coroutine actions read m_RecvData at dispatch time, which holds the latest
                // packet and not always the one that queued the action. SelectAnswer uses the
                // snapshot taken in Enqueue instead.
                StartCoroutine(TruckQuizController.Instance.RecvUseSkill(m_RecvData, action.Parameters[0], action.Parameters[1]));
                break;
            case TruckQuizActionType.SelectType:
                // The turn count is updated when the phase starts, not when its packet arrives.
                m_TurnCount = m_RecvData.TurnCount;
                StartCoroutine(TruckQuizController.Instance.RecvTrySelectQuiz(m_RecvData));
                break;
            case TruckQuizActionType.AnswerPhase:
                m_TurnCount = m_RecvData.TurnCount;
                StartCoroutine(TruckQuizController.Instance.RecvShowQuizAndTryAnswer(m_RecvData));
                break;
            case TruckQuizActionType.SelectAnswer:
                TruckQuizController.Instance.RecvUpdatePlayerSelectAnswer(action.SlimData, action.Parameters[0]);
                break;
            case TruckQuizActionType.ShowResult:
                StartCoroutine(TruckQuizController.Instance.RecvPrintResult(m_RecvData));
                break;
        }
    }
}
