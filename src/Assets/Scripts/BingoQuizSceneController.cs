/*
 * Drives the bingo scene. It initializes the sub-controllers, then waits until loading has
 * finished and the first player data has arrived before playing the intro. After that it plays
 * each server event as a coroutine. BingoEventHandle dispatches one Recv method at a time, and
 * each coroutine ends by calling FinishCurrentAction, which lets the handler report readiness and
 * start the next event. The scene keeps its own m_RecvData copy of the latest data, which the
 * skill checks, the UI and BingoRuleController read. Player input is forwarded to the handler, and
 * buttons and skills are put to sleep until a later event.
 */
using Bingo;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using UnityEngine;
using Solnelix.MiniGames;
using Solnelix.Models;

namespace Bingo
{
    /// <summary>
    /// ビンゴゲームシーン管理
    /// </summary>
    public class BingoQuizSceneController :  MiniGameMultiSceneBase
    {
        /// <summary>
        /// The active page cast to this type; null when another kind of page is active.
        /// </summary>
        public static BingoQuizSceneController Instance
        {
            get { return ZendeTra.TorlaNorPage.Instance as BingoQuizSceneController; }
        }
        /// <summary>
        /// Shared HUD and player-status helper. GCEnd clears it, and after that GCEnd returns at
        /// once.
        /// </summary>
        public TacticsBingoDefine m_Define;
        [SerializeField]
        private BingoEventHandle m_EventHandle;

        [HideInInspector]
        public BingoData m_RecvData;

        [SerializeField]
        private BingoCharacterController m_CharaCtrl;
        [SerializeField]
        private BingoSelectionController m_SelectionCtrl;
        [SerializeField]
        private BingoBattleController m_BattleCtrl;
        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize()
        {
            // Order matters. The define gets Retire as its callback, the rule state is recreated
            // and the battle view is initialized, and only then does InitMinigame start the
            // connection whose handlers call back into these objects.
            m_Define.Init(MiniGameType.BINGO, m_EventHandle.Retire, null);
            base.Initialize();
            BingoRuleController.Init();
            m_BattleCtrl.Init();
            // The communicating indicator stays on until RecvShowPlayers hides it.
            m_Define.NowCommunicationShow(true);
            m_EventHandle.InitMinigame();
        }
        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // Retire is passed as the callback for the base class's pause handling. Load then
            // polls on every frame.
            ApplicationPauseUpdate(() =>
            {
                m_EventHandle.Retire();
            });

            Load();
        }

        /// <summary>
        /// Runs its body once. It returns until textures, player icons and the define have loaded
        /// and RecvShowPlayers has set m_ConnectStartFlg. It then sets m_LoadEndFlg, so later
        /// frames do nothing, and starts the intro.
        /// </summary>
        private void Load()
        {
            if (m_Gameover == true)
            {
                return;
            }
            if (m_LoadEndFlg == true)
            {
                return;
            }

            if (m_TextureLoadFlgGetter.Get_LoaderEnd == false)
            {
                return;
            }
            if (m_ConnectStartFlg == false)
            {
                return;

            }
            if (m_Define.Get_PlayerIconLoadEnd == false)
            {
                return;
            }

            if (m_Define.IsLoadEnd() == false)
            {
                return;
            }

            m_Define.OpenLoad();
            m_LoadEndFlg = true;      //ビンゴゲームシーン初期化中フラグ変更

            StartCoroutine(RecvShowPlayersAnim());
        }



        //***************************送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受送受

