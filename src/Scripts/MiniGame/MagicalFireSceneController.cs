/*
 * Runs the client side of a networked team word-exchange quiz mini game, turning server messages
 * into scene animation and player input into server requests. Player taps go out through
 * m_EventHandle; each send sleeps skills, shows the communication indicator and disables buttons.
 * The matching Recv handler hides the indicator, updates m_RecvData, plays its animation, then
 * calls FinishCurrentAction and usually re-enables input. Letter positions are converted between
 * the on-screen list order and the server's one-based indices, where river letters start at
 * MAX_RIVER_LETTER. Results of each answer accumulate in m_RightList and m_RightCount until a
 * round-end sequence clears them.
 */
using Beltelio.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendeTra;
using Solnelix.Models;
using Solnelix.MiniGames;
using Solnelix.Net.Services;

public class MagicalFireSceneController : MiniGameMultiSceneBase
{
	/// <summary>
	/// Also the server-side offset where river letters begin, used to convert between list
	/// positions and server indices in both directions.
	/// </summary>
	private const int MAX_RIVER_LETTER = 10;        //局面に並べる川に流れるアイテムの数

	private const int EXCHANGE_COUNT = 3;           //交換する回数

	private const int RESET_VALUE = -2;             //リセットの値(この値の時はクライアント側のリセットだと区別)
	private const int ANSWER_RESPONSE_VALUE = -1;   //回答を返す値

	private const float QUESTION_DEAY_SECOND = 3.5f;        //答えを見せて次の問題に遷移するまでの秒数
	private const float TURN_END_DELAY_SECOND = 1.0f;       //ターン切り替えの待ち秒数

	/// <summary>
	/// Casts the shared page instance, so reading this while a different page type is active throws
	/// InvalidCastException.
	/// </summary>
	public static MagicalFireSceneController Instance
	{
		get { return (MagicalFireSceneController)TorlaNorPage.Instance; }
	}

	/// <summary>
	/// Set by RecvUseSkill and read by IAnswerPhase and RecvUpdatePlayerSelectAnswer; IAnswerPhase
	/// and RecvTrySelectQuiz reset it to None.
	/// </summary>
	public SkillEffectType LastSkillEffect { get; private set; }
	public bool GetCurrentActiveSelection { get;private set; }

	public MagicalFireDefine m_Define;

	[SerializeField]
	private MagicalBaseQuizHandle m_EventHandle;
	private MagicalFireData m_RecvData;

	[SerializeField]
	private MFStageController m_Stage;
	[SerializeField]
	private MFFogListController m_FogList;
	[SerializeField]
	private FireTeamController m_TeamCtrl;

	[SerializeField]
	private FireAnswerDisplayer m_AnswerDisplay;
	[SerializeField]
	private FireAnswerBackgroundController m_Background;
	[SerializeField]
	private FireDecideButton m_OKButton;
	[SerializeField]
	private FireDecideButton m_ResetButton;

	[SerializeField]
	private UILabel m_ExchangeCount;

	[SerializeField]
	private FireLetterListController m_LetterListCtrl;
	[SerializeField]
	private FireQuestionTypeSelectController m_QuestionTypeDisplay;
	[SerializeField]
	private FireAutoCorrectEffect m_AutoCorrectEffect;
	[SerializeField]
	private GameObject m_UpperLayer;

	[SerializeField]
	private AnswerResultDisplayController m_AnswerResult;

	[SerializeField]
	private FirePerfectEffect m_PerfectEffect;
	[SerializeField]
	private GameObject m_ExchangeChangeSkillPrefab;

	[SerializeField]
	private GameObject m_GameOverAura;

	/// <summary>
	/// Current working letter layout; m_LetterListDataBackup holds the layout at the start of the
	/// answer phase so reset and delete can restore it.
	/// </summary>
	private FireLetterListData m_LetterListData;
	private FireLetterListData m_LetterListDataBackup;
	/// <summary>
	/// Exchanges counted so far in this answer phase, compared against
	/// m_LetterExchangeCountOrginal, the limit read from the quiz difficulty.
	/// </summary>
	private int m_LetterExchangeCount;
	private int m_LetterExchangeCountOrginal;

	private int m_RightCount;
	/// <summary>
	/// Chain of previous answers shown in the prompt: a right answer adds its first word and a
	/// wrong one adds "XXX".
	/// </summary>
	private List<string> m_RightList;

