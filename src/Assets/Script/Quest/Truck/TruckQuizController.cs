using System.Collections;
using UnityEngine;
using Beltelio.Data;
using Solnelix.MiniGames;
using Solnelix.Models;
using Solnelix.Net.Services;
using ZendeTra;

/// <summary>
/// トラックランナーの画面。
/// 通信（TruckBaseQuizHandle）から受けたアクションを表示し、操作を送信する。
/// 正解するとトラックが加速し、走った距離がスコアになる。
/// </summary>
public class TruckQuizController : MiniGameMultiSceneBase
{
    private const int ANSWER_SUBMIT = -1;          // 入力問題の決定
    private const int AUTO_ANSWERER = 99;          // 自動補正（助言スキル）による回答

    public static TruckQuizController Instance
    {
        get { return TorlaNorPage.Instance as TruckQuizController; }
    }

    public TruckQuestDefine m_Define;

    [SerializeField]
    private TruckBaseQuizHandle m_EventHandle;

    [HideInInspector]
    public TruckRunnerData m_RecvData;

    [SerializeField]
    private TruckQuizTeamController m_TeamCtrl;
    [SerializeField]
    private TruckBeginAnimeController m_BeginAnime;
    [SerializeField]
    private TruckQuizScrollBGController m_ScrollBG;
    [SerializeField]
    private TruckQuestionTypeSelectController m_QuestionTypeDisplay;

    // 問題の形式ごとの選択肢
    [SerializeField]
    private TruckOneChoiceController m_OneChoice;
    [SerializeField]
    private TruckMultiChoiceController m_MultiChoice;
    [SerializeField]
    private TruckInputWordController m_InputWord;

    [SerializeField]
    private AnswerResultDisplayController m_AnswerResult;
    public MinigameAnswerDisplayController answerDisplayController;
    [SerializeField]
    private TruckAutoCorrectEffect m_AutoCorrectEffect;

    /// <summary>
    /// 自分の番でないときに選択肢を押せなくする
    /// </summary>
    [SerializeField]
    private GameObject m_Shield;

    /// <summary>
    /// 制限時間が10秒になったときに表示するオーラ
    /// </summary>
    [SerializeField]
    private GameObject m_GameOverAura;

    [SerializeField]
    private Color m_NormalStateColor = Color.white;
    [SerializeField]
    private Color m_PressStateColor = new Color(0.6f, 1f, 0f);

    // 表示中の選択肢
    private TruckBaseChoiceController m_CurrentChoice;

    // 前回のトラックの速度
    private float m_LastSpeed;

    public Color NormalStateColor { get { return m_NormalStateColor; } }
    public Color PressStateColor { get { return m_PressStateColor; } }

    /// <summary>
    /// スタートの演出が終わり、トラックが走っている
    /// </summary>
    public bool IsStartGame { get; private set; }

    /// <summary>
    /// レールの流れる速さ（タイヤの回転に使う）
    /// </summary>
    public float RailSpeed
    {
        get { return m_ScrollBG.GetSpeed(BackgroundScrollType.TypeRail); }
    }

    /// <summary>
    /// 今選べる選択肢の数
    /// </summary>
    public int GetCurrentActiveSelection()
    {
        if (m_CurrentChoice == null || !m_CurrentChoice.gameObject.activeSelf)
        {
            return 0;
        }
        return m_CurrentChoice.CountCurrentActive();
    }

    protected override void Initialize()
    {
        m_Define.Init(MiniGameType.TruckRunner, m_EventHandle.Retire, null);

        base.Initialize();

        m_BeginAnime.truckPlayerController = m_TeamCtrl;
        m_TeamCtrl.Init();
        m_QuestionTypeDisplay.Init();
        m_AnswerResult.Init(m_Define);
        m_AnswerResult.Hide();
        m_AutoCorrectEffect.Init();

        m_OneChoice.gameObject.SetActive(false);
        m_MultiChoice.gameObject.SetActive(false);
        m_InputWord.gameObject.SetActive(false);
        m_GameOverAura.SetActive(false);

        IsStartGame = false;
        m_Define.NowCommunicationShow(true);
        m_EventHandle.InitMinigame();
    }

