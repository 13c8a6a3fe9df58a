/*
 * Connects truck quiz game data to the HUD, on top of the shared multiplayer define. Init prepares
 * the question panel, the HP/time display and the score. ShowPlayers fills them from the
 * game-start data and registers the skills. UpdateGameState refreshes score, timers and HP from
 * each state packet. The two ActiveSkill methods decide which of two skill slots can be used in
 * the genre-select and answer phases, and each records its phase in m_LastActiveAction.
 */
using System;
using Solnelix.MiniGames;
using Solnelix.Models;

public class TruckQuestDefine : MiniGameMultiDefine
{
    //メニューのステータス
    [UnityEngine.SerializeField]
    private TruckQuestMenuStatus m_MenuStatus;

    //問題オブジェクト
    [UnityEngine.SerializeField]
    private MinigameHUD_Question m_Question;

    //HP、時間オブジェクト
    [UnityEngine.SerializeField]
    private HPAndTime m_HPAndTime;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(MiniGameType a_MiniGameType, Action OnRetireTap, Action<Boolean> a_GameButtonSet)
    {
        //直前にアクティブにしたスキルのアクション情報
        m_LastActiveAction = new LastActiveSkillAction();

        //親関数
        base.Init(a_MiniGameType, OnRetireTap, a_GameButtonSet);

        //問題画面初期化
        m_Question.gameObject.SetActive(true);
        m_Question.Init();

        //時間とHPアイコン初期化
        m_HPAndTime.Init();

        //ステータスの初期化
        m_MenuStatus.InitScore();
    }


