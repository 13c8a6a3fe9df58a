/*
 * Drives the HUD of a team quiz minigame. Init creates the last-action record and prepares the
 * question panel, HP/time display and score; ShowPlayers then fills in the intro text, time limit,
 * HP and skill buttons from the game data. During play, UpdateGameState refreshes the countdowns
 * and HP and then hands the data to the base class, while ShowQuestionType, TypeSelect and
 * ChangeToAnswerPhase move the question panel between phases. The two ActiveSkill overrides store
 * the current phase in m_LastActiveAction and decide, for each skill slot, whether its button is
 * enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Solnelix.Models;
using Solnelix.MiniGames;

public class MagicalFireDefine : MiniGameMultiDefine {
	[SerializeField]
	MagicalFireMenuStatus m_MenuStatus;

	[SerializeField]
	MinigameHUD_Question m_Question;

	[SerializeField]
	HPAndTime m_HPAndTime;

	public override void Init(MiniGameType a_MiniGameType, System.Action OnRetireTap, System.Action<bool> a_GameButtonSet) {
		
		// Created here so the ActiveSkill overrides always have a record to write into.
		m_LastActiveAction = new LastActiveSkillAction ();

		base.Init (a_MiniGameType, OnRetireTap, a_GameButtonSet);

		m_Question.gameObject.SetActive (true);

		m_Question.Init ();

		m_HPAndTime.Init ();

		m_MenuStatus.InitScore ();
	}

	public void ShowPlayers(int a_MyGlobalID, MagicalFireData data, MagicalFire a_Minigame) {

        SetupMyGlobalId(a_MyGlobalID);

		m_MenuStatus.SetScore (0);

		// The time limit uses TimeSpan.Minutes and Seconds padded to two digits, so 90 seconds
		// shows as 01:30 and any whole hours are dropped.
		m_GuideController.InitIntroAnim (
			MissionPopupAtlas,
			"mgm_title_magical",
			"img_teacer_01",
			"みんなで\n"
			+ "協力するのよ！",
			"制限時間　" + string.Format("{0:D2}:{1:D2}", data.TimeLimit.Minutes, data.TimeLimit.Seconds)
		);
		m_GuideController.InitStartAnim ();

		m_HPAndTime.SetGameTime (data.TimeLimit);
		m_HPAndTime.SetMaxHP (data.CurrentPlayer.State.MaxHP);
		Update_PlayerHp (data.CurrentPlayer.State.CurrentHP);	// プレイヤのHPの更新

        // Using a skill calls back into the scene controller, and recovering one calls back into
        // the minigame.
        m_MinigameHUD.SetSkillData(
			m_MiniGameType,
			Get_SkillDatas (data.CurrentPlayer.Avatar.Skills),
			MagicalFireSceneController.Instance.SendUseSkill,
			a_Minigame.RecoverSkill
		);

		UpdateSkillCount (data.CurrentPlayer.State.SkillCounts);
	}

	public void UpdateGameState(MagicalFireData data) {

		m_HPAndTime.SetGameTime (data.Countdown);
		Update_PlayerHp (data.CurrentPlayer.State.CurrentHP);	// プレイヤのHPの更新

		// The int cast drops the fraction, so 4.7 seconds left shows as 4.
		m_Question.UpdatePhaseTime ((int)data.PhaseCountdown.TotalSeconds);

		base.UpdateGameState (data);

	}

	public void PlayerDisconnect(MagicalFireData data, int a_GlobalId, FireTeamController a_TeamCtrl) {
		// Acts only while the team controller still counts this member as active.
		if (a_TeamCtrl.IsMemberActive(a_GlobalId)) {
			a_TeamCtrl.SetMemberDisconnected (a_GlobalId);
            m_MinigameHUD.ShowDisconnectMessage("問題を解く順番に注意よ。", a_GlobalId, data.Players[a_GlobalId].Avatar);
		}
	}

	public int GetScore() {
		return m_MenuStatus.GetScore ();
	}

	public void ShowQuestionType(MagicalFireData data) {
		m_MenuStatus.SetScore (data.Score);

		m_Question.HideQuestion ();
	}

	public void TypeSelect(string content, MagicalFireData data) {

		// The question number is the team total plus one, so the first question shows as 1; no
		// correct-rate text is given during type selection.
		m_Question.SetQuestion (
			content,
			data.TeamTotalQuestion + 1,
			null
		);
		m_Question.ShowQuestion ();

		// Shown one second below the truncated countdown, so 10.9 seconds becomes 10 and then 9.
		m_Question.SetPhaseTime ((int)data.PhaseCountdown.TotalSeconds - 1);
	}

	public void ChangeToAnswerPhase(MagicalFireData data) {
		m_Question.SetQuestion (
			data.Quiz.Content,
			data.TeamTotalQuestion + 1,
			data.Quiz.CorrectRateText
		);
		m_Question.ShowQuestion ();

		m_Question.SetPhaseTime ((int)data.PhaseCountdown.TotalSeconds - 1);
	}

	public void Update_PlayerHp(int a_HP) {
		m_HPAndTime.SetHP (a_HP);
	}

	public override void ActiveSkillWhenSelectQuestion(bool isMyTurn){

		// 1 marks the select phase and 2 the answer phase; the genre is 0 here because no quiz is
		// chosen yet.
		m_LastActiveAction.IsWhenSelecQuestion = 1;
		m_LastActiveAction.IsMyTurn = isMyTurn;
		m_LastActiveAction.QuizGenreId = 0;

		// Each of the two slots starts off disabled and stays off if empty or if its effect is not
		// handled below.
		bool[] tmpBools = new bool[2];
		for (int i = 0; i < 2; i++) {
			tmpBools [i] = false;

			if (m_MinigameHUD.Get_Skill (i) == null)
				continue;

			// Recovery is enabled only while HP is below max; quiz up and down are enabled only on
			// the player's own turn.
			switch (m_MinigameHUD.Get_Skill (i).EffectType) {
			case SkillEffectType.WORD_Recovery:
				//--体力を少し回復する
				tmpBools [i] = (m_HPAndTime.m_HPGauge.CurrentValue < m_HPAndTime.m_HPGauge.MaxValue); // Hpが満タンじゃ無かったらONになる
				break;
			case SkillEffectType.WORD_QuizUp:
			case SkillEffectType.WORD_QuizDown:
				tmpBools [i] = (isMyTurn);
				break;
			default:
				tmpBools [i] = false;
				break;
			}
		}

		m_MinigameHUD.ActiveSkill (tmpBools);
	}

	public override void ActiveSkillWhenAnswerQuestion(bool isMyTurn, int genreID){

		m_LastActiveAction.IsWhenSelecQuestion = 2;
		m_LastActiveAction.IsMyTurn = isMyTurn;
		m_LastActiveAction.QuizGenreId = genreID;

		bool[] tmpBools = new bool[2];
		for (int i = 0; i < 2; i++) {
			tmpBools [i] = false;

			if (m_MinigameHUD.Get_Skill (i) == null)
				continue;


			// Help follows GetCurrentActiveSelection, Erase is blocked right after an Erase, and
			// Change is enabled only on the player's own turn.
			switch (m_MinigameHUD.Get_Skill (i).EffectType) {
			case SkillEffectType.WORD_Help:
				//--正解を表示する
				tmpBools [i] = (GetCurrentActiveSelection());
				break;
			case SkillEffectType.WORD_Erase:
				//--不正解を少なくする
				tmpBools [i] = (MagicalFireSceneController.Instance.LastSkillEffect != SkillEffectType.WORD_Erase); // 同じスキルを2連続で使えないようにする。
				break;
			case SkillEffectType.WORD_Change:
				//--問題を変更する
				tmpBools [i] = (isMyTurn);
				break;
			default:
				tmpBools [i] = false;
				break;
			}
		}

		m_MinigameHUD.ActiveSkill (tmpBools);
	}

	/// <summary>
	/// Returns the inverse of the scene controller's flag, so Help is enabled only while that flag
	/// is false.
	/// </summary>
	private bool GetCurrentActiveSelection(){
		if (MagicalFireSceneController.Instance.GetCurrentActiveSelection == false)
			return true;
		return false;
	}



}
