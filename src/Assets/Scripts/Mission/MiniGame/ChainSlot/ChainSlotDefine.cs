/*
 * Drives the HUD for the cooperative slot minigame on top of MiniGameMultiDefine: it owns the
 * question panel, the HP and time display and the score panel. Init prepares these widgets and a
 * fresh skill record, ShowPlayers fills them from the first received data, and UpdateGameState
 * refreshes the clock, HP and phase timer on later updates. The question methods show, hide or
 * fill the question panel. The two ActiveSkill overrides store the current phase in
 * m_LastActiveAction, then decide for each of the two HUD skill slots whether it can be used now,
 * from the HP gauge or from the slot controller's active reel.
 */
using System;
using UnityEngine;
using Solnelix.MiniGames;
using Solnelix.Net.Services;
using Solnelix.Models;

public class ChainSlotDefine : MiniGameMultiDefine
{
    [SerializeField] private ChainSlotMenuStatus m_MenuStatus;
    [SerializeField] private MinigameHUD_Question m_Question;
    [SerializeField] private HPAndTime m_HPAndTime;


    /// <summary>
    /// Only clears and preloads the widgets; values arrive later through ShowPlayers and
    /// UpdateGameState.
    /// </summary>
    public override void Init(Solnelix.Models.MiniGameType a_MiniGameType, Action OnRetireTap, Action<bool> a_GameButtonSet)
    {
        //スキル発動用の記録データの作成
        m_LastActiveAction = new MiniGameDefineBase.LastActiveSkillAction();

        base.Init(a_MiniGameType, OnRetireTap, a_GameButtonSet);

        //Main区画
        //*******************
        m_Question.gameObject.SetActive(true);
        m_Question.Init();

        //Menu區画
        //***********************
        m_HPAndTime.Init();
        m_MenuStatus.InitScore();
    }