    // ゲーム中はバックキーで戻らない（リタイアはメニューから）
    protected override void Update()
    {
        ApplicationPauseUpdate(() => m_EventHandle.Retire());
        Load();
    }

    private void Load()
    {
        if (m_Gameover || m_LoadEndFlg)
        {
            return;
        }
        if (!m_TextureLoadFlgGetter.Get_LoaderEnd || !m_ConnectStartFlg)
        {
            return;
        }
        if (!m_Define.Get_PlayerIconLoadEnd || !m_TeamCtrl.IsLoadEnd())
        {
            return;
        }

        m_Define.OpenLoad();
        m_LoadEndFlg = true;
        StartCoroutine(RecvShowPlayersAnim());
    }

    //---------------------------------------------------------------- 送信

    public void SendUseSkill(int skillIndex)
    {
        if (m_Gameover)
        {
            return;
        }
        m_EventHandle.UseSkill(skillIndex);
        m_Define.SleepAllSkill();
        m_Define.NowCommunicationShow(true);
        ButtonEnable(false);
    }

    public void SendChooseQuiz(int index)
    {
        if (m_Gameover || m_Define.Get_NowCommunication())
        {
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_questions_off", 1f, false);
        m_EventHandle.ChooseQuiz(index);
        m_Define.SleepAllSkill();
        m_Define.NowCommunicationShow(true);
        ButtonEnable(false);
    }

    /// <summary>
    /// 選択肢を選ぶ（入力問題は -1:決定、-2:1文字消す）
    /// </summary>
    public void SendChooseAnswer(int index)
    {
        if (m_Gameover || m_Define.Get_NowCommunication())
        {
            return;
        }
        m_EventHandle.MakeAnswer(index);
        m_Define.SleepAllSkill();
        m_Define.NowCommunicationShow(true);
        ButtonEnable(false);
    }

    //---------------------------------------------------------------- 受信

    /// <summary>
    /// ゲーム開始
    /// </summary>
    public void RecvShowPlayers(TruckRunnerData data, TruckRunner a_Minigame)
    {
        if (m_Gameover)
        {
            return;
        }
        Debug.Log("【通信:受信シーン】ゲームスタート");
        m_RecvData = data;
        ButtonEnable(false);

        m_BeginAnime.ResetForReadyPlay();

        m_Define.Load_PlayerIcon(MissionModel.Instance.CurrentTeam.Members, null);
        m_Define.ShowPlayers(data.CurrentPlayerIndex, data, a_Minigame);

        m_LastSpeed = 0f;
        m_ConnectStartFlg = true;
    }

    /// <summary>
    /// 読み込みが終わったらスタートの演出
    /// </summary>
    public IEnumerator RecvShowPlayersAnim()
    {
        if (m_Gameover)
        {
            yield break;
        }
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_truck", 1f, true);
        }

        yield return new WaitForSeconds(0.1f);
        if (m_Gameover)
        {
            yield break;
        }
        yield return StartCoroutine(m_Define.MissonPopup());
        if (m_Gameover)
        {
            yield break;
        }

        m_Define.MinigameHUD_Show();
        m_EventHandle.StartChat();

        m_BeginAnime.StartBeginAnime(m_RecvData);
        yield return StartCoroutine(m_Define.StartAnim());
        if (m_Gameover)
        {
            yield break;
        }

        // 走り出す
        IsStartGame = true;
        m_ScrollBG.m_flg = true;
        m_ScrollBG.SetAllScroll(true);
        UpdateSpeed(m_RecvData.Speed);

        m_EventHandle.Ready();
        m_Define.NowCommunicationShow(true);
    }

    /// <summary>
    /// 定期的なゲーム状態の更新
    /// </summary>
    public void RecvUpdateGameState(TruckRunnerData data)
    {
        if (m_Gameover || data == null)
        {
            return;
        }
        m_RecvData = data;

        m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);
        m_Define.UpdateGameState(data);
        if (IsStartGame)
        {
            UpdateSpeed(data.Speed);
        }