	/// <summary>
	/// Define is initialised before base.Initialize, and the exchange callback is wired before any
	/// letters exist so every swap reaches OnLetterListExchanged.
	/// </summary>
	protected override void Initialize()
	{
		this.m_Define.Init(MiniGameType.MagicalWord, new Action(this.m_EventHandle.Retire), null);
		base.Initialize();
		m_AnswerResult.Hide();
		m_QuestionTypeDisplay.Init();
		m_RightList = new List<string>();
		m_LetterListCtrl.Init();
		m_TeamCtrl.Init();
		m_AutoCorrectEffect.Init();
		m_AnswerResult.Init(this.m_Define);
		this.GetCurrentActiveSelection = false;
		this.m_EventHandle.InitMinigame();
		m_LetterListCtrl.OnExchanged = new Action<int, int>(this.OnLetterListExchanged);
		m_LetterListData = new FireLetterListData();
		m_LetterListDataBackup = new FireLetterListData();
	}

	private void Update()
	{
		// Runs the pause handling every frame with Retire as its callback, then retries the load
		// check below.
		base.ApplicationPauseUpdate(() => this.m_EventHandle.Retire());
		this.Load();
	}

	/// <summary>
	/// Polled every frame; each guard leaves the method until its condition holds, and setting
	/// m_LoadEndFlg makes the opening coroutine start exactly once. m_ConnectStartFlg is only set
	/// by RecvShowPlayers, so the intro cannot begin before the start message arrives.
	/// </summary>
	private void Load()
	{
		if (this.m_Gameover)
		{
			return;
		}
		if (this.m_LoadEndFlg)
		{
			return;
		}
		if (!this.m_TextureLoadFlgGetter.Get_LoaderEnd)
		{
			return;
		}
		if (!this.m_ConnectStartFlg)
		{
			return;
		}
		if (!this.m_Define.Get_PlayerIconLoadEnd)
		{
			return;
		}
		if (!this.m_TeamCtrl.IsLoadEnd())
		{
			return;
		}
		this.m_Define.OpenLoad();
		this.m_LoadEndFlg = true;
		base.StartCoroutine(this.RecvShowPlayersAnim());
	}

	public void SendUseSkill(int skillIndex)
	{
		if (m_Gameover)
		{
			return;
		}
		Debug.Log("スキルを使った" + skillIndex.ToString(string.Empty));
		this.m_EventHandle.UseSkill(skillIndex);
		// Unlike the other send methods there is no communication check here; input is locked
		// until a Recv handler unlocks it.
		this.m_Define.SleepAllSkill();
		this.m_Define.NowCommunicationShow(true);
		this.ButtonEnable(false);
	}

	public void SendChooseQuiz(int index)
	{
		if (m_Gameover)
		{
			return;
		}
		if (this.m_Define.Get_NowCommunication())
		{
			return;
		}
		Debug.Log("問題の種類を選択した" + index.ToString(string.Empty));
		SoundManager.Instance.PlaySE("Sound/SE/se_questions_off", 1f, false);
		this.m_EventHandle.ChooseQuiz(index);
		this.m_Define.SleepAllSkill();
		this.m_Define.NowCommunicationShow(true);
		this.ButtonEnable(false);
	}

	/// <summary>
	/// Converts list positions to server indices before sending. Example with 4 hand letters: river
	/// letter at list position 5 becomes 5 + 10 - 4 = 11, and the send adds one, giving 12.
	/// </summary>
	private void OnLetterListExchanged(int indexA, int indexB)
	{
		if (m_Gameover)
		{
			return;
		}
		if (this.m_Define.Get_NowCommunication())
		{
			return;
		}

		//川に流れるピースの場合は通信時にアイテムのサーバー側のインデックスに変換(手札者の数によって位置を加算する必要がある)
		if (m_LetterListCtrl[indexA].Data.Type == FireLetterType.River)
		{
			indexA += MAX_RIVER_LETTER - m_LetterListData.HandLetter.Count;
		}

		if (m_LetterListCtrl[indexB].Data.Type == FireLetterType.River)
		{
			indexB += MAX_RIVER_LETTER - m_LetterListData.HandLetter.Count;
		}
		this.m_EventHandle.SendHandAndRiver(indexA + 1, indexB + 1);

		// When no exchanges remain, the letter list is locked straight away instead of waiting for
		// the server reply.
		if (this.m_LetterExchangeCount == this.m_LetterExchangeCountOrginal)
		{
			this.m_Define.SleepAllSkill();
			this.m_LetterListCtrl.CollSet(false);
		}
	}

	private void OnOkTap()
	{
		if (m_Gameover)
		{
			return;
		}
		if (this.m_Define.Get_NowCommunication())
		{
			return;
		}
		// Marks the selection as submitted; RecvUpdatePlayerSelectAnswer sees the echo as
		// ANSWER_RESPONSE_VALUE and keeps input locked.
		this.m_EventHandle.SendAnswerTrigger();
		this.GetCurrentActiveSelection = true;
		this.m_Define.SleepAllSkill();
		this.m_Define.NowCommunicationShow(true);
		this.ButtonEnable(false);
	}

