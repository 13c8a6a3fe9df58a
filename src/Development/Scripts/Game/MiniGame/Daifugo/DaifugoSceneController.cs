/*
 * Runs the client side of a four-player card mini game. It first waits until textures, player
 * icons, characters and the start message are all ready, then plays an intro. After that it turns
 * each server message into UI updates and animations: state updates, the deal, the start of a
 * turn, played cards, skill use, round results and game over. Outgoing choices go to the event
 * handler only after input is locked and the communication indicator is shown. Receive coroutines
 * check the base-class game-over flag after every wait and stop as soon as it is set. Most of them
 * end by calling FinishCurrentAction and showing the indicator again until the next message
 * arrives.
 */
using Deifugo;
using Beltelio.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix;
using Solnelix.MiniGames;
using Solnelix.Models;

namespace ZendeTra
{
    public class DaifugoSceneController : MiniGameMultiSceneBase
    {
        //Define
        public WesternDaifugoDefine m_Define;

        //ゲームロジック
        [SerializeField]
        private DaifugoEventHandle m_EventHandle;

        //リザルトデータ
        [HideInInspector]
        public Solnelix.MiniGames.DaifugoData m_RecvData;

        //デスクスクリプト
        public CardDesk m_Desk;

        //キャラスクリプト
        [SerializeField]
        private DaifugoCharacterController m_CharaCtrl;

        //自分のステータスボードスクリプト
        [SerializeField]
        private DaifugoPlayer m_PlayerBoard;

        //ターンマネージャー
        public DaifugoTurnManager m_TurnManager;

        //リザルトコントローラー
        [SerializeField]
        private DaifugoResultController m_ResultCtrl;

        //バトルコントローラー
        [SerializeField]
        private DaifugoCutInController m_BattleCtrl;

        //スキルコントローラー
        [SerializeField]
        private DaifugoSkillXRay m_XRay;


        /// <summary>
        /// The explicit cast throws if TorlaNorPage.Instance holds a different page type, and
        /// returns null when that instance is null.
        /// </summary>
        public static DaifugoSceneController Instance
        {
            get
            {
                return (DaifugoSceneController)TorlaNorPage.Instance;
            }
        }

        protected override void Initialize()
        {
            // Retire is passed as the retire-tap callback, so the retire button and an application
            // pause (see Update) end the game through the same call.
            m_Define.Init(MiniGameType.DAIFUGO, m_EventHandle.Retire, null);

            base.Initialize();

            m_Desk.Init();

            m_TurnManager.Init();

            // The indicator stays on from here until RecvShowPlayersAnim turns it off.
            m_Define.NowCommunicationShow(true);

            m_EventHandle.InitMinigame();
        }

        // Update is called once per frame
        private void Update()
        {
            // Runs every frame. The callback passed to ApplicationPauseUpdate retires the player,
            // and Load keeps polling until the start conditions hold.
            ApplicationPauseUpdate(() =>
            {
                m_EventHandle.Retire();
            });

            Load();
        }

        /// <summary>
        /// Each check returns early. The body runs on the first frame where the game is not over
        /// and textures, the start message, player icons and characters are all ready. Setting
        /// m_LoadEndFlg then stops it from running again.
        /// </summary>
        void Load()
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                return;
            }

            //ロードが終わっていたら抜ける
            if (m_LoadEndFlg)
            {
                return;
            }

            //テクスチャのロードができていなければ抜ける
            if (!m_TextureLoadFlgGetter.Get_LoaderEnd)
            {
                return;
            }

            //ゲームスタートを受けていなければ抜ける
            if (!m_ConnectStartFlg)
            {
                return;
            }

            //プレイヤーアイコンのロードが終わっていなければ抜ける
            if (!m_Define.Get_PlayerIconLoadEnd)
            {
                return;
            }

            //キャラクターのロードが終わっていなければ抜ける
            if (!m_CharaCtrl.IsLoadEnd())
            {
                return;
            }

            //バトルコントローラー初期化
            m_BattleCtrl.Init();

            //ロード終了
            m_Define.OpenLoad();
            // Must be set before the coroutine starts, so the next frame's Load returns at the
            // m_LoadEndFlg check instead of starting the intro a second time.
            m_LoadEndFlg = true;