        //スキル発動
        public void SendUseSkill(int skillIndex)
        {
            if (m_Gameover == true)
            {
                return;
            }

            // The skill goes to the server first. Every skill is then put to sleep, buttons are
            // disabled and the indicator is shown until a later event changes them.
            Debug.Log("スキルを使った" + skillIndex.ToString("0"));
            m_EventHandle.UseSkill(skillIndex);

            m_Define.SleepAllSkill();
            ButtonEnable(false);
            m_Define.NowCommunicationShow(true);
        }
        //クイズとして選択した番号送信
        public void Send_NetSelectNum(int a_GlobalId, int index)
        {
            if (m_Gameover == true)
            {
                return;
            }

            // a_GlobalId is used only in this log. The answer sent is index, paired with the
            // handler's current turn count.
            Debug.Log("【通信:送信シーン】" + a_GlobalId.ToString("0") + "が" + index.ToString("0") + "を選択");
            if(SoundManager.Instance!=null)
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_ball_in", 1f);
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_ball_ok", 1f);

            // After sending, skills sleep and the indicator shows until the server's answer event
            // arrives.
            m_EventHandle.MakeAnswer(index);
            m_Define.SleepAllSkill();
            m_Define.NowCommunicationShow(true);
        }

        //************受************送************受************送************受************送************受

        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public void RecvShowPlayers(BingoData data, BingoGame a_Minigame)
        {
            if (m_Gameover == true)
            {
                return;
            }

            m_Define.NowCommunicationShow(false);

            Debug.Log("【通信:受信シーン】初期化");
            // Stored before the calls below because ShowPlayers and later methods read the scene's
            // copy.
            m_RecvData = data;

            m_Define.Load_PlayerIcon(data.Players, null);

            m_Define.ShowPlayers(m_RecvData.CurrentPlayerIndex, m_RecvData,a_Minigame);

            // The starter user holds the turn until a turn event sets AnswererIndex.
            BingoRuleController.Instance.SetCurrentTurn(m_RecvData.STARTER_USER);      //スターターユーザ
            m_SelectionCtrl.Init();
            m_CharaCtrl.Init(data.Players);
            m_BattleCtrl.InitPlayer();

            // Together with the load checks, this lets Load start RecvShowPlayersAnim.
            m_ConnectStartFlg = true;
        }

        /// <summary>
        /// Intro sequence: mission popup, HP bars, starter animation, HUD and chat, start
        /// animation, then Ready to the server. Each step is awaited in turn. m_Gameover is checked
        /// again after the waits, so a game that ends meanwhile stops the intro before Ready is
        /// sent.
        /// </summary>
        public IEnumerator RecvShowPlayersAnim()
        {

            if (m_Gameover == true)
            {
                yield break;
            }
            m_Define.NowCommunicationShow(false);

            Debug.Log("スタート");
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_falling", 1f);
                SoundManager.Instance.PlayBGM("Sound/BGM/bgm_bingo", 1f, true);
            }

            yield return StartCoroutine(m_Define.MissonPopup());
            m_BattleCtrl.ShowStatus(true);
            // Assumes at least four player slots; a shorter Players array throws here.
            for (int i = 0; i < 4; i++)
            {
                m_Define.Update_PlayerHp(i, m_RecvData.Players[i].State.CurrentHP,false);
            }

            yield return new WaitForSeconds(0.2f);
            if (m_Gameover == true)
            {
                yield break;
            }

            // The status panel is shown during the HP and starter steps and hidden once the
            // starter animation ends.
            yield return StartCoroutine(m_Define.StarterPlayerAnim(m_RecvData.Players, m_RecvData.STARTER_USER));      //スターターユーザ 
            m_BattleCtrl.ShowStatus(false);

            //UI,通信状態出現
            m_Define.MinigameHUD_Show();
            // Chat starts only after the HUD is shown.
            m_EventHandle.StartChat();

            //演出
            yield return StartCoroutine(m_Define.StartAnim());
            if (m_Gameover == true)
            {
                yield break;
            }