    /// <summary>
    /// The own global id is set before anything else, so later base-class calls can tell this
    /// player apart from the others.
    /// </summary>
    public void ShowPlayers(int a_MyGlobalID, Solnelix.MiniGames.ChainSlotData data, Solnelix.MiniGames.ChainSlot a_Minigame)
    {
        SetupMyGlobalId(a_MyGlobalID);

        //Menu区画
        //*************
        m_MenuStatus.SetScore(0);
        m_GuideController.InitIntroAnim(
            MissionPopupAtlas, 
            "mgm_title_slot", 
            "img_teacer_03", 
            "みんなで\n協力するわよ！", 
            "制限時間　" + string.Format("{0:D2}:{1:D2}", data.TimeLimit.Minutes, data.TimeLimit.Seconds));
        m_GuideController.InitStartAnim();
        m_HPAndTime.SetGameTime(data.TimeLimit);
        m_HPAndTime.SetMaxHP(data.CurrentPlayer.State.MaxHP);

        //ユーザーデータの設定
        //*********************************
        this.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

        //Skill区画
        //*********************************
        m_MinigameHUD.SetSkillData(m_MiniGameType, Get_SkillDatas(data.CurrentPlayer.Avatar.Skills), SlotQuizController.Instance.SendUseSkill, a_Minigame.RecoverSkill);
        this.UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);
    }

    public void UpdateGameState(Solnelix.MiniGames.ChainSlotData data)
    {
        // A null update is ignored entirely, so the base update is skipped too.
        if (data == null) return;

        //Menu區画
        //***********************
        m_HPAndTime.SetGameTime(data.Countdown);
        this.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

        //Main区画
        //***********************
        this.m_Question.UpdatePhaseTime((int)data.PhaseCountdown.TotalSeconds);

        base.UpdateGameState(data);
    }
    public void PlayerDisconnect(Solnelix.MiniGames.ChainSlotData data,int a_GlobalId, SlotTeamController a_TeamCtrl)
    {
        // The message is shown only for a member the team controller still reports active.
        if (a_TeamCtrl.IsMemberActive(a_GlobalId))
        {
            //Player item update
            //*******************************************
            a_TeamCtrl.SetMemberDisconnected(a_GlobalId);

            //Show message
            //******************************
            this.m_MinigameHUD.ShowDisconnectMessage("注意してリールが変わるわ。", a_GlobalId, data.Players[a_GlobalId].Avatar);
        }
    }
    public void ShowQuestionType(Solnelix.MiniGames.ChainSlotData data)
    {
        //Menu区画
        //**********************
        m_MenuStatus.SetScore(data.Score);

        //Main区画
        //***********************
        m_Question.HideQuestion();
    }
    public void HideQuestion()
    {
        m_Question.HideQuestion();
    }
    public void ShowQuestion(Solnelix.MiniGames.ChainSlotData data)
    {
        m_Question.ShowQuestion();
        m_Question.UpdatePhaseTime((int)data.PhaseCountdown.TotalSeconds);
    }

    public void ChangeToAnswer(Solnelix.MiniGames.ChainSlotData data)
    {
        // The question number is one past the team's total, so after 2 questions it shows 3.
        m_Question.SetQuestion(data.Quiz.Content, data.TeamTotalQuestion + 1, data.Quiz.CorrectRateText);
        m_Question.ShowQuestion();
        m_Question.SetPhaseTime((int)data.PhaseCountdown.TotalSeconds);
    }

    public void Update_PlayerHp(int a_HP)
    {
        this.m_HPAndTime.SetHP(a_HP);
    }

    /// <summary>
    /// Phase marker 1 records the selection phase; the answer phase uses 2.
    /// </summary>
    public override void ActiveSkillWhenSelectQuestion(bool isMyTurn)
    {
        //スキル判定用の記録データを更新する
        m_LastActiveAction.IsWhenSelecQuestion = 1;
        m_LastActiveAction.IsMyTurn = isMyTurn;
        m_LastActiveAction.QuizGenreId = 0;

        bool[] isActiveSkill = new bool[2];
        //スロットの場合20180419からスロゲージが無いのでリカバーHPしか使えない
        for (int ii = 0; ii < 2; ii++)
        {
            //デフォルト：false
            isActiveSkill[ii] = false;

            //スキルを所持していない
            if (m_MinigameHUD.Get_Skill(ii) == null) continue;

            Solnelix.Models.SkillEffectType skillType = m_MinigameHUD.Get_Skill(ii).EffectType;
            //リカバーHP
            if (skillType == Solnelix.Models.SkillEffectType.SLOT_Recovery)
                isActiveSkill[ii] = (m_HPAndTime.m_HPGauge.CurrentValue < m_HPAndTime.m_HPGauge.MaxValue);
            else
                isActiveSkill[ii] = false;
        }

        //スキル更新
        m_MinigameHUD.ActiveSkill(isActiveSkill);
    }

    /// <summary>
    /// Stores the genre along with the phase so a later skill check can compare against it.
    /// </summary>
    public override void ActiveSkillWhenAnswerQuestion(bool isMyTurn,int genreID)
    {
        m_LastActiveAction.IsWhenSelecQuestion = 2;
        m_LastActiveAction.IsMyTurn = isMyTurn;
        m_LastActiveAction.QuizGenreId = genreID;

        bool[] isActiveSkill = new bool[2];
        for (int ii = 0; ii < 2; ii++)
        {
            //デフォルト：false
            isActiveSkill[ii] = false;

            //スキルを所持していない
            if (m_MinigameHUD.Get_Skill(ii) == null) continue;

            //自分のターンかつジャンル一致
            if (m_MinigameHUD.Get_Skill(ii).EffectType == Solnelix.Models.SkillEffectType.SLOT_Help)
            {
                // Help needs both an active reel and a genre matching the skill parameter;
                // isMyTurn is not consulted.
                isActiveSkill[ii] = GetCurrentActiveSelection() && CompareGenre(m_MinigameHUD.Get_Skill(ii).Parameter, genreID);
                Debug.Log("ヘルプフラグ" + (isActiveSkill[ii]));
            }
            //自分のターン
            else if (m_MinigameHUD.Get_Skill(ii).EffectType == Solnelix.Models.SkillEffectType.SLOT_Erase)
            {
                isActiveSkill[ii] = GetCurrentActiveSelection();
                Debug.Log("イレースフラグ" + (isActiveSkill[ii]));
            }
            else //それ以外は非発動
                isActiveSkill[ii] = false;
        }

        //スキル更新
        m_MinigameHUD.ActiveSkill(isActiveSkill);
    }

    /// <summary>
    /// True when the controller's current active reel is 1 or more; 0 or a negative value gives
    /// false.
    /// </summary>
    private bool GetCurrentActiveSelection()
    {
        return SlotQuizController.Instance.GetCurrentActiveReel() >= 1;
    }
}