            //開始
            StartCoroutine(RecvShowPlayersAnim());

        }

        /// <summary>
        /// Called by the HUD skill buttons registered in WesternDaifugoDefine.ShowPlayers. Skills
        /// and card selection are disabled before sending, so no second action can be entered while
        /// the server answers.
        /// </summary>
        public void SendUseSkill(int skillIndex)
        {
            if (m_Gameover)
            {
                return;
            }

            Debug.Log("スキルを使った" + skillIndex.ToString("0"));

            m_Define.SleepAllSkill();

            //フェイズが終わったのでUI押させない
            m_TurnManager.ActiveSelect(false);

            //通信中表示
            m_Define.NowCommunicationShow(true);

            m_EventHandle.UseSkill(skillIndex);
        }

        /// <summary>
        /// Packs the selection into four slots for SendChooseCard. Used slots hold indices into the
        /// local hand in m_Desk.m_PlayerCards, unused slots hold -1, and a pass is 99 followed by
        /// three -1. Example: Pair 2 with CardID {5, 7, ...} sends {5, 7, -1, -1}, while CardID[0]
        /// of -1 or Pair 0 sends {99, -1, -1, -1}.
        /// </summary>
        public void Send_ChooseCard(CardSheaf a_select)
        {
            if (m_Gameover)
            {
                return;
            }

            int[] l_choice = new int[4];

            // idxが負か、selectCardsがない場合はパス
            if (a_select.CardID[0] < 0 || a_select.Pair <= 0)
            {
                Debug.Log("パス");
                l_choice[0] = 99;
                for (int i = 1; i < 4; ++i)
                {
                    l_choice[i] = -1;
                }
            }
            else
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (a_select.Pair > i)
                    {
                        // Only a log line, but it indexes the local hand with each chosen index,
                        // so an index outside the hand throws here before anything is sent.
                        Debug.Log("Select idx => " + m_Desk.m_PlayerCards[m_Define.MyGlobalId][a_select.CardID[i]].m_Card.Index + " type => " + m_Desk.m_PlayerCards[m_Define.MyGlobalId][a_select.CardID[i]].m_Card.Type + " number => " + m_Desk.m_PlayerCards[m_Define.MyGlobalId][a_select.CardID[i]].m_Card.Number);
                        l_choice[i] = a_select.CardID[i];
                    }
                    else
                    {
                        l_choice[i] = -1;
                    }
                }
            }

            m_Define.SleepAllSkill();

            //フェイズが終わったのでUI押させない
            m_TurnManager.ActiveSelect(false);

            //通信中表示
            m_Define.NowCommunicationShow(true);

            m_EventHandle.SendChooseCard(l_choice[0], l_choice[1], l_choice[2], l_choice[3]);

            // Clears the local selection only after the send. Send_ChoosePass does not call this.
            m_TurnManager.SelectedCardInit();
        }

        /// <summary>
        /// Sends an explicit pass with the same {99, -1, -1, -1} encoding that Send_ChooseCard
        /// builds when nothing is selected.
        /// </summary>
        public void Send_ChoosePass()
        {
            if (m_Gameover)
            {
                return;
            }

            m_Define.SleepAllSkill();

            //フェイズが終わったのでUI押させない
            m_TurnManager.ActiveSelect(false);

            //通信中表示
            m_Define.NowCommunicationShow(true);

            m_EventHandle.SendChooseCard(99, -1, -1, -1);
        }

        /// <summary>
        /// プレイヤーたち(+チーム)情報を受信
        /// </summary>
        /// <param name="data">データ</param>
        public void RecvShowPlayers(DaifugoData data, DaifugoGame a_Minigame)
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                return;
            }

            Debug.Log("【通信:受信シーン】ゲームスタート");
            // Stored for RecvShowPlayersAnim and later handlers, which read Players, STARTER_USER
            // and CurrentPlayer from it.
            m_RecvData = data;

            //自分のプレイヤーのアイコンをロード = 自分のGlobalIDAndTeam
            m_Define.Load_PlayerIcon(data.Players, null);

            //ゲーム開始画演出
            m_Define.ShowPlayers(data.CurrentPlayerIndex, m_RecvData, a_Minigame);

            //自分のステータスの初期化
            m_PlayerBoard.Init(m_Define.MyGlobalId);

            //キャラ初期化
            m_CharaCtrl.InitAvatar(m_RecvData);

            // ShowPlayers above sets MyGlobalId from data.CurrentPlayerIndex, so it must run
            // before this call and before the board setup, since both read MyGlobalId.
            m_XRay.Init(m_Define.MyGlobalId, m_RecvData.Players);

            // Opens the last gate in Load. The intro starts on the first frame where the other
            // loads are also finished.
            m_ConnectStartFlg = true;
        }

        /// <summary>
        /// The intro sequence, started once from Load. It plays sound, the character entry, the
        /// mission popup, the starter animation and the start animation in order, then calls Ready.
        /// A game-over check follows every yield because the game can end during any wait.
        /// </summary>
        public IEnumerator RecvShowPlayersAnim()
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            //通信中表示
            m_Define.NowCommunicationShow(false);

            Debug.Log("ゲームスタート");

            // When no SoundManager exists, sound is skipped and the rest of the sequence still
            // runs.
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_falling", 1f, false);
                SoundManager.Instance.PlayBGM("Sound/BGM/bgm_daifugo", 1f, true);
            }

            yield return new WaitForSeconds(0.1f);

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            yield return StartCoroutine(m_CharaCtrl.IStartBeginAnim());

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            yield return StartCoroutine(m_Define.MissonPopup());

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.2f);

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_CharaCtrl.SetPlayerStatusPos();

            // Assumes exactly four entries in Players. It replaces the placeholder HP of 1 set in
            // ShowPlayers with each player's current HP, without the recovery effect.
            for (int i = 0; i < 4; ++i)
            {
                m_Define.Update_PlayerHp(i, m_RecvData.Players[i].State.CurrentHP, false);
            }

            yield return StartCoroutine(m_Define.StarterPlayerAnim(m_RecvData.Players, m_RecvData.STARTER_USER));

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_Define.MinigameHUD_Show();

            //チャット開始時
            m_EventHandle.StartChat();

            yield return StartCoroutine(m_Define.StartAnim());

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            //次のターンに進む
            m_EventHandle.Ready();

            //通信中表示
            m_Define.NowCommunicationShow(true);
        }

        /// <summary>
        /// ゲームの状態を受信
        /// </summary>
        /// <param name="state"></param>
        public void RecvUpdateGameState(DaifugoData data)
        {
            if (m_Gameover)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            // TotalSeconds is cast to float here and keeps its fraction, whereas
            // RecvShowQuizAndTryAnswer casts the phase limit to int.
            m_TurnManager.UpdatePlayerTurnCountDown((float)data.PhaseCountdown.TotalSeconds);

            m_Define.UpdateGameState(data);
        }

        /// <summary>
        /// ゲーム終了
        /// </summary>
        /// <param name="state"></param>
        public void RecvShowGameOver(DaifugoData data)
        {
            // Ignored while m_SleepCount is above zero and once the game is over.
            if (m_SleepCount > 0)
            {
                return;
            }

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                return;
            }

            // The data argument is not read. The state update below uses the last stored
            // m_RecvData.
            Debug.Log("【通信:受信シーン】ゲーム終了");
            //ゲームオーバーにする
            m_Define.UpdateGameState(m_RecvData);

            //アクション通知
            m_EventHandle.FinishCurrentAction(-1);

            // End and ControlEnd run before the finish animation, so input and chat are shut down
            // while it plays. SceneEnd runs only from the animation's completion callback.
            m_EventHandle.End();

            ControlEnd();

            m_Define.FinishAnim(() => { SceneEnd(); });
        }

        /// <summary>
        /// Adds to the base teardown: disables card selection, ends the Define and ends chat.
        /// RecvShowGameOver also calls it.
        /// </summary>
        public override void ControlEnd()
        {
            base.ControlEnd();

            m_TurnManager.ActiveSelect(false);

            //終了処理
            m_Define.End();

            //チャットの終了処理
            m_EventHandle.EndChat();
        }

        /// <summary>
        /// Returns at once when m_Define is null. The lambda given to GCEndDo clears every
        /// reference, so once it has run, later calls do nothing.
        /// </summary>
        public override void GCEnd()
        {
            if (m_Define == null)
            {
                return;
            }
            GCEndDo(() =>
            {
                m_CharaCtrl = null;
                m_RecvData = null;
                m_Define = null;
                m_EventHandle = null;
                m_RecvData = null;
                m_Desk = null;
                m_TurnManager = null;
                m_ResultCtrl = null;
                m_BattleCtrl = null;
                m_XRay = null;
            }
            );
        }

        /// <summary>
        /// スキルを使ったことを受信
        /// </summary>
        /// <param name="globalId">globalId</param>
        /// <param name="skillIndex">スキルID</param>
        public IEnumerator RecvUseSkill(DaifugoData data, int a_GlobalId, int skillIndex)
        {
            // Plays the effect of the skill that player a_GlobalId used from slot skillIndex,
            // chosen by the slot's EffectType. Afterwards it reports the action finished with 30.
            // Effect types without a case get no animation but still reach that report, unless the
            // game ends first.
            Debug.Log("【通信:受信シーン】スキル結果");

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            // The skill counts below are read from m_RecvData before it is replaced by data, so
            // they come from the previously received payload.
            m_Define.NowCommunicationShow(false);

            //選択したスキル削除
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);

            //フェイズが終わったのでUI押させない
            m_Define.SleepAllSkill();

            //フェイズが終わったのでUI押させない
            m_TurnManager.ActiveSelect(false);

            //データ更新
            m_RecvData = data;

            //プレイヤー情報
            GamePlayer l_Player = m_RecvData.Players[a_GlobalId];

            //スキル情報
            PlayerSkillData l_SkillData = l_Player.Avatar.Skills[skillIndex];

            //プレイヤーの名前
            string l_PlayerName = m_RecvData.Players[a_GlobalId].Avatar.Name;

            //スキル情報
            SkillData l_SkillDataBase = GameDb.From<SkillData>().Get<SkillData, int>(l_SkillData.Id);

            switch (l_SkillData.EffectType)
            {
                // Animates the gauge up to the new HP and waits until every gauge has finished
                // drawing plus one second. Only then is the skill icon removed.
                case SkillEffectType.DAIFUGO_RECOVERY:
                    {
                        m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex);

                        //回復させる
                        m_Define.Update_PlayerHp(a_GlobalId, l_Player.State.CurrentHP, true);

                        //HPが回復し終わるまで待つ
                        yield return StartCoroutine(m_Define.WaitHPDrawEnd());

                        if (m_Gameover)
                        {
                            yield break;
                        }

                        m_Define.m_PlayerStatus[a_GlobalId].PopOut_SkillIcon(skillIndex);
                        break;
                    }
                // Waits for the tied-mark popup for Special_Type from the new payload. The icon
                // shown by the cut-in stays until the table is cleared or the round ends.
                case SkillEffectType.DAIFUGO_MAEK_TIED:
                    {
                        m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex);

                        //着手縛りを発生させる
                        yield return StartCoroutine(m_Desk.m_EffectCtrl.Popup_TiedMark(m_RecvData.Special_Type));

                        if (m_Gameover)
                        {
                            yield break;
                        }
                        break;
                    }
                // After the effect, AlertMarkSet marks the desk. RecvPrintResult clears the mark
                // with AlertMarkClear.
                case SkillEffectType.DAIFUGO_11BACK:
                    {
                        m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex);

                        //11エフェクト
                        yield return StartCoroutine(m_Desk.m_EffectCtrl.Play11BackEffect());

                        if (m_Gameover)
                        {
                            yield break;
                        }

                        m_Desk.AlertMarkSet();
                        break;
                    }
                // Passes the skill's state value as a_Num, so the cut-in also puts that number on
                // the icon when it is above zero. The four per-player effects run in parallel and
                // are not awaited; only the fixed one-second wait is.
                case SkillEffectType.DAIFUGO_XRAY:
                    {
                        m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, l_Player.State.SkillState[skillIndex]);

                        //XRayエフェクト
                        for (int i = 0; i < 4; ++i)
                        {
                            StartCoroutine(m_XRay.Popup_SkillEffect_Cheat(a_GlobalId, l_Player.State.SkillState[skillIndex], i));
                        }

                        yield return new WaitForSeconds(1.0f);

                        if (m_Gameover)
                        {
                            yield break;
                        }
                        break;
                    }
                // Same flow as the 11BACK case, with the revolution effect. Its icon stays until
                // RecvPrintResult removes it at the end of the round.
                case SkillEffectType.DAIFUGO_REVOLUTION:
                    {
                        m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex);

                        //Revolutionエフェクト
                        yield return StartCoroutine(m_Desk.m_EffectCtrl.PlayEvolutionEffect());

                        if (m_Gameover)
                        {
                            yield break;
                        }

                        m_Desk.AlertMarkSet();
                        break;
                    }
            }

            m_EventHandle.FinishCurrentAction(30);

            m_Define.NowCommunicationShow(true);

            yield break;
        }

        /// <summary>
        /// Handles the deal for a round. It updates the round and coin display, lays out the status
        /// panels, shows the dealt deck and refreshes X-ray effects. The round cut-in then starts
        /// without being awaited, and the fixed 1.5-second wait covers it.
        /// </summary>
        public IEnumerator RecvTrySelectQuiz(DaifugoData data)
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            Debug.Log("【通信:受信シーン】カード配布");

            m_Define.NowCommunicationShow(false);

            //データ更新
            m_RecvData = data;

            m_Define.ShowCard(m_RecvData);

            m_CharaCtrl.SetPlayerStatusPos();

            yield return StartCoroutine(m_Desk.IShow(data.deck));

            yield return StartCoroutine(m_XRay.StayRound_SkillEffect_Cheat());

            //ラウンドアニメーション
            m_Define.RoundAnim(m_RecvData.Round);

            yield return new WaitForSeconds(1.5f);

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_EventHandle.FinishCurrentAction(30);

            m_Define.NowCommunicationShow(true);

            // Skills stay disabled here. RecvShowQuizAndTryAnswer enables them again for the next
            // turn.
            m_Define.SleepAllSkill();
        }

        /// <summary>
        /// Starts the turn of AnswererIndex. After TurnSetup finishes, it reports the action
        /// finished with 20, starts the turn timer and sets which skills can be pressed. Unlike the
        /// other handlers, it leaves the communication indicator off.
        /// </summary>
        public IEnumerator RecvShowQuizAndTryAnswer(DaifugoData data)
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_Define.NowCommunicationShow(false);

            //データ更新
            m_RecvData = data;

            Debug.Log("【通信:受信シーン】" + m_RecvData.AnswererIndex + "のターン");

            //ターン開始演出
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);

            //フェイズが終わったのでUI押させない
            m_Define.SleepAllSkill();
            // The time limit is cast to int and loses its fraction: 14.8 seconds becomes 14.
            yield return StartCoroutine(m_TurnManager.TurnSetup(m_RecvData.AnswererIndex, (int)m_RecvData.PhaseTimeLimit.TotalSeconds));

            //ゲームオーバーならreturn
            if(m_Gameover)
            {
                yield break;
            }

            m_EventHandle.FinishCurrentAction(20);

            m_TurnManager.TurnActive(m_RecvData.AnswererIndex, (int)m_RecvData.PhaseTimeLimit.TotalSeconds);

            // When the turn manager reports m_IsUse as false on the local player's turn, the pass
            // effect plays without being awaited.
            if (!m_TurnManager.m_IsUse && m_RecvData.IsCurrentPlayersTurn)
            {
                StartCoroutine(m_Desk.m_EffectCtrl.PassEffect());
            }

            m_Define.ActiveSkillWhenSelectQuestion(m_RecvData.IsCurrentPlayersTurn);
        }

        /// <summary>
        /// Replays the choice of AnswererIndex from the four slots built by Send_ChooseCard. Values
        /// from 0 to 98 are hand indices; -1 and 99 are skipped. Example: {3, 8, -1, -1} plays two
        /// cards from that player's hand, while {99, -1, -1, -1} leaves useCard empty and plays the
        /// pass animation.
        /// </summary>
        public IEnumerator RecvShowChooseCard(DaifugoData data, int[] a_SelectData)
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_Define.NowCommunicationShow(false);

            //データ更新
            m_RecvData = data;

            //カードの置く場所削除
            m_TurnManager.ActiveSelect(false);

            //フェイズが終わったのでUI押させない
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);

            //フェイズが終わったのでUI押させない
            m_Define.SleepAllSkill();

            yield return StartCoroutine(m_TurnManager.m_TurnPlate.Hide());

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            Debug.Log("【通信:受信シーン】選択結果" + m_RecvData.AnswererIndex + "が" + a_SelectData[0] + "," + a_SelectData[1] + "," + a_SelectData[2] + "," + a_SelectData[3] + "を選択");

            List<CardBase> useCard = new List<CardBase>();
            for (int i = 0; i < 4; ++i)
            {
                if ((a_SelectData[i]) >= 0 && (a_SelectData[i]) < 99)
                {
                    Debug.Log("選択結果" + m_Desk.m_PlayerCards[m_RecvData.AnswererIndex][a_SelectData[i]].m_Card.Number + "を選択");
                    useCard.Add(m_Desk.m_PlayerCards[m_RecvData.AnswererIndex][a_SelectData[i]]);
                }
            }

            if (useCard.Count > 0)
            {
                m_CharaCtrl.ThinkOutTurn(m_Define.GetLocalId(m_RecvData.AnswererIndex));
                yield return StartCoroutine(m_Desk.PlayerUseCard(m_RecvData.AnswererIndex, a_SelectData));
            }
            else
            {
                yield return StartCoroutine(m_CharaCtrl.PassTurn(m_Define.GetLocalId(m_RecvData.AnswererIndex)));
            }

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            //テーブルに出されたカードの削除
            if (m_TurnManager.IsTableReset())
            {
                // On a table reset, the desk is cleared with its effect and every player's tied
                // and 11-back icons are removed. Revolution icons stay until the round result.
                yield return StartCoroutine(m_Desk.ClearDesk(true));

                //ゲームオーバーならreturn
                if (m_Gameover)
                {
                    yield break;
                }

                //スキル削除
                for (int i = 0; i < 4; ++i)
                {
                    // Assumes four players. The loop bound comes from data and the entries from
                    // m_RecvData, which are the same object after the assignment above.
                    for (int k = 0; k < data.Players[i].Avatar.Skills.Length; ++k)
                    {
                        if (m_RecvData.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_MAEK_TIED || m_RecvData.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_11BACK)
                        {
                            m_Define.m_PlayerStatus[i].PopOut_SkillIcon(k);
                        }
                    }
                }
            }

            // X-ray effects are refreshed after every play, whether or not the table was reset.
            yield return StartCoroutine(m_XRay.Update_SkillEffect_Cheat(m_RecvData.Players, m_Define.m_PlayerStatus));

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_EventHandle.FinishCurrentAction(20);

            m_Define.NowCommunicationShow(true);
        }

        /// <summary>
        /// Ends a round. It removes tied, 11-back and revolution icons and clears the desk without
        /// waiting. It then plays the result and both battle cut-in stages for the id from
        /// ResultAct, and reports the action finished with 40.
        /// </summary>
        public IEnumerator RecvPrintResult(DaifugoData data)
        {
            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_Define.NowCommunicationShow(false);

            m_TurnManager.ActiveSelect(false);

            //フェイズが終わったのでUI押させない
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);

            //フェイズが終わったのでUI押させない
            m_Define.SleepAllSkill();

            //デット対策
            m_RecvData = data;

            //スキル削除
            for (int i = 0; i < 4; ++i)
            {
                for (int k = 0; k < data.Players[i].Avatar.Skills.Length; ++k)
                {
                    if (m_RecvData.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_MAEK_TIED || m_RecvData.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_11BACK || m_RecvData.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_REVOLUTION)
                    {
                        m_Define.m_PlayerStatus[i].PopOut_SkillIcon(k);
                    }
                }
            }

            m_Desk.m_EffectCtrl.EndRound();

            //テーブルに出されたカードの削除
            StartCoroutine(m_Desk.ClearDesk(false));

            // ResultAct takes the last answerer and returns the id that every result and cut-in
            // stage below receives.
            int l_WinGlobalId = m_TurnManager.ResultAct(m_RecvData.AnswererIndex);


            m_XRay.EndRound_SkillEffect_Cheat();

            //Win
            yield return StartCoroutine(m_ResultCtrl.IShowResult(l_WinGlobalId));

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            //拡大演出
            yield return StartCoroutine(m_BattleCtrl.IShow1(l_WinGlobalId));

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            //2枚のカードを消す
            StartCoroutine(m_Desk.CardDestroy());

            // CardDestroy, started just above, runs in parallel with this stage and is not
            // awaited.
            yield return StartCoroutine(m_BattleCtrl.IShow2(l_WinGlobalId));

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_Desk.AlertMarkClear();

            m_CharaCtrl.SetPlayerStatusPos();

            // BattleCtrl.End is not awaited. The 0.3-second wait below is the only pause before
            // the action is reported finished.
            StartCoroutine(m_BattleCtrl.End());

            m_Define.RefreshCoinAndBox();

            yield return new WaitForSeconds(0.3f);

            //ゲームオーバーならreturn
            if (m_Gameover)
            {
                yield break;
            }

            m_EventHandle.FinishCurrentAction(40);

            m_Define.NowCommunicationShow(true);
        }
    }
}