	private void OnResetTap()
	{
		if (m_Gameover)
		{
			return;
		}
		if (this.m_Define.Get_NowCommunication())
		{
			return;
		}
		this.m_EventHandle.SendLetterReset();
		this.m_Define.SleepAllSkill();
		this.m_Define.NowCommunicationShow(true);
		this.ButtonEnable(false);
	}

	//開始時に呼ばれる
	public void RecvShowPlayers(MagicalFireData data, MagicalFire a_Minigame)
	{
		if (m_Gameover)
		{
			return;
		}
		Debug.Log("【通信:受信シーン】ゲームスタート");
		this.m_RecvData = data;
		this.ButtonEnable(false);

		//キャラクター生成
		m_TeamCtrl.InitTeam();
		m_TeamCtrl.StartDropIn();
		m_OKButton.OnTap = new Action(this.OnOkTap);
		m_ResetButton.OnTap = new Action(this.OnResetTap);
		m_TeamCtrl.OnThrowAnimCompleted = new Action(this.ThrowCompleted);

		//プレイヤーアイコンのデータのロードを開始
		m_Define.Load_PlayerIcon(MissionModel.Instance.CurrentTeam.Members);

		//プレイヤー達の表示
		m_Define.ShowPlayers(this.m_RecvData.CurrentPlayerIndex, this.m_RecvData, a_Minigame);
		this.m_LetterExchangeCountOrginal = 0;

		m_FogList.DoStart(0.2f);
		this.m_ConnectStartFlg = true;
	}

	/// <summary>
	/// Each yield can span a game over, so the flag is checked again after every wait; Ready is
	/// sent only after the intro animation has finished.
	/// </summary>
	public IEnumerator RecvShowPlayersAnim()
	{
		if (m_Gameover)
		{
			yield break;
		}
		Debug.Log("ゲームスタート");
		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_falling", 1f, false);
			SoundManager.Instance.PlayBGM("Sound/BGM/bgm_magical", 1f, true);
		}
		yield return new WaitForSeconds(0.1f);
		if (m_Gameover)
		{
			yield break;
		}
		yield return base.StartCoroutine(this.m_Define.MissonPopup());

		if (m_Gameover)
		{
			yield break;
		}
		this.m_Define.MinigameHUD_Show();

		this.m_EventHandle.StartChat();

		yield return base.StartCoroutine(this.m_Define.StartAnim());