            // サーバーに準備完了通知
            m_EventHandle.Ready();
            // Ready is sent only after the whole intro. The indicator then stays on until the next
            // event hides it.
            m_Define.NowCommunicationShow(true);

        }

        public void RecvUpdateGameState(BingoData data)
        {
            if (m_Gameover == true)
            {
                return;
            }

            // Null data is dropped, and the previous state and countdown stay as they were.
            if (data == null)
            {
                //サーバー側障害
                return;
            }


            Debug.Log("【通信:受信シーン】更新"+ data.Coin + "," + data.TreasureBox);
            m_RecvData = data;
            m_Define.UpdateGameState(m_RecvData);
            // The countdown is truncated to whole seconds, so 12.9 s shows as 12.
            m_SelectionCtrl.UpdateSeconds((int)m_RecvData.PhaseCountdown.TotalSeconds);
        }
        public void RecvShowGameOver(BingoData data)
        {
            if (m_SleepCount > 0)
            {
                return;
            }
            if (m_Gameover == true)
            {
                return;
            }


            Debug.Log("【通信:受信シーン】ゲーム終了");

            //結果表示
            m_Define.UpdateGameState(m_RecvData);

            // For a GameOver action the handler only logs and returns, so the queue stays stopped.
            // End and ControlEnd follow.
            m_EventHandle.FinishCurrentAction();
            m_EventHandle.End();
            ControlEnd();
            // SceneEnd runs only from the finish animation's callback.
            m_Define.FinishAnim(() =>
            {
                SceneEnd();
            });
        }

        public override void ControlEnd()
        {
            base.ControlEnd();
            m_Define.End();
            m_EventHandle.EndChat();

        }

        public override void GCEnd()
        {
            // Once the GCEndDo callback has cleared m_Define, later calls return here.
            if (m_Define == null)
            {
                return;
            }
            // All references are released inside the callback handed to GCEndDo, so they are
            // cleared whenever that callback runs.
            GCEndDo(() =>
            {
                m_EventHandle = null;
                m_CharaCtrl = null;
                m_SelectionCtrl = null;
                m_BattleCtrl = null;
                m_RecvData = null;
                m_Define = null;
            });
        }

        /// <summary>
        /// Plays one player's skill effect. The player and skill are looked up by index in the new
        /// data, and the master SkillData row by the skill's Id. Each known effect type shows a
        /// cut-in and then its own animation. Other types show nothing, but the action is still
        /// finished.
        /// </summary>
        public IEnumerator RecvUseSkill(BingoData data, int a_GlobalId, int skillIndex)
        {
            Debug.Log("【通信:受信シーン】Scene.RecvUseSkill");
            if (m_Gameover == true)
            {
                yield break;
            }
            m_Define.NowCommunicationShow(false);
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);       //スキル残量

            // Skills and buttons stay disabled during the effect. The next turn event enables them
            // again.
            m_Define.SleepAllSkill();
            ButtonEnable(false);

            m_RecvData = data;
            int l_LocalId = m_Define.GetLocalId(a_GlobalId);

            // a_GlobalId indexes Players directly; it is the player index queued by
            // ShowSkillEffect.
            var l_Player = m_RecvData.Players[a_GlobalId];                                  //発動したプレイヤー
            var l_SkillData = l_Player.Avatar.Skills[skillIndex];                      //発動したスキル
            var l_PlayerName = m_RecvData.Players[a_GlobalId].Avatar.Name;             //発動したプレイヤー名
            var l_SkillDataBase = Beltelio.Data.DataTableGenericExtensions.Get<Solnelix.Models.SkillData, int>(Beltelio.Data.GameDb.From<Solnelix.Models.SkillData>(), l_SkillData.Id);    //発動したスキルのマスタ

            switch (l_SkillData.EffectType)
            {
                // Recovery animates the HP bar, waits until it has finished drawing and then pops
                // out the used skill icon.
                case SkillEffectType.BINGO_RECOVERY:                            //防御

                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, 0);
                    m_Define.Update_PlayerHp(a_GlobalId, l_Player.State.CurrentHP,true);

                    yield return StartCoroutine(m_Define.WaitHPDrawEnd());
                    if (m_Gameover == true)
                    {
                        yield break;
                    }

                    m_Define.m_PlayerStatus[a_GlobalId].PopOut_SkillIcon(skillIndex);


                    break;
                case SkillEffectType.BINGO_SELECT_CHANGE:                            //パス

                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, 0);

                    break;
                case SkillEffectType.BINGO_XRAY:                            //カンニング
                    // X-ray passes the player's SkillState value for this skill to both the cut-in
                    // and the cheat popup.
                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, l_Player.State.SkillState[skillIndex]);

                    yield return StartCoroutine(m_CharaCtrl.Popup_SkillEffect_Cheat(a_GlobalId,l_Player.State.SkillState[skillIndex]));//吹出
                    if (m_Gameover == true)
                    {
                        yield break;
                    }
                    break;
                case SkillEffectType.BINGO_DEFENDER:                            //オーラ     
                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, 0);
                    yield return StartCoroutine(m_CharaCtrl.Popup_SkillEffect_Defender(a_GlobalId));//吹出
                    if (m_Gameover == true)
                    {
                        yield break;
                    }

                    break;
                case SkillEffectType.BINGO_CHARGE:                             //チャージ
                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null, skillIndex, 0);
                    yield return StartCoroutine(m_CharaCtrl.Popup_SkillEffect_Charge(a_GlobalId));//吹出
                    if (m_Gameover == true)
                    {
                        yield break;
                    }

                    break;
            }

            // Reached for every effect type unless the game ended during an awaited animation. In
            // that case this action is never finished.
            m_EventHandle.FinishCurrentAction();
            m_Define.NowCommunicationShow(true);
            yield break;
        }

        /// <summary>
        /// 防御選択可能判定
        /// </summary>
        public bool Skill_DEFENDER()
        {
            // Returns false once any defender skill of the local player has a positive SkillState,
            // and true otherwise, including when the player has no defender skill. For example,
            // states {0, 2} with the defender skill at index 1 give false. It also returns false
            // after game over or before any data has arrived.
            if (m_Gameover == true)
            {
                return false;
            }
            if (m_RecvData == null)
            {
                return false;
            }
            for (int i = 0; i < m_RecvData.Players[m_Define.MyGlobalId].Avatar.Skills.Length; i++)
            {
                if (m_RecvData.Players[m_Define.MyGlobalId].Avatar.Skills[i].EffectType == SkillEffectType.BINGO_DEFENDER)
                {
                    if (m_RecvData.Players[m_Define.MyGlobalId].State.SkillState[i] > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// チャージ選択可能判定
        /// </summary>
        public bool Skill_CHARGE()
        {
            // Same rule as Skill_DEFENDER, applied to charge skills.
            if (m_Gameover == true)
            {
                return false;
            }
            if (m_RecvData == null)
            {
                return false;
            }
            for (int i = 0; i < m_RecvData.Players[m_Define.MyGlobalId].Avatar.Skills.Length; i++)
            {
                if (m_RecvData.Players[m_Define.MyGlobalId].Avatar.Skills[i].EffectType == SkillEffectType.BINGO_CHARGE)
                {
                    if (m_RecvData.Players[m_Define.MyGlobalId].State.SkillState[i] > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public IEnumerator RecvTrySelectQuiz(BingoData data)
        {
           // Card event. Copies every board into the rule state, shows the cards, pops out spent
           // defender and charge icons and awaits the begin animation. It then shows the
           // start-of-round x-ray effects and finishes the action.
           if (m_Gameover == true)
            {
                yield break;
            }
            Debug.Log("【通信:受信シーン】カード情報受信");
            m_Define.NowCommunicationShow(false);
            m_RecvData = data;

            //ビンゴカード作成
            BingoRuleController.Instance.CreateCard(m_RecvData);
            //ビンゴカード表示
            m_Define.ShowCard(m_RecvData);

            // Defender and charge icons whose SkillState is zero or below are removed for all four
            // players before the begin animation.
            for (int i = 0; i < 4; i++)
            {
                for (int y = 0; y < m_RecvData.Players[i].Avatar.Skills.Length; y++)
                {
                    if (m_RecvData.Players[i].Avatar.Skills[y].EffectType == SkillEffectType.BINGO_DEFENDER || m_RecvData.Players[i].Avatar.Skills[y].EffectType == SkillEffectType.BINGO_CHARGE)
                    {
                        if (m_RecvData.Players[i].State.SkillState[y] <= 0)
                        {
                            m_Define.m_PlayerStatus[i].PopOut_SkillIcon(y);
                        }
                    }
                }
            }

            yield return StartCoroutine(m_CharaCtrl.IStartBeginAnim());
            if (m_Gameover == true)
            {
                yield break;
            }
            m_Define.NowCommunicationShow(true);

            //開始時リーチ
            for (int i = 0; i < 4; i++)
            {
                for (int y = 0; y < m_RecvData.Players[i].Avatar.Skills.Length; y++)
                {
                    var l_PlayerName = m_RecvData.Players[i].Avatar.Name;         //発動したプレイヤー名
                    var l_SkillDataBase = Beltelio.Data.DataTableGenericExtensions.Get<Solnelix.Models.SkillData, int>(Beltelio.Data.GameDb.From<Solnelix.Models.SkillData>(), m_RecvData.Players[i].Avatar.Skills[y].Id);    //発動したスキルのマスタ

                    // Only start x-ray skills with a positive SkillState get a cut-in and a popup.
                    if (m_RecvData.Players[i].Avatar.Skills[y].EffectType == SkillEffectType.BINGO_START_XRAY)
                    {
                        if (m_RecvData.Players[i].State.SkillState[y] > 0)
                        {
                            m_Define.SkillCutInShow(i, l_PlayerName, l_SkillDataBase, null, y, m_RecvData.Players[i].State.SkillState[y]);
                            // Not awaited, so every qualifying popup starts at once and keeps
                            // animating after the FinishCurrentAction below has started the next
                            // action.
                            StartCoroutine(m_CharaCtrl.Popup_SkillEffect_Cheat(i, m_RecvData.Players[i].State.SkillState[y]));
                        }
                    }
                }
            }
            m_EventHandle.FinishCurrentAction();
            yield break;
        }

        public IEnumerator RecvShowQuizAndTryAnswer(BingoData data)
        {
            // Turn event. Refreshes skill counts, sleeps all skills and pops out select-change
            // icons. It then sets the answerer and the three selections, awaits the turn and
            // selection animations, finishes the action and re-enables input.
            if (m_Gameover == true)
            {
                yield break;
            }
            Debug.Log("【通信:受信シーン】選択肢情報受信 手番" + m_RecvData.AnswererIndex);
            m_Define.NowCommunicationShow(false);
            m_RecvData = data;

            //スキル中断
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);       //スキル残量
            m_Define.SleepAllSkill();


                //パス抜け出し
                for (int i = 0; i < 4; i++)
                {
                    for (int y = 0; y < data.Players[i].Avatar.Skills.Length; y++)
                    {
                        // Every select-change skill icon is popped out for all players, whatever
                        // its state.
                        if (m_RecvData.Players[i].Avatar.Skills[y].EffectType == SkillEffectType.BINGO_SELECT_CHANGE)
                        {
                            m_Define.m_PlayerStatus[i].PopOut_SkillIcon(y);
                        }
                    }
                }

            // The turn animation below reads CurrentTurn, so it must be set first.
            BingoRuleController.Instance.SetCurrentTurn(m_RecvData.AnswererIndex);            //現在の手番更新
            BingoRuleController.Instance.CreateSelections(m_RecvData.Selections);       //クイズモード更新

            yield return StartCoroutine(m_CharaCtrl.IStartTurnAnim(BingoRuleController.Instance.CurrentTurn));
            if (m_Gameover == true)
            {
                yield break;
            }

            yield return StartCoroutine(m_SelectionCtrl.IShowNewSelection());
            if (m_Gameover == true)
            {
                yield break;
            }
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_ball_in", 1f);
            // Finished before input is enabled. On this player's turn no StateReady is sent, and
            // any queued next action starts before the buttons are enabled.
            m_EventHandle.FinishCurrentAction();




            ButtonEnable(true);
            // Skills become active according to whether this client is the current answerer.
            m_Define.ActiveSkillWhenSelectQuestion(m_RecvData.IsCurrentPlayersTurn);
        }

        public IEnumerator RecvUpdatePlayerSelectAnswer(BingoData data, int answerValue)
        {
            // Answer event. Disables input, sleeps skills and pops out select-change icons, then
            // stores the new data. The chosen ball is played with fixed waits of 0.3 s, 0.7 s and
            // 1.0 s, 2.0 s in all, before the balloon closes, x-ray effects update and the action
            // is finished.
            if (m_Gameover == true)
            {
                yield break;
            }
            m_Define.NowCommunicationShow(false);

            ButtonEnable(false);
            //スキル中断
            m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);       //スキル残量
            m_Define.SleepAllSkill();

            //パス抜け出し
            for (int i = 0; i < 4; i++)
            {
                for (int y = 0; y < data.Players[i].Avatar.Skills.Length; y++)
                {
                    if (m_RecvData.Players[i].Avatar.Skills[y].EffectType == SkillEffectType.BINGO_SELECT_CHANGE)
                    {
                        m_Define.m_PlayerStatus[i].PopOut_SkillIcon(y);
                    }
                }
            }
            m_RecvData = data;

            Debug.Log("【通信:受信シーン】" + data.AnswererIndex.ToString("0") + "が" + answerValue.ToString("0") + "を選択");

            //選択肢として選んだ
            BingoRuleController.Instance.SetSelectId(answerValue);
            // SelectId is set just before this, so OnSelectItem and the log below index Selections
            // with it.
            yield return StartCoroutine(m_SelectionCtrl.OnSelectItem());
            if (m_Gameover == true)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.3f);
            // The called number is checked against the boards only after the selection animation
            // and the first pause.
            m_CharaCtrl.CheckCallvalue();
            Debug.Log("【通信:受信シーン】" + BingoRuleController.Instance.Selections[BingoRuleController.Instance.SelectId].ToString("0") + "を選択");
            yield return new WaitForSeconds(0.7f);
            if (m_Gameover == true)
            {
                yield break;
            }
            m_SelectionCtrl.HideSelection();
            yield return new WaitForSeconds(1.0f);
            if (m_Gameover == true)
            {
                yield break;
            }
            m_CharaCtrl.CloseBallom();
            m_Define.NowCommunicationShow(true);
            // The x-ray update is awaited, so the next action starts only after it.
            yield return StartCoroutine(m_CharaCtrl.Update_SkillEffect_Cheat());

            

            m_EventHandle.FinishCurrentAction();
        }

        public IEnumerator RecvPrintResult(BingoData data)
        {
            // Result event. Copies the bingo and reach counts. Without a bingo it plays the reach
            // check and waits 0.5 s. With one it plays the bingo, switches to battle, ends the
            // round's x-ray effects, runs the battle and refreshes coins and boxes.
            if (m_Gameover == true)
            {
                yield break;
            }
            m_Define.NowCommunicationShow(false);
            m_RecvData = data;

            //リーチ・ビンゴ
            BingoRuleController.Instance.SetBingoFlg(m_RecvData);

            // True if any of the four players has a bingo count above zero; counts {0, 0, 1, 0}
            // give true.
            bool l_Bingo = BingoRuleController.Instance.CheckBingo();
            if (l_Bingo == false)
            {
                yield return StartCoroutine(m_CharaCtrl.ICheckReach());
                if (m_Gameover == true)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.5f);
                if (m_Gameover == true)
                {
                    yield break;
                }
            }
            else
            {
                yield return StartCoroutine(m_CharaCtrl.ICheckBingo());
                if (m_Gameover == true)
                {
                    yield break;
                }

                yield return StartCoroutine(m_CharaCtrl.IChangeToBattle());
                if (m_Gameover == true)
                {
                    yield break;
                }
                m_CharaCtrl.EndRound_SkillEffect_Cheat();
                // The battle runs only when some player has a bingo.
                yield return StartCoroutine(m_BattleCtrl.IBattle());
                if (m_Gameover == true)
                {
                    yield break;
                }
                m_Define.RefreshCoinAndBox();
            }

            m_Define.NowCommunicationShow(true);
            m_EventHandle.FinishCurrentAction();
        }

        /// <summary>
        /// The selection buttons change through a coroutine, so they can finish after the character
        /// buttons have already changed.
        /// </summary>
        public void ButtonEnable(bool l_flg)
        {
            StartCoroutine(m_SelectionCtrl.ButtonEnable(l_flg));
            m_CharaCtrl.ButtonEnable(l_flg);
        }
    }
}