        if (data.Countdown.TotalSeconds <= 10)
        {
            if (!m_GameOverAura.activeInHierarchy)
            {
                SoundManager.Instance.PlaySERetain("Sound/SE/se_alart", 0.3f, true);
                m_GameOverAura.SetActive(true);
            }
        }
        else if (m_GameOverAura.activeInHierarchy)
        {
            SoundManager.Instance.StopSERetain("Sound/SE/se_alart");
            m_GameOverAura.SetActive(false);
        }
    }

    /// <summary>
    /// 問題の種類を選ぶ
    /// </summary>
    public IEnumerator RecvTrySelectQuiz(TruckRunnerData data)
    {
        if (m_Gameover)
        {
            yield break;
        }
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        m_RecvData = data;
        Debug.Log("【通信:受信シーン】" + m_RecvData.AnswererIndex + "のターン");

        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();
        m_Define.Update_PlayerHp(m_RecvData.CurrentPlayer.State.CurrentHP);

        // 回答するプレイヤーを先頭に
        if (m_TeamCtrl.HasPlayerDisconnect)
        {
            m_TeamCtrl.RebuildCharacterOrder(m_RecvData.AnswererIndex);
        }
        else
        {
            m_TeamCtrl.ReorderCharacterPosition(m_RecvData);
        }

        m_AnswerResult.Hide();
        answerDisplayController.HideAnswer();

        yield return StartCoroutine(m_QuestionTypeDisplay.Show(m_RecvData));
        if (m_Gameover)
        {
            yield break;
        }
        m_QuestionTypeDisplay.UpdateTurnShield(!m_RecvData.IsCurrentPlayersTurn);

        m_EventHandle.FinishCurrentAction();

        m_Define.ActiveSkillWhenSelectQuestion(m_RecvData.IsCurrentPlayersTurn);
        ButtonEnable(true);
    }

    /// <summary>
    /// 問題を表示して回答を待つ
    /// </summary>
    public IEnumerator RecvShowQuizAndTryAnswer(TruckRunnerData data)
    {
        if (m_Gameover)
        {
            yield break;
        }
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        m_RecvData = data;
        Debug.Log("【通信:受信シーン】問題を受信");

        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();

        SoundManager.Instance.PlaySE("Sound/SE/se_questions_on_02", 1f, false);
        m_QuestionTypeDisplay.Select(m_RecvData.SelectedQuizTypeIndex);
        yield return new WaitForSeconds(0.5f);
        if (m_Gameover)
        {
            yield break;
        }
        m_QuestionTypeDisplay.HideImmediate();

        m_Define.ShowQuizAndTryAnswer(m_RecvData);
        m_TeamCtrl.ShowNameplate(m_RecvData.AnswererIndex);

        m_CurrentChoice = GetChoice(m_RecvData.Quiz.QuizType.QuizType);
        m_CurrentChoice.gameObject.SetActive(true);
        m_CurrentChoice.CreateSelection(m_RecvData);
        if (m_CurrentChoice == m_MultiChoice)
        {
            m_MultiChoice.ShowCheck(true);
        }
        else if (m_CurrentChoice == m_InputWord)
        {
            m_InputWord.ShowTop(true);
        }

        yield return new WaitForSeconds(0.3f);
        if (m_Gameover)
        {
            yield break;
        }

        m_EventHandle.FinishCurrentAction();

        m_Define.NowCommunicationShow(false);
        ButtonEnable(true);
        m_Define.ActiveSkillWhenAnswerQuestion(m_RecvData.IsCurrentPlayersTurn, m_RecvData.Quiz.QuizType.GenreId);
    }

    /// <summary>
    /// 選択肢が選ばれた（消去スキルで消された）
    /// </summary>
    public void RecvUpdatePlayerSelectAnswer(MinigameSlimData data, int answerIndex)
    {
        if (m_Gameover)
        {
            return;
        }
        Debug.Log("【通信:受信シーン】解答に対する操作情報を受信" + answerIndex);
        m_Define.NowCommunicationShow(false);
        m_Define.SleepAllSkill();

        if (m_CurrentChoice != null && m_CurrentChoice.gameObject.activeSelf)
        {
            if (data.LastAnswerResult == AnsweringResult.Delete)
            {
                // 消去スキル
                if (answerIndex >= 0)
                {
                    m_CurrentChoice.RecvUseRemoveSkill(answerIndex);
                }
            }
            else if (answerIndex >= 0 || m_CurrentChoice == m_InputWord)
            {
                m_CurrentChoice.RecvSelectItem(answerIndex, m_RecvData);
            }
        }

        m_EventHandle.FinishCurrentAction();

        // 回答が確定するまでは操作を続ける
        bool isFinished = data.LastAnswerResult == AnsweringResult.Right
            || data.LastAnswerResult == AnsweringResult.Wrong
            || answerIndex == ANSWER_SUBMIT;
        if (!isFinished || data.AnswererIndex == AUTO_ANSWERER)
        {
            ButtonEnable(true);
            m_Define.ActiveSkillWhenAnswerQuestion(m_RecvData.IsCurrentPlayersTurn, m_RecvData.Quiz.QuizType.GenreId);
        }
    }

    /// <summary>
    /// 正解・不正解
    /// </summary>
    public IEnumerator RecvPrintResult(TruckRunnerData data)
    {
        if (m_Gameover)
        {
            yield break;
        }
        m_Define.NowCommunicationShow(false);
        ButtonEnable(false);
        m_RecvData = data;

        m_Define.UpdateSkillCount(m_RecvData.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();
        m_Define.ShowAnswerResult();

        bool isRight = m_RecvData.LastAnswerResult == AnsweringResult.Right;
        if (isRight)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_answer_right1_02", 1f, false);
            m_AnswerResult.Show(true, m_RecvData.LastDropItems, m_RecvData.TeamCombo);
        }
        else
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_answer_miss", 1f, false);
            m_AnswerResult.Show(false);
        }

        string answer = GetCorrectAnswer(m_RecvData);
        if (answer.Length > 0)
        {
            answerDisplayController.ShowAnswer(answer, m_RecvData.LastAnswerComment, m_CurrentChoice == m_MultiChoice);
        }

        if (m_CurrentChoice != null)
        {
            m_CurrentChoice.FinishAnswer();
        }
        m_TeamCtrl.HideNameplate();
        UpdateSpeed(m_RecvData.Speed);

        yield return new WaitForSeconds(m_AnswerResult.AnimTime);
        if (m_Gameover)
        {
            yield break;
        }

        m_EventHandle.FinishCurrentAction();
        m_Define.NowCommunicationShow(true);
    }

    /// <summary>
    /// スキルの発動
    /// </summary>
    public IEnumerator RecvUseSkill(TruckRunnerData data, int a_GlobalId, int skillIndex)
    {
        Debug.Log("【通信:受信シーン】スキル結果");
        if (m_Gameover)
        {
            yield break;
        }
        m_Define.NowCommunicationShow(false);
        m_Define.UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);
        m_Define.SleepAllSkill();

        PlayerSkillData skillData = data.Players[a_GlobalId].Avatar.Skills[skillIndex];
        string l_PlayerName = data.Players[a_GlobalId].Avatar.Name;
        SkillData l_SkillDataBase = GameDb.From<SkillData>().Get(skillData.Id);

        m_RecvData = data;

        switch (skillData.EffectType)
        {
            case SkillEffectType.TRUCK_Recovery:
                m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);
                m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase);
                m_Define.ReCheckSkill();
                break;

            case SkillEffectType.TRUCK_Help: // 自動補正：答えが送られてくるまで演出
                m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase);
                m_AutoCorrectEffect.Show(0.3f);
                m_AutoCorrectEffect.Hide(2.0f);
                yield return new WaitForSeconds(0.3f);
                if (m_Gameover)
                {
                    yield break;
                }
                break;

            case SkillEffectType.TRUCK_Erase: // 選択肢を消す（消えるのは回答の操作として届く）
                if (data.Players[a_GlobalId].State.SkillState[skillIndex] > 0)
                {
                    m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase);
                }
                break;

            default: // 時間、コイン
                m_Define.SkillCutInShow(a_GlobalId, l_PlayerName, l_SkillDataBase);
                break;
        }

        m_EventHandle.FinishCurrentAction();
        ButtonEnable(true);
        m_Define.ReCheckSkill();
    }

    /// <summary>
    /// 他のプレイヤーの切断
    /// </summary>
    public void RecvPlayerDisconnect(TruckRunnerData data, int playerIndex)
    {
        if (m_Gameover)
        {
            return;
        }
        if (data != null)
        {
            m_RecvData = data;
        }
        m_Define.Update_PlayerHp(m_RecvData.CurrentPlayer.State.CurrentHP);
        m_Define.PlayerDisconnect(m_RecvData, playerIndex, m_TeamCtrl);
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    public void RecvShowGameOver()
    {
        if (m_SleepCount > 0 || m_Gameover)
        {
            return;
        }
        Debug.Log("【通信:受信シーン】ゲーム終了");

        ControlEnd();
        m_EventHandle.End();
        m_Define.FinishAnim(() => SceneEnd());
    }

    public override void ControlEnd()
    {
        base.ControlEnd();
        SoundManager.Instance.StopSERetain("Sound/SE/se_alart");
        m_Define.End();
        m_QuestionTypeDisplay.HideImmediate();
        answerDisplayController.HideAnswer();
        if (m_CurrentChoice != null && m_CurrentChoice.gameObject.activeSelf)
        {
            m_CurrentChoice.HideWhenGameOver();
        }

        // 停車
        IsStartGame = false;
        m_ScrollBG.SetAllScroll(false);
        m_TeamCtrl.StopTires();

        m_EventHandle.EndChat();
    }

    public override void GCEnd()
    {
        if (m_Define == null)
        {
            return;
        }
        GCEndDo(() =>
        {
            m_Define = null;
            m_EventHandle = null;
            m_RecvData = null;
            m_TeamCtrl = null;
            m_BeginAnime = null;
            m_QuestionTypeDisplay = null;
            m_OneChoice = null;
            m_MultiChoice = null;
            m_InputWord = null;
            m_CurrentChoice = null;
            m_AnswerResult = null;
            answerDisplayController = null;
            m_AutoCorrectEffect = null;
            m_Shield = null;
            m_GameOverAura.SetActive(false);
            m_GameOverAura = null;
        });
    }

    public override void ButtonEnable(bool l_flg)
    {
        if (m_RecvData == null)
        {
            l_flg = false;
        }
        else if (l_flg && m_RecvData.AnswererIndex != AUTO_ANSWERER)
        {
            l_flg = m_RecvData.IsCurrentPlayersTurn;
        }

        m_Shield.SetActive(!l_flg);
        m_QuestionTypeDisplay.CollSet(l_flg);
    }

    //----------------------------------------------------------------

    private TruckBaseChoiceController GetChoice(QuizType type)
    {
        switch (type)
        {
            case QuizType.MultipleChoice:
                return m_MultiChoice;
            case QuizType.InputChoice:
            case QuizType.InputWord:
                return m_InputWord;
            default:
                return m_OneChoice;
        }
    }

    /// <summary>
    /// 正解の文字列
    /// </summary>
    private string GetCorrectAnswer(TruckRunnerData data)
    {
        int[] indices = data.LastCorrectAnswerIndices;
        if (indices == null || indices.Length == 0 || data.Quiz == null)
        {
            return string.Empty;
        }
        if (m_CurrentChoice == m_InputWord)
        {
            return m_InputWord.GetAnswerForIndex(data);
        }

        string[] options = data.Quiz.Options;
        var answer = new System.Text.StringBuilder();
        for (int i = 0; i < indices.Length; i++)
        {
            if (indices[i] < 0 || indices[i] >= options.Length)
            {
                continue;
            }
            if (answer.Length > 0)
            {
                answer.Append("、");
            }
            answer.Append(options[indices[i]]);
        }
        return answer.ToString();
    }

    /// <summary>
    /// トラックの速度を背景とトラックに反映する
    /// </summary>
    private void UpdateSpeed(float speed)
    {
        m_ScrollBG.SetSpeed(speed);
        if (speed != m_LastSpeed)
        {
            m_TeamCtrl.ShowTruckSmoke((int)speed);
        }
        m_LastSpeed = speed;
    }
}