		if (m_Gameover)
		{
			yield break;
		}
		this.m_EventHandle.Ready();
		this.m_Define.NowCommunicationShow(true);
	}

	/// <summary>
	/// Periodic state refresh that updates HP, the general state, the low-time alarm and the phase
	/// countdown.
	/// </summary>
	public void RecvUpdateGameState(MagicalFireData data)
	{
		if (m_Gameover)
		{
			return;
		}
		//データが無い(通信バグや低負荷時に発生)
		if (data == null)
		{
			return;
		}
		this.m_RecvData = data;

		//ＨＰゲージの更新
		this.m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

		this.m_Define.UpdateGameState(data);

		// The activeInHierarchy checks make the looping alarm start once when ten seconds or fewer
		// remain and stop once when time rises above that, instead of restarting on every update.
		if (data.Countdown.TotalSeconds <= 10)
		{
			if (!m_GameOverAura.activeInHierarchy)
			{
				SoundManager.Instance.PlaySERetain("Sound/SE/se_alart", 0.3f, true);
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

		m_QuestionTypeDisplay.UpdateCountDownFromServer((int)data.PhaseCountdown.TotalSeconds);
	}

	/// <summary>
	/// Throw animation callback: during game over it idles the stage and finishes the scene if
	/// m_SleepCount is zero or less; otherwise it reports the action as finished to the server
	/// handle.
	/// </summary>
	private void ThrowCompleted()
	{
		// 終了演出なら終了適用
		if (m_Gameover)
		{
			this.m_Stage.DoIdle();
			if (m_SleepCount <= 0)
			{
				this.m_Define.FinishAnim(() =>
					{
						SceneEnd();
					});
			}
			return;
		}

		FinishCurrentAction();
		this.m_Stage.DoIdle();
	}

	/// <summary>
	/// Does nothing while m_SleepCount is positive; in that case ThrowCompleted handles the finish
	/// once the throw animation ends.
	/// </summary>
	public IEnumerator RecvShowGameOver(MagicalFireData data)
	{
		if (m_SleepCount > 0)
		{
			yield break;
		}
		if (m_Gameover)
		{
			yield break;
		}
		Debug.Log("【通信:受信シーン】ゲーム終了");

		ControlEnd();

		//終了イベントを発行
		this.m_EventHandle.End();

		//紙吹雪終了
		this.m_Define.FinishAnim(() => SceneEnd());
	}

	/// <summary>
	/// Stops the retained alarm sound as well, since it loops until stopped explicitly.
	/// </summary>
	public override void ControlEnd()
	{
		base.ControlEnd();
		SoundManager.Instance.StopSERetain("Sound/SE/se_alart");

		m_Define.End();

		m_QuestionTypeDisplay.HideImmediate();

		m_Background.Hide();


		m_EventHandle.EndChat();

	}

	/// <summary>
	/// After the callback has run, m_Define is null, so later calls return at the guard.
	/// </summary>
	public override void GCEnd()
	{
		if (this.m_Define == null)
		{
			return;
		}

		GCEndDo(() => {
			m_TeamCtrl = null;

			m_FogList.DoDispose();
			m_FogList = null;

			m_Background = null;
			m_Stage = null;
			m_RecvData = null;
			m_Define = null;
			m_EventHandle = null;

			m_AnswerDisplay = null;

			m_OKButton = null;
			m_ResetButton = null;
			m_ExchangeCount = null;
			m_LetterListCtrl = null;
			m_QuestionTypeDisplay = null;
			m_AutoCorrectEffect = null;
			m_UpperLayer = null;

			m_AnswerResult = null;
			m_PerfectEffect = null;
			m_ExchangeChangeSkillPrefab = null;

			m_LetterListData = null;
			m_LetterListDataBackup = null;


			// The aura is deactivated before its reference is dropped so the scene object does not
			// stay visible.
			m_GameOverAura.SetActive(false);
			m_GameOverAura = null;

			for (int i = 0; i < m_RightList.Count; i++)
			{
				m_RightList[i] = null;
			}
			m_RightList.Clear();
			m_RightList = null;
		});
	}

	//スキルを使った時に受け取る
	public IEnumerator RecvUseSkill(MagicalFireData data, int a_GlobalId, int skillIndex)
	{
		Debug.Log("【通信:受信シーン】スキル結果");
		if (m_Gameover)
		{
			yield break;
		}
		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);

		//スキルの残り使用回数、回答時に使用するスキルを表示
		this.m_Define.UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);
		this.m_Define.SleepAllSkill();

		// a_GlobalId indexes data.Players and skillIndex indexes that avatar's skills;
		// out-of-range values throw here before anything is shown.
		PlayerSkillData skillData = data.Players[a_GlobalId].Avatar.Skills[skillIndex];

		//スキルを使用したプレイヤー名
		string l_PlayerName = data.Players[a_GlobalId].Avatar.Name;

		SkillData l_SkillDataBase = GameDb.From<SkillData>().Get(skillData.Id);

		// ヘルプ以外は更新最新を更新する
		if (skillData.EffectType != SkillEffectType.WORD_Help)
		{
			this.m_RecvData = data;
		}

		switch (skillData.EffectType)
		{
			// Only the recovery branch re-enables buttons and re-checks skills itself; the other
			// branches leave input to the next server message.
			case SkillEffectType.WORD_Recovery:
				//HP更新
				this.m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

				//スキルカットインを表示
				this.m_Define.SkillCutInShow(
					a_GlobalId,
					l_PlayerName,
					l_SkillDataBase);

				//処理終了
				FinishCurrentAction();

				this.m_Define.ReCheckSkill();

				ButtonEnable(true);
				break;

			case SkillEffectType.WORD_Help: //補助
				this.LastSkillEffect = skillData.EffectType;
				this.m_AutoCorrectEffect.Show(0.6f);

				//スキルカットインを表示
				this.m_Define.SkillCutInShow(
					a_GlobalId,
					l_PlayerName,
					l_SkillDataBase);

				this.m_AutoCorrectEffect.Hide(2.0f);

				//ヘルプの場合は、最後に効果が出るまで押せない
				yield return new WaitForSeconds(1.0f);
				if (m_Gameover)
				{
					yield break;
				}

				//処理終了
				FinishCurrentAction();
				break;

			case SkillEffectType.WORD_Erase://消去魔法
				// m_RecvData was just replaced with data, so this reads the new skill state; the
				// cut-in appears only when that value is positive, but the action is finished
				// either way.
				if (m_RecvData.Players[a_GlobalId].State.SkillState[skillIndex] > 0)
				{
					this.LastSkillEffect = skillData.EffectType;

					//スキルを表示
					this.m_Define.SkillCutInShow(
						a_GlobalId,
						l_PlayerName,
						l_SkillDataBase);
				}

				//処理終了
				FinishCurrentAction();
				break;
			case SkillEffectType.WORD_QuizUp:
			case SkillEffectType.WORD_QuizDown:
				this.LastSkillEffect = skillData.EffectType;

				//スキルを表示
				this.m_Define.SkillCutInShow(
					a_GlobalId,
					l_PlayerName,
					l_SkillDataBase);

				//処理終了
				FinishCurrentAction();
				break;

			case SkillEffectType.WORD_Change:
				this.LastSkillEffect = skillData.EffectType;

				//スキルを表示
				this.m_Define.SkillCutInShow(
					a_GlobalId,
					l_PlayerName,
					l_SkillDataBase);

				//処理終了
				FinishCurrentAction();
				break;
		}

	}

	public void RecvPlayerDisconnect(MagicalFireData data, int playerIndex)
	{
		if (m_Gameover)
		{
			return;
		}
		this.m_RecvData = data;

		//ＨＰゲージの更新
		this.m_Define.Update_PlayerHp(data.CurrentPlayer.State.CurrentHP);

		this.m_Define.PlayerDisconnect(data, playerIndex, this.m_TeamCtrl);
	}

	public void RecvTimeUp()
	{
		if (m_Gameover)
		{
			return;
		}
		this.ButtonEnable(false);
	}

	//定期更新に来る
	public IEnumerator RecvTrySelectQuiz(MagicalFireData data)
	{
		if (m_Gameover)
		{
			yield break;
		}
		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);

		this.m_RecvData = data;

		Debug.Log("【通信:受信シーン】" + this.m_RecvData.AnswererIndex + "のターン");
		this.m_Define.UpdateSkillCount(this.m_RecvData.CurrentPlayer.State.SkillCounts);
		this.m_Define.SleepAllSkill();

		//ＨＰゲージの更新
		this.m_Define.Update_PlayerHp(this.m_RecvData.CurrentPlayer.State.CurrentHP);

		this.LastSkillEffect = SkillEffectType.None;

		//回答するプレイヤーのキャラクターを前に移動する
		this.m_TeamCtrl.RebuildCharacterOrder(this.m_RecvData.AnswererIndex, false);

		m_Background.Hide();
		m_FogList.Hide();
		this.GetCurrentActiveSelection = false;

		yield return base.StartCoroutine(this.m_QuestionTypeDisplay.Show(this.m_RecvData));
		if (m_Gameover)
		{
			yield break;
		}

		//処理終了
		FinishCurrentAction();

		//スキルの使用許可
		this.m_Define.ActiveSkillWhenSelectQuestion(this.m_RecvData.IsCurrentPlayersTurn);
		this.ButtonEnable(true);
	}

	//タイプ選択が選ばれた際に来る定期更新
	public IEnumerator RecvShowQuizAndTryAnswer(MagicalFireData data)
	{
		if (m_Gameover)
		{
			yield break;
		}

		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);
		this.m_QuestionTypeDisplay.TurnDisplayHide();
		this.m_RecvData = data;
		Debug.Log("【通信:受信シーン】問題を受信");

		this.m_Define.UpdateSkillCount(this.m_RecvData.CurrentPlayer.State.SkillCounts);
		this.m_Define.SleepAllSkill();

		//回答フェーズは文字リストと制限時間が更新されている
		yield return base.StartCoroutine(this.IAnswerPhase());
		if (m_Gameover)
		{
			yield break;
		}

		//処理終了
		FinishCurrentAction();

		//操作取得
		this.m_Define.NowCommunicationShow(false);
		this.m_LetterExchangeCount = 0;
		this.ButtonEnable(true);
		this.m_Define.ActiveSkillWhenAnswerQuestion(
			this.m_RecvData.IsCurrentPlayersTurn,
			this.m_RecvData.Quiz.QuizType.GenreId);
	}

	/// <summary>
	/// With a pending WORD_Change effect, the letters are swapped in place and the type selection,
	/// background and prompt steps are skipped; both paths refresh the backup and the exchange
	/// limit.
	/// </summary>
	private IEnumerator IAnswerPhase()
	{
		if (m_Gameover)
		{
			yield break;
		}
		this.CreateLetterListData(this.m_RecvData);

		if (LastSkillEffect == SkillEffectType.WORD_Change)
		{
			// スキル文字変更はそっこう
			this.m_LetterExchangeCountOrginal = this.m_RecvData.Quiz.QuizType.Difficulty >> 0x0010;
			this.SetExchangeCountLabel(this.m_LetterExchangeCountOrginal);
			this.m_LetterListCtrl.ChangeBySkill(this.m_LetterListData);
			this.m_LetterListDataBackup.Copy(this.m_LetterListData);

			this.LastSkillEffect = SkillEffectType.None;
			yield break;
		}
		else
		{
			this.LastSkillEffect = SkillEffectType.None;

			//通常は選択表示
			if (this.m_TeamCtrl.HasPlayerDisconnect)
			{
				//回答者が切断している場合は切り替えて表示
				this.m_TeamCtrl.RebuildCharacterOrder(this.m_RecvData.AnswererIndex, true);
			}

			//選択されたアイテムを生成する
			this.m_LetterListCtrl.CreateFromData(this.m_LetterListData);

			//文字リストのバックアップ
			this.m_LetterListDataBackup.Copy(this.m_LetterListData);

			//回答者がスキルを使用出来るようにする
			this.m_TeamCtrl.NextAnswerer(this.m_RecvData.AnswererIndex);
			this.m_TeamCtrl.ShowNameplate();
			yield return base.StartCoroutine(this.m_QuestionTypeDisplay.Select(this.m_RecvData.SelectedQuizTypeIndex));
			if (m_Gameover)
			{
				yield break;
			}

			//回答フェーズの表示を開始
			this.m_LetterExchangeCountOrginal = this.m_RecvData.Quiz.QuizType.Difficulty >> 0x0010;
			this.SetExchangeCountLabel(this.m_LetterExchangeCountOrginal);
			this.m_Background.AnswerMode();

			// Prompt text is the exchange instruction followed by the chain from AddRightString,
			// for example "ABC→?" when the chain holds only the current hand.
			string content = string.Format("{0}回チェンジでちがう言葉をつくろう！\n", this.m_LetterExchangeCountOrginal);
			content += AddRightString(this.m_LetterListCtrl.GetHandString());
			this.m_Define.TypeSelect(content, this.m_RecvData);

			this.m_LetterListCtrl.Show();
		}

	}

	//問題文を元に、交換できる文字のリストを作成
	private void CreateLetterListData(MagicalFireData gameData)
	{
		m_LetterListData.HandLetter.Clear();
		m_LetterListData.RiverLetter.Clear();

		string[] handData = gameData.Quiz.AnswerBox.Split(':');
		string text = handData[0];
		for (int i = 0, m = text.Length; i < m; ++i)
		{
			FireLetterData letterData = new FireLetterData(text[i].ToString(), FireLetterType.Hand, (FireLetterImageType)(int.Parse(handData[i + 1])));
			m_LetterListData.HandLetter.Add(letterData);
		}

		string[][] riverData = gameData.Quiz.MultipleOptions;
		for (int i = 0, m = riverData.Length; i < m; ++i)
		{
			string[] strs = riverData[i];
			for (int j = 0, n = strs.Length; j < n; ++j)
			{
				string[] temp = strs[j].Split(':');
				FireLetterData data = new FireLetterData(temp[0], FireLetterType.River, (FireLetterImageType)int.Parse(temp[1]));
				m_LetterListData.RiverLetter.Add(data);
			}
		}
	}

	/// <summary>
	/// Seeds the chain with the current hand when it is empty, then joins every entry with "→" and
	/// ends with "?"; for ["ABC", "XXX"] the result is "ABC→XXX→?".
	/// </summary>
	private string AddRightString(string value)
	{
		if (m_RightList.Count == 0)
		{
			m_RightList.Add(value);
		}
		string temp = string.Empty;
		for (int i = 0, m = m_RightList.Count; i < m; i++)
		{
			temp = string.Format("{0}{1}→", temp, m_RightList[i]);
		}
		return string.Format("{0}?", temp);
	}

	//プレイヤーの解答操作が来た
	public IEnumerator RecvUpdatePlayerSelectAnswer(MinigameSlimData data, int answerValue)
	{
		if (m_Gameover)
		{
			yield break;
		}
		Debug.Log("【通信:受信シーン】解答に対する操作情報を受信" + answerValue);
		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);
		this.m_Define.SleepAllSkill();
		if (data.LastAnswerResult == AnsweringResult.Delete)
		{
			Debug.Log("ピースを減らす");

			//文字を減らす
			if (answerValue >= 0)
			{
				int removeIndex = answerValue % 100;
				--removeIndex;

				//リバー文字
				if (removeIndex >= MAX_RIVER_LETTER)
				{
					// Maps a server river index back to a list position using the backup hand
					// count, since the letter data is restored from the backup just below.
					removeIndex += (m_LetterListDataBackup.HandLetter.Count - MAX_RIVER_LETTER);
				}
				this.m_LetterExchangeCount = 0;
				this.SetExchangeCountLabel(this.m_LetterExchangeCountOrginal);

				//交換中止して元に戻す
				this.m_LetterListData.Copy(this.m_LetterListDataBackup);
				yield return base.StartCoroutine(this.m_LetterListCtrl.RemoveFromServer(this.m_LetterListData, removeIndex));
			}
		}
		else if (answerValue == RESET_VALUE)
		{
			//リセットを押された
			Debug.Log("キャンセル");
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);

			this.m_LetterExchangeCount = 0;
			this.SetExchangeCountLabel(this.m_LetterExchangeCountOrginal);

			//交換中止して元に戻す
			this.m_LetterListData.Copy(this.m_LetterListDataBackup);
			// FinishCurrentAction is also called below after the wait, so it runs twice on this
			// path.
			this.m_LetterListCtrl.Reset(this.m_LetterListData, new Action(FinishCurrentAction));
			yield return new WaitForSeconds(0.5f);

		}
		else if (answerValue == ANSWER_RESPONSE_VALUE)
		{
			Debug.Log("決定");

			//回答を返す
			this.m_LetterExchangeCount = 0;
			this.GetCurrentActiveSelection = true;
		}
		else if (!data.IsCurrentPlayersTurn)
		{
			//他のプレイヤーの動き
			Debug.Log("他のプレイヤーのピース入れ替え");
			// Reverses the packing from OnLetterListExchanged. With 4 hand letters, 1204 gives 12
			// and 4, then 11 and 3 after the decrement; 11 ≥ 10 becomes 11 + 4 - 10 = 5, the
			// original river position.
			int indexA = answerValue / 100;
			int indexB = answerValue % 100;
			int handLetterCount = m_LetterListData.HandLetter.Count;

			//川の文字だった場合は、手札枚数を足してあげる
			--indexA;
			if (indexA >= MAX_RIVER_LETTER)
			{
				indexA += (handLetterCount - MAX_RIVER_LETTER);
			}
			--indexB;
			if (indexB >= MAX_RIVER_LETTER)
			{
				indexB += (handLetterCount - MAX_RIVER_LETTER);
			}

			// Only exchanges received for another player's turn are counted here.
			CountDown();
			yield return base.StartCoroutine(this.m_LetterListCtrl.IExchange(indexA, indexB));
		}

		if (m_Gameover)
		{
			yield break;
		}

		FinishCurrentAction();
		// Input comes back unless a help effect is pending or the answer was submitted.
		if (LastSkillEffect != SkillEffectType.WORD_Help && answerValue != ANSWER_RESPONSE_VALUE)
		{
			//操作取得
			ButtonEnable(true);
			this.GetCurrentActiveSelection = false;
			this.m_Define.ActiveSkillWhenAnswerQuestion(
				this.m_RecvData.IsCurrentPlayersTurn,
				this.m_RecvData.Quiz.QuizType.GenreId);
		}

	}

	//結果を受け取る
	public IEnumerator RecvPrintResult(MagicalFireData data)
	{
		Debug.Log("MagicalFireSceneController.RecvShowResult");
		if (m_Gameover)
		{
			yield break;
		}
		this.m_Define.NowCommunicationShow(false);
		this.ButtonEnable(false);
		this.m_RecvData = data;

		this.m_Define.UpdateSkillCount(this.m_RecvData.CurrentPlayer.State.SkillCounts);
		this.m_Define.SleepAllSkill();

		this.GetCurrentActiveSelection = false;

		//タイムアウトが先に来た時は、最終交換の結果を待って落ちるのを待つ
		if (this.m_LetterListCtrl.IsExchanging)
		{
			yield return new WaitForSeconds(0.3f);
			if (m_Gameover)
			{
				yield break;
			}
			while (this.m_LetterListCtrl.IsExchanging && !m_Gameover)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		yield return base.StartCoroutine(this.IShowResult());
		if (m_Gameover)
		{
			yield break;
		}
	}

	private IEnumerator IShowResult()
	{
		if (m_Gameover)
		{
			yield break;
		}
		//時間切れでの判定として、画面変更無しもある
		if (this.m_RecvData.LastAnswerResult == AnsweringResult.Right)
		{
			m_AnswerResult.Show(true, m_RecvData.LastDropItems, m_RecvData.TeamCombo);

			var comment = m_RecvData.LastAnswerComment;

			m_AnswerDisplay.Show(comment, null);

			// Only the text before the first space is kept for the chain; a comment without spaces
			// is kept whole.
			var index = comment.IndexOf(" ");

			if (index != -1)
			{
				m_RightList.Add(comment.Substring(0, index));
			}
			else
			{
				m_RightList.Add(comment);
			}

			m_LetterListCtrl.HandLetterIsRight(m_TeamCtrl.CurrentPlayerDishTransform);

			m_TeamCtrl.SetAnswerResult(true);

			//背景を更新する
			m_FogList.AddDeep(0.3f);

			m_Stage.AddPotShakeLevel(1);

			++m_RightCount;
			SoundManager.Instance.PlaySE("Sound/SE/se_answer_right1_02", 1f, false);
		}
		else if (this.m_RecvData.LastAnswerResult == AnsweringResult.Wrong)
		{
			//不正解
			m_AnswerResult.Show(false);
			m_TeamCtrl.SetAnswerResult(false);

			this.m_RightList.Add("XXX");

			m_Stage.AddPotShakeLevel(-1);
			SoundManager.Instance.PlaySE("Sound/SE/se_answer_miss", 1f, false);
		}

		// While CurrentAnswerer is below 3, each result only finishes the action; otherwise the
		// round-end sequence below runs and the chain is cleared.
		if (m_TeamCtrl.CurrentAnswerer < 3)
		{
			FinishCurrentAction();
			this.m_Define.NowCommunicationShow(true);
			yield break;
		}

		m_Stage.DoZoom();
		m_Background.Hide();
		m_TeamCtrl.HideNameplate();

		yield return new WaitForSeconds(1.0f);
		if (m_Gameover)
		{
			yield break;
		}
		m_Define.ShowQuestionType(m_RecvData);

		m_RightList.Clear();
		m_TeamCtrl.StartClimbPotAnim();
		// The perfect effect plays only when exactly four answers were right in the round; any
		// other positive count gets the plain splash, and zero marks every character as missed.
		if (m_RightCount == 4)
		{
			yield return new WaitForSeconds(1.5f);
			if (m_Gameover)
			{
				yield break;
			}
			m_PerfectEffect.gameObject.SetActive(true);
			m_Stage.DoPotSplashEffect(true);
			m_PerfectEffect.Show(m_RecvData.TeamCombo);
		}
		else if (m_RightCount > 0)
		{
			yield return new WaitForSeconds(1.5f);
			if (m_Gameover)
			{
				yield break;
			}
			m_Stage.DoPotSplashEffect(false);
		}
		else
		{
			m_TeamCtrl.SetAllMiss();
		}

		// Cleared so the next round starts from zero.
		m_RightCount = 0;
	}

	private void FinishCurrentAction()
	{
		m_EventHandle.FinishCurrentAction();
	}

	//文字交換終了時にカウントダウン
	public void CountDown()
	{
		Debug.Log("MagicalFireSceneController.CountDown");

		if (this.m_LetterExchangeCountOrginal != 0)
		{
			if (++this.m_LetterExchangeCount >= m_LetterExchangeCountOrginal)
			{
				this.ButtonEnable(false);
			}
		}

		this.SetExchangeCountLabel(this.m_LetterExchangeCountOrginal - this.m_LetterExchangeCount);
	}

	private void SetExchangeCountLabel(int count)
	{
		// Uses NGUI colour tags: white while exchanges remain, a different colour at zero or
		// below, with [-] closing the colour.
		this.m_ExchangeCount.text = string.Format("[{0}]{1}[-]", (count > 0) ? "ffffff" : "ff502e", count);
	}

	//ボタンの有効無効
	public void ButtonEnable(bool l_flg)
	{
		int answerer = 0;
		bool isCurrent = false;
		string name = string.Empty;
		if (m_RecvData != null)
		{
			answerer = m_RecvData.AnswererIndex;
			int currentIndex = m_RecvData.CurrentPlayerIndex;

			isCurrent = m_RecvData.IsCurrentPlayersTurn;
			if (!isCurrent)
			{
				if (answerer != 99)
				{
					name = m_RecvData.Answerer.Avatar.Name;
				}
			}
		}
		else
		{
			l_flg = false;
		}

		if (l_flg)
		{
			if (answerer != 99)
			{
				l_flg = isCurrent;
			}

		}

		this.m_QuestionTypeDisplay.ItemCollSet(l_flg);
		if (answerer != 99)
		{
			this.m_Background.SetMask(!l_flg, name);
		}

		//交換できる数だけしか操作はさせない
		if (m_LetterExchangeCount == m_LetterExchangeCountOrginal)
		{
			this.m_LetterListCtrl.CollSet(false);
		}
		else
		{
			this.m_LetterListCtrl.CollSet(l_flg);
		}

		this.m_ResetButton.SetEnabled(l_flg);
		this.m_OKButton.SetEnabled(l_flg);

	}



}
