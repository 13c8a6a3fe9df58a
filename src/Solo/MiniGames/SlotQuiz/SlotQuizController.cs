/*
 * Runs the client side of the four-reel slot quiz minigame. Player actions (skill use, quiz type
 * choice, reel answer, cancel) go out through m_EventHandle, and the Recv* methods apply server
 * updates. Each update is stored in m_RecvData and then played back as reel, shutter, team and HUD
 * animations. Update polls Load until every loading flag is set, then runs the start sequence
 * once. Most handlers end by calling m_EventHandle.FinishCurrentAction and then re-enabling input
 * through ButtonEnable. The handlers and coroutines check m_Gameover before acting and after most
 * waits, so an ending game stops any playback still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Beltelio.Data;
using Solnelix;
using Solnelix.Models;
using Solnelix.MiniGames;
using ZendeTra;
using Net = Solnelix.Net.Services;
using UnityEngine;

/// <summary>
/// スロット方針
/// マルチ版, シングル版で同じクラスを使い回します.
/// </summary>
public class SlotQuizController : MiniGameMultiSceneBase
{
    /// <summary>
    /// Every per-reel loop that uses this constant indexes m_ReelCtrls and m_EraseEffects directly,
    /// so both need at least four entries. ReelOK also treats four selected reels as "all stopped".
    /// </summary>
    public const int TOTAL_SLOT = 4;
    public const int INVALID_INDEX = -99999;
    public ChainSlotDefine m_Define;
    
    [SerializeField]
    private SlotBaseQuizHandle m_EventHandle;

    /// <summary>
    /// Latest server snapshot, replaced whenever a handler receives non-null data.
    /// ButtonEnable(false) never reads it, because of the short-circuit on the flag.
    /// ButtonEnable(true) does read it, so enabling must wait until RecvShowPlayers has stored
    /// data.
    /// </summary>
    private Solnelix.MiniGames.ChainSlotData m_RecvData;

    [SerializeField]
    private SlotTeamController m_TeamCtrl;

    [SerializeField]
    private SlotSelectionController m_SelectionCtrl;

    [SerializeField]
    private SlotMachineAnimation m_SlotLightEffect;

    [SerializeField]
    private SlotQuestionTypeSelectController m_QuestionTypeDisplay;

    [SerializeField]
    private AnswerResultDisplayController m_AnswerResult;

    [SerializeField]
    private MinigameAnswerDisplayController m_AnswerDisplay;

    /// <summary>
    /// Indexed by reel number. The same index selects the reel's owner in ControllingReelIndices,
    /// its options in Quiz.MultipleOptions and its effect in m_EraseEffects.
    /// </summary>
    [SerializeField]
    private List<SlotReelController> m_ReelCtrls;

    [SerializeField]
    private CurrentTurnDisplayController m_TurnDisplay;

    [SerializeField]
    private SlotEffectController m_EffectCtrl;

    [SerializeField]
    private SlotBeginAnimeController m_SlotBeginAnim;
    /// <summary>
    /// Each effect is bound to its reel index and reports completion to OnEraseAnimFinished, which
    /// starts the next queued removal.
    /// </summary>
    [SerializeField]
    private SlotEraseReelEffect[] m_EraseEffects;
    [SerializeField]
    private SlotAutoCorrectEffect m_AutoCorrectEffect;

    /// <summary>
    /// 制限時間が10秒になったときに表示するオーラ
    /// </summary>
    [SerializeField]
    private GameObject m_GameOverAura;

    /// <summary>
    /// 自分の担当しているリール
    /// </summary>
    private List<int> m_HandleIndexes;

    /// <summary>
    /// 削減エフェクトのキュー
    /// </summary>
    private Queue<Point2> m_RemoveQueue;

    /// <summary>
    /// 最後に更新を受け取ったリール
    /// </summary>
    private int m_LastUpdateReelIndex;

    /// <summary>
    /// Input blocker: ButtonEnable sets it to the inverse of its flag, SendChooseAnswer raises it
    /// at once, and UpdateMyPlayerSelect lowers it only for a server-confirmed selection while time
    /// is not up.
    /// </summary>
    public GameObject Shield;
    /// <summary>
    /// ミニゲームコントローラーを返す
    /// </summary>
    public static SlotQuizController Instance
    {
        get
        {
            // The cast throws InvalidCastException if the current page singleton is some other
            // page type.
            return (SlotQuizController)TorlaNorPage.Instance;
        }
    }

    /// <summary>
    /// 時間切れかどうか
    /// </summary>
    public bool IsTimeUp { get; private set; }

    /// <summary>
    /// 自分が担当しているリールのインデックスならtrue
    /// </summary>
    /// <param name="reelIndex">リールのインデックス</param>
    /// <returns>自分が担当しているリールのインデックスならtrue</returns>
    private bool IsMyHandleReel(int reelIndex)
    {
        // Linear search over the reels this player owns. Any throws on a null source, so
        // UpdateMyListPlayer must have run first.
        return m_HandleIndexes.Any(i => i == reelIndex);
    }

    /// <summary>
    /// 現在操作可能なリール（自分が操作していないリール）の数を返す
    /// </summary>
    /// <returns>操作できていないリールの数</returns>
    public int GetCurrentActiveReel() {
        // Counts reels this player owns that are not selected yet. For example, owning reels 0 and
        // 2 with reel 0 already selected gives 1.
        int count = 0;

        for (int i = 0; i < m_ReelCtrls.Count; i++) {
            if (m_ReelCtrls[i].IsMyHandle && (!m_ReelCtrls[i].IsSelected)) {
                count++;
            }
        }
        Debug.Log("未正解リール数" + count);
        return count;
    }

    protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
    {
        // Static setup on SlotReelController, run each time this page is navigated to.
        SlotReelController.BuildListRangeScaleForList();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        //スキルの情報をDefineにぶち込む
        m_Define.Init(MiniGameType.ChainSlot, m_EventHandle.Retire, null);

        base.Initialize();

        m_SelectionCtrl.Init();

        m_QuestionTypeDisplay.Init();

        m_TeamCtrl.Init();

        ////リプレイ画面消す.
        m_TurnDisplay.Hide(true);

        ////回答結果消す
        m_AnswerResult.Hide();

        m_AutoCorrectEffect.Init();

        // Each erase effect gets its reel index and the shared completion callback that drains
        // m_RemoveQueue.
        for (int i = 0; i < TOTAL_SLOT; ++i)
        {
            m_EraseEffects[i].Init(i, OnEraseAnimFinished);
        }

        foreach (var reel in m_ReelCtrls)
        {
            // All reels share the same team controller, which they use for the character display
            // of whoever handles them.
            reel.Init(m_TeamCtrl);
        }

        m_AnswerResult.Init(m_Define);

        // The communication indicator stays visible until RecvShowPlayersAnim hides it after
        // loading.
        m_Define.NowCommunicationShow(true);

        m_EventHandle.InitMinigame();
    }

    void Update()
    {
        // Passes ApplicationPauseUpdate a callback that retires the player through the event
        // handle.
        ApplicationPauseUpdate(() =>
        {
            m_EventHandle.Retire();
        });
        // Polled every frame; Load returns early until its conditions are met.
        Load();
    }

    void Load()
    {
        // Each guard returns early, so the start sequence waits for textures, player icons, the
        // first server message and the team display. m_LoadEndFlg keeps it from starting twice.
        if (m_Gameover)
            return;

        if (m_LoadEndFlg)
            return;

        if (!m_TextureLoadFlgGetter.Get_LoaderEnd)
            return;

        if (!m_Define.Get_PlayerIconLoadEnd)
            return;

        // Set by RecvShowPlayers, so the server's start message must arrive before the sequence
        // can begin.
        if (!m_ConnectStartFlg)
            return;

        if (!m_TeamCtrl.IsLoadEnd())
            return;

        m_Define.OpenLoad();
        m_LoadEndFlg = true;
        // Runs the start animations using the m_RecvData that RecvShowPlayers stored.
        StartCoroutine(RecvShowPlayersAnim());
    }

    public void SendUseSkill(int skillIndex)
    {
        if(m_Gameover)
            return;

        // Skills go to sleep, the indicator is shown and input is blocked until RecvUseSkill hides
        // the indicator again.
        m_EventHandle.UseSkill(skillIndex);
        m_Define.SleepAllSkill();
        m_Define.NowCommunicationShow(true);
        ButtonEnable(false);
    }

    //**クイズを選択した時
    //・ボタンを押せないように
    public void SendChooseQuiz(int index)
    {
        if(m_Gameover)
            return;

        //通信中かどうか
        if (m_Define.Get_NowCommunication())
            return;

        // Sent only when no exchange is pending; input then stays blocked until a server handler
        // enables it.
        m_EventHandle.ChooseQuiz(index);
        m_Define.SleepAllSkill();
        m_Define.NowCommunicationShow(true);
        ButtonEnable(false);
    }

    public void SendChooseAnswer(int reelIndex, int choiceIndex)
    {
        if(m_Gameover)
            return;

        //通信中かどうか
        if (m_Define.Get_NowCommunication())
            return;

        // The shield goes up before the local preview. UpdateMyPlayerSelect is called with
        // isFromServer false, so it does not lower the shield; only the server echo through
        // RecvUpdatePlayerSelectAnswer does.
        Shield.SetActive(true);
        UpdateMyPlayerSelect(reelIndex, choiceIndex, false);
        m_EventHandle.MakeAnswer(reelIndex, choiceIndex);
        // If this was the fourth selected reel, all reels are locked against scrolling right away.
        ReelConfirm();
    }

    public void SendCancelAnswer(int reelIndex)
    {
        if(m_Gameover)
            return;

        //通信中かどうか
        if (m_Define.Get_NowCommunication())
            return;

        // The visible reset happens only when RecvPlayerDeselectAnswer arrives.
        m_EventHandle.CancelSelect(reelIndex);
    }

    public void RecvShowPlayers(ChainSlotData data, ChainSlot a_Minigame)
    {
        if(m_Gameover)
            return;

        //全てのアニメーションを殺す
        //処理の不定期にズレが発生するので生き残ってるアニメーションを殺す
        HOTween.Kill();

        Debug.Log("【通信:受信シーン】ゲームスタート");

        // Stored for RecvShowPlayersAnim, which Load starts later and which reads this snapshot
        // instead of receiving it.
        m_RecvData = data;
        //選択不能にする
        ButtonEnable(false);

        UpdateMyListPlayer(data);

        m_TeamCtrl.InitTeam(data);

        // Starts the icon load that Load waits for through Get_PlayerIconLoadEnd.
        m_Define.Load_PlayerIcon(MissionModel.Instance.CurrentTeam.Members, null);
        m_Define.ShowPlayers(data.CurrentPlayerIndex, data, a_Minigame);

        // The last condition Load needs from the network side.
        m_ConnectStartFlg = true;
    }

    /// <summary>
    /// ゲーム開始を受信
    /// アイコンロードとミニゲームそれぞれの読み込みが終わってから
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator RecvShowPlayersAnim()
    {
        if(m_Gameover)
            yield break;
        //全てのアニメーションを殺す
        //処理の不定期にズレが発生するので生き残ってるアニメーションを殺す
        HOTween.Kill();

        Debug.Log("ゲームスタート");

        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        ////ゲームが始まったので，名前とかなんとかの表示

        UpdateMyListPlayer(m_RecvData);

        if(SoundManager.Instance != null){
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_slot", 1.0f, true);
        }

        // The game can end during any wait, so every yield here is followed by an m_Gameover check
        // before the next step.
        yield return new WaitForSeconds(0.1f);
        if(m_Gameover){
            yield break;
        }
        // The opening animation receives the reel-to-player ownership array.
        yield return StartCoroutine(m_SlotBeginAnim.IRunStartAnim(m_RecvData.ControllingReelIndices));
        if(m_Gameover){
            yield break;
        }
        yield return StartCoroutine(m_Define.MissonPopup());

        if(m_Gameover){
            yield break;
        }

        m_Define.MinigameHUD_Show();

        // Chat starts before the start animation, while input is still disabled.
        m_EventHandle.StartChat();

        yield return StartCoroutine(m_Define.StartAnim());

        if (m_Gameover)
        {
            yield break;
        }

        // Ready goes to the server only after all intro animations finish; game state updates then
        // arrive through RecvUpdateGameState.
        m_EventHandle.Ready();
        m_Define.NowCommunicationShow(false);
    }

    /// <summary>
    /// Ready終了後のState更新
    /// </summary>
    public void RecvUpdateGameState(ChainSlotData data)
    {
        if(m_Gameover)
            return;

        if (data == null)
            return;

        m_RecvData = data;

        var skillCounts = m_RecvData.CurrentPlayer.State.SkillCounts;
        m_Define.Update_PlayerHp(m_RecvData.CurrentPlayer.State.CurrentHP);
        m_Define.UpdateGameState(m_RecvData);

        // The phase countdown is cut to whole seconds, so 12.7 s is shown as 12.
        m_TurnDisplay.UpdateCountDownFromServer((int)data.PhaseCountdown.TotalSeconds);

        if (m_GameOverAura != null)
        {
            // Uses the overall Countdown, not PhaseCountdown. Checking activeInHierarchy means the
            // alert sound starts and stops only when the aura changes state, not on every update.
            if (data.Countdown.TotalSeconds <= 10)
            {
                if (!m_GameOverAura.activeInHierarchy)
                {
                    // Retained sound; ControlEnd and the branch below both stop it by the same
                    // path.
                    SoundManager.Instance.PlaySERetain("Sound/SE/se_alart", 0.3f,  true);
                    m_GameOverAura.SetActive(true);
                }
            }
            else
            {
                if (m_GameOverAura.activeInHierarchy)
                {
                    SoundManager.Instance.StopSERetain("Sound/SE/se_alart");
                    m_GameOverAura.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    public void RecvShowGameOver()
    {
        ////通信処理を全部流したらゲーム終了とするじゃなくてあらかじめ
        ////ゲーム終了する相手が分からないなりしているので，強制的に終了させられるように
        if (m_SleepCount > 0){
            // While m_SleepCount is positive, the end request is ignored here rather than
            // postponed.
            return;
        }

        if(m_Gameover)
            return;

        Debug.Log("【通信:受信シーン】ゲーム終了");

        // Order matters: the HUD and chat are torn down and the event handle is ended before the
        // finish animation, and SceneEnd runs only from its completion callback.
        ControlEnd();
        m_EventHandle.End();
        //演出が終わったらシーン移動を呼び出すので
        m_Define.FinishAnim(()=>{
            SceneEnd();
        });

    }
    /// <summary>
    /// 何個かあるゲーム終了の素とは別のゲームの終了，演出の終了とか
    /// </summary>
    public override void ControlEnd()
    {
        base.ControlEnd();
        // Stops the alert even if the aura was never shown.
        SoundManager.Instance.StopSERetain("Sound/SE/se_alart");
        m_Define.End();
        m_QuestionTypeDisplay.HideImmediate();
        ////ターン表示
        m_TurnDisplay.Hide(true);
        ////クイズの答え表示
        m_AnswerDisplay.HideAnswer();

        m_EventHandle.EndChat();
    }

    public override void GCEnd()
    {
        //不正対策、失敗演出読み込み待っている時にシーン移動をされるとDefintionから破棄の処理が呼ばれる、通知を受けたイベントが発火しゲーム終了演出が呼ばれる
        if (m_Define == null)
            return;

        // The callback nulls m_Define, so a later GCEnd call returns early at the check above once
        // cleanup has run.
        GCEndDo(() =>
        {
            m_Define = null;
            m_EventHandle = null;
            m_RecvData = null;
            m_TeamCtrl = null;
            m_SelectionCtrl = null;
            m_SlotLightEffect = null;
            m_QuestionTypeDisplay = null;
            // The aura is deactivated before its reference is dropped, because afterwards it can
            // no longer be reached.
            m_GameOverAura.SetActive(false);
            m_GameOverAura = null;
            m_AnswerResult = null;
            m_AnswerDisplay = null;
            m_ReelCtrls = null;
            m_TurnDisplay = null;
            m_EffectCtrl = null;
            m_SlotBeginAnim = null;
            // Clears each slot before dropping the array itself.
            for (int i = 0; i < m_EraseEffects.Length; ++i)
            {
                m_EraseEffects[i] = null;
            }
            m_EraseEffects = null;

            m_AutoCorrectEffect = null;

            if (m_HandleIndexes != null)
            {
                m_HandleIndexes.Clear();
                m_HandleIndexes = null;
            }
            
            m_RemoveQueue = null;
            Shield = null;
        });
    }

    public IEnumerator RecvUseSkill(ChainSlotData data, int a_GlobalId, int skillIndex)
    {
        Debug.Log("【通信:受信シーン】スキル結果");
        if(m_Gameover)
            yield break;

        //通信中ではなくする
        m_Define.NowCommunicationShow(false);
        //スキル回数の反映
        m_Define.UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);

        // a_GlobalId indexes data.Players directly, and skillIndex indexes that avatar's skill
        // list.
        var skillData = data.Players[a_GlobalId].Avatar.Skills[skillIndex];
        string l_PlayerName = data.Players[a_GlobalId].Avatar.Name;

        ////ヘルスの更新を通信しているならやる
        if (skillData.EffectType != SkillEffectType.SLOT_Help)
            m_RecvData = data;

        // SkillDataを取得
        Solnelix.Models.SkillData l_SkillDataBase = GameDb.From<Solnelix.Models.SkillData>().Get(skillData.Id);

        // For SLOT_Help, m_RecvData kept the previous snapshot; the other effects read the new
        // one. Effect types not listed here show nothing and do not call FinishCurrentAction.
        switch (skillData.EffectType)
        {
            case SkillEffectType.SLOT_Recovery:
                m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);
                m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null);
                m_EventHandle.FinishCurrentAction();
                // Only recovery re-enables input here; the other cases leave it to later handlers.
                ButtonEnable(true);
                break;

            case SkillEffectType.SLOT_Help: // 自動補正
                m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null);
                m_AutoCorrectEffect.Show(0.3f);
                m_AutoCorrectEffect.Hide(2.0f);
                // FinishCurrentAction waits 0.3 s so the auto-correct effect is on screen first.
                yield return new WaitForSeconds(0.3f);
                if (m_Gameover)
                {
                    yield break;
                }
                m_EventHandle.FinishCurrentAction();
                break;

            case SkillEffectType.SLOT_Erase:
                // Reads the snapshot just stored, because SLOT_Erase is not SLOT_Help. The cut-in
                // appears only when that skill's state is positive, but the action finishes either
                // way.
                if (m_RecvData.Players[a_GlobalId].State.SkillState[skillIndex] > 0)
                {
                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase, null);
                }
                m_EventHandle.FinishCurrentAction();
                break;
        }
    }

    /// <summary>
    /// プレイヤーが切断したことを受信したらUIを切り替える
    /// </summary>
    /// <param name="data">ゲームデータ</param>
    /// <param name="playerIndex">切断したプレイヤーのグローバルID</param>
    public void RecvPlayerDisconnect(ChainSlotData data, int playerIndex)
    {
        if(m_Gameover)
            return;
        //ヘルスの更新もしておく、切断したらアニメーションしなくなるので、更新しないと同期取れない
        if (data != null)
            m_RecvData = data;

        // With null data this uses the previous snapshot.
        m_Define.Update_PlayerHp(m_RecvData.CurrentPlayer.State.CurrentHP);

        m_Define.PlayerDisconnect(m_RecvData, playerIndex, m_TeamCtrl);
    }

    /// <summary>
    /// 時間切れをサーバーから受信
    /// </summary>
    public void RecvTimeUp()
    {
        if(m_Gameover)
            return;
        // While set, wrong reels are not reopened and input is not re-enabled after results. It is
        // cleared again when the next question type or quiz arrives.
        IsTimeUp = true;

        for (int i = 0; i < m_ReelCtrls.Count; i++){
            m_ReelCtrls[i].SetButtonActive(false);
        }
        ButtonEnable(false);
    }

    public IEnumerator RecvShowQuestionType(ChainSlotData data)
    {
        if(m_Gameover)
            yield break;

        if (data != null)
            m_RecvData = data;
        //通信中ではなくする
        m_Define.NowCommunicationShow(false);

        for (int i = 0; i < m_ReelCtrls.Count; i++){
            m_ReelCtrls[i].SetButtonActive(false);
        }

        ButtonEnable(false);
        //もう時間切れはかかっていない、選択に入ったら解除
        IsTimeUp = false;
        // A question-type round clears the time-up state and locks every reel before the selection
        // screen appears.
        Debug.Log("【通信:受信シーン】" + m_RecvData.AnswererIndex + "のターン");

        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();

        m_Define.Update_PlayerHp(m_RecvData.CurrentPlayer.State.CurrentHP);

        //選択リールの有無状況のセット
        for (int i = 0; i < TOTAL_SLOT; ++i)
        {
            // Each erase effect is coloured by the player index that owns its reel.
            m_EraseEffects[i].SetColor(m_RecvData.ControllingReelIndices[i]);

            //敵のリール操作完全禁止
            m_ReelCtrls[i].SetScrollable(false);

            //選択状態を複数人に表示するために結果を表示しつつ，表示を消す
            m_SelectionCtrl.ShowResultSelectAnime(true);
        }

        //クイズの選択画面に遷移
        m_Define.ShowQuestionType(m_RecvData);

        for (int i = 0; i < TOTAL_SLOT; i++)
        {
            // All four shutters close. After 0.3 s the reel contents are hidden, and
            // IChangeToAnswerPhase shows them again.
            m_SelectionCtrl.ShatterCloseMode(i);
        }

        //演出を待ってあげる
        yield return new WaitForSeconds(0.3f);
        if(m_Gameover){
            yield break;
        }

        //ダサいけど演出的に必要ならこれ
        for (int i = 0; i < TOTAL_SLOT; i++)
        {
            m_ReelCtrls[i].ShowContent(false);
        }


        //リプレイ画面を表示する．
        m_TurnDisplay.SetTurn(m_RecvData, Solnelix.SR.MinigameSelfSelect);
        // The turn display is set up from the new snapshot before the question type animation
        // plays.
        m_TurnDisplay.Show(true);

        //クイズタイプを表示，演出処理が終わったら
        yield return StartCoroutine(m_QuestionTypeDisplay.Show(m_RecvData.IsCurrentPlayersTurn, m_RecvData));
        if(m_Gameover){
            yield break;
        }

        // The server is told the action finished only after the question type display coroutine
        // completes.
        m_EventHandle.FinishCurrentAction();

        //スキルを起動する
        m_Define.ActiveSkillWhenSelectQuestion(m_RecvData.IsCurrentPlayersTurn);

        // Through ButtonEnable, question type taps stay limited to the player whose turn it is.
        ButtonEnable(true);
    }

    /// <summary>
    /// クイズの受信，答える用クイズのクイズタイプを選択
    /// </summary>
    public void RecvShowQuizAndTryAnswer(ChainSlotData data)
    {
        if(m_Gameover)
            return;

        //通信中ではなくする
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);

        if (data != null)
            m_RecvData = data;

        //もう時間切れはかかっていない、選択に入ったら解除
        IsTimeUp = false;
        //スキル回数の反映
        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();

        //担当するリールがあるかどうか、自分のだったらAdd
        UpdateMyListPlayer(m_RecvData);

        // Ownership and team display are rebuilt because reel assignment can change with each
        // quiz.
        m_TeamCtrl.InitTeam(m_RecvData);

        //画面のリセット
        m_AnswerDisplay.HideAnswer();
        m_TurnDisplay.Hide(false);

        SoundManager.Instance.PlaySERetain("Sound/SE/se_questions_on_02", 1.0f, false);

        // The answer phase starts from the selection animation's callback, and only if the game
        // has not ended meanwhile.
        m_QuestionTypeDisplay.Select(m_RecvData.SelectedQuizTypeIndex, ()=>{
            if (m_Gameover)
                return;

            StartCoroutine(IChangeToAnswerPhase());
        });
    }

    /// <summary>
    /// 問題表示フェーズから解答フェーズに移行
    /// </summary>
    /// <returns></returns>
    IEnumerator IChangeToAnswerPhase() {
        if(m_Gameover)
            yield break;
        m_Define.ChangeToAnswer(m_RecvData);

        //隠しスロットを元に戻す
        for (int i = 0; i < TOTAL_SLOT; i++)
        {
            m_ReelCtrls[i].ShowContent(true);
        }

        m_AnswerResult.Hide(); // 画面非表示
        string[][] options = m_RecvData.Quiz.MultipleOptions;

        // リールにデータを設定していく
        for (int i = 0; i < m_ReelCtrls.Count; i++)
        {
            // Reel i gets option row i, its owner and whether this player controls it. These
            // coroutines are started without waiting for them; only the fixed waits below come
            // before the shutters open.
            StartCoroutine(m_ReelCtrls[i].InitData(options[i], i, m_RecvData.ControllingReelIndices[i], IsMyHandleReel(i)));
        }

        //演出を待ってあげる
        yield return new WaitForSeconds(0.3f);
        if (m_Gameover) { yield break; }

        for (int i = 0; i < m_ReelCtrls.Count; i++)
        {
            m_SelectionCtrl.ShatterOpenMode(i, null);
        }

        //待ってあげる
        yield return new WaitForSeconds(0.2f);
        if(m_Gameover){
            yield break;
        }

        //みんなの画像のApplyを解除
        for (int i = 0; i < m_ReelCtrls.Count; i++)
        {
            // Clears each reel's character display before answering begins.
            m_TeamCtrl.ResetCharacter(i);
        }

        m_EventHandle.FinishCurrentAction();


        //スキルを起動する
        m_Define.ActiveSkillWhenAnswerQuestion(true, m_RecvData.Quiz.QuizType.GenreId);

        m_Define.NowCommunicationShow(false);

        for (int i = 0; i < m_ReelCtrls.Count; i++)
        {
            // Reel buttons are enabled here. RecvTimeUp and RecvShowResult turn them off.
            m_ReelCtrls[i].SetButtonActive(true);
        }

        ButtonEnable(true);
    }

    /// <summary>
    /// リールの停止通知を受信
    /// </summary>
    /// <param name="data">更新データ</param>
    /// <param name="reelIndex">リールのインデックス</param>
    /// <param name="selectionIndex">リールで選択された場所のインデックス</param>
    public IEnumerator RecvUpdatePlayerSelectAnswer(MinigameSlimData data, int reelIndex, int selectionIndex)
    {
        if(m_Gameover)
            yield break;

        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);

        // スキル一時停止
        m_Define.SleepAllSkill();

        // Kept for tracing; nothing in this class reads it back later.
        m_LastUpdateReelIndex = reelIndex;
        Debug.Log("★リール" + reelIndex + "インデックス" + selectionIndex);
        //選択できなくてimax;
        if (m_RecvData.SelectedAnswers[m_LastUpdateReelIndex] == int.MaxValue)
        {
            // Reached when the stored snapshot's SelectedAnswers holds int.MaxValue for this reel,
            // which the code comment describes as not selectable. The check reads m_RecvData, not
            // data. The action finishes and input returns without any animation.
            m_EventHandle.FinishCurrentAction();
            ButtonEnable(true);
            m_Define.ActiveSkillWhenAnswerQuestion(true, m_RecvData.Quiz.QuizType.GenreId);
            yield break;
        }

        bool isMyHandle = IsMyHandleReel(reelIndex);

        // Three paths: a Delete result removes an item; a stop on this player's own reel that is
        // not AnswererIndex 99 applies the player's choice; anything else animates a stop made
        // elsewhere.
        if (data.LastAnswerResult == Net.AnsweringResult.Delete)
        {
            Debug.Log("ブロックを減らす");

            // A negative position skips the removal but still reaches FinishCurrentAction.
            if (selectionIndex >= 0)
            {
                if (m_ReelCtrls[reelIndex].IsRemoving)
                {
                    if (m_RemoveQueue == null)
                    {
                        m_RemoveQueue = new Queue<Point2>();
                    }
                    // If the reel is still removing, the pair waits, e.g. (2, 5) for reel 2
                    // position 5, and OnEraseAnimFinished starts it once the running erase effect
                    // ends.
                    m_RemoveQueue.Enqueue(new Point2(reelIndex, selectionIndex));
                }
                else
                {
                    // The removal is awaited, so FinishCurrentAction is sent only after it
                    // finishes.
                    yield return StartCoroutine(m_ReelCtrls[reelIndex].FromServerRemoveItem(selectionIndex, (index) =>
                    {
                        m_EraseEffects[index].Show();
                    }));
                }
            }
        }
        else if (isMyHandle && data.AnswererIndex != 99) //自動補完でない
        {
            // 自分の操作の結果.
            Debug.Log("自分の操作によるリールの決定を受信");
            // The server echo of this player's own choice; the default isFromServer true lowers
            // the shield.
            UpdateMyPlayerSelect(reelIndex, selectionIndex);
        }
        else
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_stop_slot", 1.0f, false);

            if (data.AnswererIndex == 99)
            {
                Debug.Log("ヘルプによるリールの決定を受信");

                // ヘルプの場合は奇跡タップで停止していないので、オーブの更新から選択までの処理が走っていない
                if (m_AutoCorrectEffect.gameObject.activeSelf)
                {
                    Debug.Log("すでに決定されているかの違い？１");
                    // While the auto-correct effect is active, the result display and reel lock
                    // wait for the orb animation; otherwise they apply at once.
                    m_AutoCorrectEffect.ShowOrb(reelIndex, () =>
                    {
                        m_SelectionCtrl.ShowResultAtReel(reelIndex, true);
                        m_ReelCtrls[reelIndex].SetScrollable(false);
                    });
                }
                else
                {
                    Debug.Log("すでに決定されているかの違い？２");
                    m_SelectionCtrl.ShowResultAtReel(reelIndex, true);
                    m_ReelCtrls[reelIndex].SetScrollable(false);
                }

            }

            // The reel scrolls to the chosen item before it is selected, so the selection animates
            // at the final position.
            yield return StartCoroutine(m_ReelCtrls[reelIndex].FromServerScrollToIndex(selectionIndex));
            // リールがスクロールして停止した後
            if (m_Gameover)
            {
                yield break;
            }

            m_ReelCtrls[reelIndex].FromServerSelectItem(selectionIndex);
            m_SelectionCtrl.ShatterSelectMode(reelIndex);
            m_TeamCtrl.ShowSelectAnswerAnim(reelIndex);
            // Locks all reels when this stop completes the set of four.
            ReelConfirm();
            // すごくどうでもいい演出（軽く待ってあげる）
            yield return new WaitForSeconds(0.2f);
            if (m_Gameover)
            {
                yield break;
            }
        }

        m_EventHandle.FinishCurrentAction();
        // Input returns only while some reel is still unselected and time is not up; otherwise the
        // next result message takes over.
        if (!ReelOK() && !IsTimeUp)
        {
            Debug.Log("リール" + reelIndex + "インデックス" + selectionIndex);
            ButtonEnable(true);
            m_Define.ActiveSkillWhenAnswerQuestion(true, m_RecvData.Quiz.QuizType.GenreId);
        }
    }

    /// <summary>
    /// リールの決定のキャンセルを受信
    /// </summary>
    /// <param name="reelIndex">リールのインデックス</param>
    public void RecvPlayerDeselectAnswer(int reelIndex)
    {
        if (m_Gameover)
            return;

        Debug.Log("リールの決定をキャンセル");
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        m_Define.SleepAllSkill();

        SoundManager.Instance.PlaySE("Sound/SE/se_slot_cancel", 1.0f, false);

        // The reel reset, FinishCurrentAction and re-enabling all wait for the shutter to reopen.
        m_SelectionCtrl.ShatterOpenMode(reelIndex, () =>
        {
            if (m_Gameover)
                return;

            m_ReelCtrls[reelIndex].FromServerResetReel();
            m_TeamCtrl.ResetCharacter(reelIndex);
            m_EventHandle.FinishCurrentAction();
            ButtonEnable(true);
            m_Define.ActiveSkillWhenAnswerQuestion(true, m_RecvData.Quiz.QuizType.GenreId);
        });
    }

    /// <summary>
    /// 解答結果を受信
    /// </summary>
    /// <param name="data">ゲームデータ</param>
    public IEnumerator RecvShowResult(ChainSlotData data)
    {
        if (m_Gameover)
            yield break;

        //通信中ではなくする
        m_Define.NowCommunicationShow(false);

        for (int i = 0; i < m_ReelCtrls.Count; i++)
        {
            m_ReelCtrls[i].SetButtonActive(false);
        }
        ButtonEnable(false);

        if (data != null)
            m_RecvData = data;

        //スキル回数の反映
        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();

        //正解の文字列を組み立てる
        string answer = string.Empty;
        // Builds the answer by joining each reel's correct option. For example, indices {1, 0, 2,
        // 3} give MultipleOptions[0][1] + [1][0] + [2][2] + [3][3]. Zero indices give an empty
        // string.
        for (int i = 0; i < m_RecvData.LastCorrectAnswerIndices.Length; i++)
        {
            int index = m_RecvData.LastCorrectAnswerIndices[i];
            answer += m_RecvData.Quiz.MultipleOptions[i][index];
        }

        // Only Right plays the correct-answer sequence; every other result plays the wrong-answer
        // sequence.
        if (m_RecvData.LastAnswerResult == Net.AnsweringResult.Right)
        {
            yield return StartCoroutine(IShowAnswerCorrect(m_RecvData.TeamCombo, answer, m_RecvData.LastAnswerComment));
        }
        else
        {
            yield return StartCoroutine(IShowAnswerWrong(m_RecvData.ResultPerReel, answer, m_RecvData.LastAnswerComment));
        }

        if (m_Gameover)
            yield break;

        m_EventHandle.FinishCurrentAction();

        // Same reopen rule as a reel stop: some reel unselected and time not up.
        if (!m_Gameover && !ReelOK() && !IsTimeUp)
        {
            for (int i = 0; i < m_ReelCtrls.Count; i++)
            {
                m_ReelCtrls[i].SetButtonActive(true);
            }
            ButtonEnable(true);
            m_Define.ActiveSkillWhenAnswerQuestion(true, m_RecvData.Quiz.QuizType.GenreId);
        }
    }

    /// <summary>
    /// 正解の演出
    /// </summary>
    /// <param name="numCombo">コンボ数</param>
    /// <param name="answer">正解の文字列</param>
    /// <param name="comment">解説</param>
    private IEnumerator IShowAnswerCorrect(int numCombo, string answer, string comment)
    {
        // The question is hidden before the effects start, with no m_Gameover check until after
        // the first frame wait.
        m_Define.HideQuestion();
        yield return new WaitForEndOfFrame();
        if (m_Gameover)
            yield break;

        SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1_02", 1.0f, false);

        for (int i = 0; i < TOTAL_SLOT; i++)
        {
            m_SelectionCtrl.ShowResultAtReel(i, true);
        }

        m_SlotLightEffect.ShowCorrectAnime(numCombo);
        m_EffectCtrl.PlayGetCoin(1);
        m_AnswerResult.Show(true, m_RecvData.LastDropItems, numCombo, false);
        m_AnswerDisplay.ShowAnswer(answer, comment, false);

        yield return new WaitForSeconds(0.5f);
        if (m_Gameover)
            yield break;

        m_SelectionCtrl.ShowResultSelectAnime(true);
        m_TeamCtrl.ShowAnswerResultAnim();

        // The last wait has no check here; RecvShowResult checks m_Gameover after this coroutine
        // returns.
        yield return new WaitForSeconds(2.0f);
    }

    /// <summary>
    /// 不正解の演出
    /// </summary>
    /// <param name="resultPerReel">リールごとの正否</param>
    /// <param name="answer">正解の文字列</param>
    /// <param name="comment">解説</param>
    private IEnumerator IShowAnswerWrong(bool[] resultPerReel, string answer, string comment)
    {
        // With no per-reel data, all four reels count as wrong.
        if (resultPerReel == null)
            resultPerReel = new bool[TOTAL_SLOT];

        yield return new WaitForEndOfFrame();
        if (m_Gameover)
            yield break;

        SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_miss", 1.0f, false);
        m_TeamCtrl.ShowAnswerResultAnim(resultPerReel);

        for (int i = 0; i < resultPerReel.Length; i++)
        {
            if (resultPerReel[i])
            {
                m_SelectionCtrl.ShowResultAtReel(i, true);
                m_SlotLightEffect.SetLightPlayerAnswer(i, true);
            }
            else
            {
                m_SelectionCtrl.ShowResultAtReel(i, false);
                m_SlotLightEffect.SetLightPlayerAnswer(i, false);
            }
        }

        yield return new WaitForSeconds(0.5f);
        if (m_Gameover)
            yield break;

        m_SelectionCtrl.ShowResultSelectAnime(true);

        // The question is hidden only when the phase has no time limit.
        if (m_RecvData.PhaseTimeLimit.TotalSeconds == 0)
        {
            m_Define.HideQuestion();
        }

        m_AnswerResult.Show(false, null, 0, false);

        // An empty answer string, from zero correct indices, shows no answer panel.
        if (answer.Length > 0)
        {
            m_AnswerDisplay.ShowAnswer(answer, comment, false);
        }

        yield return new WaitForSeconds(0.3f);
        if (m_Gameover)
            yield break;

        //不正解のリールを開き直す
        for (int i = 0; i < resultPerReel.Length; i++)
        {
            // Wrong reels reopen for another try unless time is up.
            if (!resultPerReel[i] && !IsTimeUp)
            {
                m_SelectionCtrl.ShatterOpenMode(i, null);
                m_TeamCtrl.ResetCharacter(i);
            }
        }

        // The waits sum to AnimTime: 0.5 + 0.3 + (AnimTime - 0.8). For example, AnimTime 2.0 gives
        // a last wait of 1.2 s.
        yield return new WaitForSeconds(m_AnswerResult.AnimTime - 0.8f);
        if (m_Gameover)
            yield break;

        for (int i = 0; i < resultPerReel.Length; i++)
        {
            // Reset applies only while the phase countdown is positive and below its limit. For
            // example, 20 of 30 resets; 30 of 30 skips. Reels correct, or all reels when time is
            // up, are passed true.
            if (m_RecvData.PhaseCountdown.TotalSeconds > 0)
            {
                if (m_RecvData.PhaseCountdown.TotalSeconds < m_RecvData.PhaseTimeLimit.TotalSeconds)
                {
                    m_ReelCtrls[i].ResetSlotState(resultPerReel[i] || IsTimeUp);
                }
            }
        }
    }

    /// <summary>
    /// 自分が担当しているリールの一覧を更新
    /// </summary>
    /// <param name="data">ゲームデータ</param>
    private void UpdateMyListPlayer(ChainSlotData data)
    {
        // The same list is reused, so earlier ownership never carries over.
        if (m_HandleIndexes == null)
        {
            m_HandleIndexes = new List<int>();
        }
        else
        {
            m_HandleIndexes.Clear();
        }

        // With no ownership data the list stays empty, and IsMyHandleReel is false for every reel.
        if (data.ControllingReelIndices == null)
            return;

        for (int i = 0; i < data.ControllingReelIndices.Length; i++)
        {
            // For example, ControllingReelIndices {1, 0, 1, 2} with CurrentPlayerIndex 1 gives
            // reels {0, 2}.
            if (data.ControllingReelIndices[i] == data.CurrentPlayerIndex)
            {
                m_HandleIndexes.Add(i);
            }
        }
    }

    /// <summary>
    /// 自分が行った操作のリール停止を受信します。
    /// </summary>
    /// <param name="reelIndex">操作を行ったリールのインデックス</param>
    /// <param name="answerIndex">選択した解答のインデックス</param>
    /// <param name="isFromServer">サーバーから受け取ったものかどうか.</param>
    private void UpdateMyPlayerSelect(int reelIndex, int answerIndex, bool isFromServer = true)
    {
        // SE アニメーションの切り替え
        if (m_ReelCtrls[reelIndex].GetCurrentSelected() == -1)
        {
            // SE 再生
            SoundManager.Instance.PlaySE("Sound/SE/se_stop_slot", 1.0f, false);

            // A GetCurrentSelected of -1 marks the first stop on this reel: sound, team animation
            // and shutter play. A reel that is already selected only changes its item.
            m_TeamCtrl.ShowSelectAnswerAnim(reelIndex);
            // 選択したリールの変更より先に演出が必要な描画処理をスケジュールする
            m_ReelCtrls[reelIndex].FromServerSelectItem(answerIndex);
            m_SelectionCtrl.ShatterSelectMode(reelIndex);
        }
        else
        {
            // すでに選択している場合は描画のみ変更
            m_ReelCtrls[reelIndex].FromServerSelectItem(answerIndex);
        }
        // Local previews pass false, so the shield stays up until the server confirms.
        if (isFromServer && !IsTimeUp)
        {
            Shield.SetActive(false);
        }
    }

    /// <summary>
    /// 全リールが止まったらスクロールできないようにする．
    /// </summary>
    private void ReelConfirm()
    {
        // Locks all four reels only once every reel is selected; partial progress leaves scrolling
        // as it is.
        if (ReelOK())
        {
            for (int i = 0; i < TOTAL_SLOT; i++)
            {
                m_ReelCtrls[i].SetScrollable(false);
            }
        }
    }

    /// <summary>
    /// リールが全部止まったか
    /// </summary>
    /// <returns>止まったか</returns>
    bool ReelOK()
    {
        // Counts selected reels among the first four. Three selected returns false; four returns
        // true.
        int notNullCount = 0;
        for (int i = 0; i < TOTAL_SLOT; i++)
        {
            if (m_ReelCtrls[i].IsSelected)
            {
                notNullCount++;
            }
        }

        //止まった
        if (notNullCount >= TOTAL_SLOT)
        {
            return true;
        }
        return false;
    }

    private void OnEraseAnimFinished(int index)
    {
        // Nothing is waiting; removals that ran directly finish here.
        if (m_RemoveQueue == null)
            return;

        // An empty queue is dropped, and the next queued Delete creates a new one.
        if (m_RemoveQueue.Count == 0)
        {
            m_RemoveQueue = null;
            return;
        }

        // The index argument is not used; the order comes from the queue, oldest first.
        var toRemove = m_RemoveQueue.Dequeue();

        // This removal's own erase effect calls back here when it ends, so queued removals run one
        // at a time.
        StartCoroutine(m_ReelCtrls[toRemove.x].FromServerRemoveItem(toRemove.y, (i) =>
        {
            m_EraseEffects[i].Show();
        }));
    }

    public override void ButtonEnable(bool l_flg)
    {
        // The shield blocks input whenever input is disabled.
        Shield.SetActive(!l_flg);
        // スクロール可能かどうか
        for (int i = 0; i < m_ReelCtrls.Count; ++i)
        {
            m_ReelCtrls[i].SetScrollable(l_flg);
        }

        // 状況によってタップの有効化のタイミングが違うのでもう一度つかう
        if (l_flg && m_RecvData.AnswererIndex != 99)
        {
            // When enabling with an answerer other than 99, question type taps follow whose turn
            // it is. Disabling, or AnswererIndex 99, passes the flag through unchanged.
            l_flg = m_RecvData.IsCurrentPlayersTurn;
        }
        m_QuestionTypeDisplay.CollSet(l_flg);
    }
}