    /// <summary>
    /// ゲーム開始パケット受信。
    /// </summary>
    public void ShowPlayers(int a_MyGlobalID, TruckRunnerData data, TruckRunner a_Minigame)
    {
        //ミニゲーム情報の設定
        SetupMyGlobalId(a_MyGlobalID);

        //ステータスの初期化
        m_MenuStatus.SetScore(0);

        //アニメーション
        //お題：制限時間は×分
        m_GuideController.InitIntroAnim(MissionPopupAtlas, "mgm_title_truck", "img_teacer_02",
                                        "みんなで\n協力するのです！", "制限時間\u3000"
                                        + String.Format("{0:D2}:{1:D2}", data.TimeLimit.Minutes, data.TimeLimit.Seconds));

        //アニメーション
        //よーい～スタート
        m_GuideController.InitStartAnim();

        //ゲーム残り時間
        m_HPAndTime.SetGameTime(data.TimeLimit);

        //最大HP
        m_HPAndTime.SetMaxHP(data.CurrentPlayer.State.MaxHP);

        //HP
        Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

        //スキル数設定
        m_MinigameHUD.SetSkillData(m_MiniGameType, Get_SkillDatas(data.CurrentPlayer.Avatar.Skills),
                                   TruckQuizController.Instance.SendUseSkill, a_Minigame.RecoverSkill);

        //現在使用できるスキル回数の更新(初回の数設定)
        UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);
    }

    /// <summary>
    /// ゲーム状態更新
    /// </summary>
    public void UpdateGameState(TruckRunnerData data)
    {
        //ステータスの更新
        m_MenuStatus.SetScore((int)data.Distance);

        //ゲーム残り時間
        m_HPAndTime.SetGameTime(data.Countdown);

        //HPの更新
        m_HPAndTime.SetHP(data.CurrentPlayer.State.CurrentHP);

        //フェーズ残り時間の更新(サーバー側で設定されているようなら使用)
        m_Question.UpdatePhaseTime((int)data.PhaseCountdown.TotalSeconds);

        //スキルの使用可能カウントを更新
        base.UpdateGameState(data);
    }

    /// <summary>
    /// プレイヤー切断
    /// </summary>
    public void PlayerDisconnect(TruckRunnerData data, int a_GlobalId, TruckQuizTeamController a_TeamCtrl)
    {
        //アクティブのプレイヤーの場合は切断する
        if (a_TeamCtrl.IsMemberActive(a_GlobalId))
        {
            // Only a member still marked active is set to disconnected and announced, so a
            // repeated disconnect for the same id shows no second message.
            a_TeamCtrl.SetMemberDisconnected(a_GlobalId);

            //表示
            m_MinigameHUD.ShowDisconnectMessage("問題を解く順番に注意です。",
                                                a_GlobalId, data.Players[a_GlobalId].Avatar);
        }
    }

    /// <summary>
    /// クイズを表示と回答
    /// </summary>
    public void ShowQuizAndTryAnswer(TruckRunnerData data)
    {
        //問題の表示
        m_Question.SetQuestion(data.Quiz.Content, data.TeamTotalQuestion + 1, data.Quiz.CorrectRateText);
        // The panel is shown after SetQuestion fills it. The number shown is TeamTotalQuestion +
        // 1, so 3 gives 4.
        m_Question.ShowQuestion();

        //フェーズリミット時間を表示する
        m_Question.SetPhaseTime((int)data.PhaseTimeLimit.TotalSeconds);
    }

    /// <summary>
    /// クイズの○×表示（問題画面非表示）
    /// </summary>
    public void ShowAnswerResult()
    {
        //問題非表示
        m_Question.HideQuestion();
    }

    /// <summary>
    /// HP更新
    /// </summary>
    public void Update_PlayerHp(int a_HP)
    {
        // ShowPlayers calls this for the starting HP, right after SetMaxHP.
        m_HPAndTime.SetHP(a_HP);
    }

    /// <summary>
    /// ジャンル選択フェーズでのスキルアクティブ化
    /// </summary>
    public override void ActiveSkillWhenSelectQuestion(Boolean isMyTurn)
    {
        //直前にアクティブにしたスキルのアクション情報の保存
        m_LastActiveAction.IsWhenSelecQuestion = 1;
        m_LastActiveAction.IsMyTurn = isMyTurn;
        // No genre is known while the genre is being chosen, so 0 is stored; the answer phase
        // stores phase 2 and the real genre id.
        m_LastActiveAction.QuizGenreId = 0;

        //アクティブ化できるのは回復のみ
        bool[] active = new bool[2];

        // Only two skill slots are checked, and an empty slot stays inactive.
        for (int i = 0; i < active.Length; i++)
        {
            active[i] = false;

            if (m_MinigameHUD.Get_Skill(i) == null)
            {
                continue;
            }

            //回復確認
            SkillEffectType effectid = m_MinigameHUD.Get_Skill(i).EffectType;

            switch (effectid)
            {
                // Recovery is usable only while the HP gauge is below its maximum: 3 of 5 turns it
                // on, and 5 of 5 does not.
                case SkillEffectType.TRUCK_Recovery:
                    //HPが上限未満である
                    active[i] = (m_HPAndTime.m_HPGauge.CurrentValue < m_HPAndTime.m_HPGauge.MaxValue);
                    break;
                default:
                    //回復以外はアクティブにしない
                    active[i] = false;
                    break;
            }
        }

        //合わせて更新
        m_MinigameHUD.ActiveSkill(active);
    }

    /// <summary>
    /// 問題解答フェーズでのスキルアクティブ化
    /// </summary>
    public override void ActiveSkillWhenAnswerQuestion(Boolean isMyTurn, int genreID)
    {
        //直前にアクティブにしたスキルのアクション情報の保存
        m_LastActiveAction.IsWhenSelecQuestion = 2;
        m_LastActiveAction.IsMyTurn = isMyTurn;

        //回答フェーズではジャンル保存
        m_LastActiveAction.QuizGenreId = genreID;

        //助言・消去
        bool[] active = new bool[2];

        for (int i = 0; i < active.Length; i++)
        {
            active[i] = false;

            if (m_MinigameHUD.Get_Skill(i) == null)
            {
                continue;
            }

            //助言確認
            SkillEffectType effectid = m_MinigameHUD.Get_Skill(i).EffectType;

            switch (effectid)
            {
                // Help needs at least two selectable choices and a CompareGenre match between the
                // skill's Parameter and the quiz genre.
                case SkillEffectType.TRUCK_Help:
                    //苦手ジャンル
                    active[i] = GetCurrentActiveSelection() && CompareGenre(m_MinigameHUD.Get_Skill(i).Parameter, genreID);
                    break;
                case SkillEffectType.TRUCK_Erase:
                    // Erase needs only the choice count, whatever the genre.
                    active[i] = GetCurrentActiveSelection();
                    break;
                default:
                    active[i] = false;
                    break;
            }
        }

        //合わせて更新
        m_MinigameHUD.ActiveSkill(active);
    }

    /// <summary>
    /// 現在の選択肢が2択以上である
    /// </summary>
    private Boolean GetCurrentActiveSelection()
    {
        // The controller's active-choice count must be above 1: 2 gives true and 1 gives false.
        return (TruckQuizController.Instance.GetCurrentActiveSelection() > 1);
    }

}
