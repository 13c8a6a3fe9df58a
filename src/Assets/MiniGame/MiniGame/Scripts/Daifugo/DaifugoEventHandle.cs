/*
 * Receives server callbacks for the card minigame and turns most of them into actions that play
 * one at a time in arrival order. A handler stores the incoming data in m_RecvData and enqueues an
 * action. Enqueue dispatches only when nothing is running, DispatchAction starts the matching
 * scene controller routine, and FinishCurrentAction, called once that routine ends, reports ready,
 * arms the timeout and dispatches the next action. m_RecvData is a single shared field, so a
 * queued action reads the newest data received, not the data that came with it. Once m_Retire is
 * set, every handler and queue step returns early.
 */
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix.MiniGames;
using Beltelio;

public class DaifugoEventHandle : IBaseQuizHandle
{
	public Solnelix.MiniGames.DaifugoGame m_Minigame
	{
		get;
		private set;
	}

	protected int m_TimeOut = -1;

	private Queue<DaifugoAction> m_ActionQueue;
	private List<DaifugoAction> m_SkillQueue;
	private DaifugoAction m_RunningAction;
	private Solnelix.MiniGames.DaifugoData m_RecvData;

	public override void InitMinigame()
	{
		// Fetched here and fetched again after the team start, because the game may only exist
		// once the connection completes.
		m_Minigame = Solnelix.MiniGames.MiniGame.CurrentAs<DaifugoGame>();

		//アクションキュー作成
		m_ActionQueue = new Queue<DaifugoAction>();
		m_SkillQueue = new List<DaifugoAction>();

		// Stays -1 until the first ShowTurn action is dispatched, so cards sent before then carry
		// -1.
		m_TurnCount = -1;

		Team team = MissionModel.Instance.CurrentTeam;
		// Registers the callback names this handler answers to. If no game can be found once the
		// start completes, the connection is treated as lost.
		team.StartAsync(
					this,
					new string[]
					{
						SHOW_PLAYER,
						TRY_SELECT_QUIZ,
						SHOW_QUIZ_AND_TRY_ANSWER,
						UPDATE_PLAYER_SELECT,
						PRINT_RESULT,
						UPDATE_GAME_STATE,
						SHOW_SKILL_EFFECT,
						SHOW_PHASE_TIMEUP,
						SHOW_GAME_OVER,
						SHOW_PLAYER_DISCONNECT,
						SHOW_CHAT_MESSAGE,
						SHOW_CHOOSE_CARD,
						SHOW_TURN_USER,
					}
				)
				.ContinueWith(_ =>
				{
					//ローカルでの接続
					m_Minigame = Solnelix.MiniGames.MiniGame.CurrentAs<DaifugoGame>();
				})
				.OnCompleted(_ =>
				{
					//接続完了の処理
					if (m_Minigame == null)
					{
						UnityEngine.Debug.Log("ミニゲームルーム接続失敗");
						LostConnection();
					}
					else
					{
						UnityEngine.Debug.Log("ミニゲームルーム接続完了");
					}
				});
	}

	public override void Retire()
	{
		// Guards against running the shutdown sequence twice.
		if (m_Retire)
		{
			//すでに終了処理入っている場合
			return;
		}

		End();

		if (Solnelix.Models.MissionModel.Instance != null)
		{
			Solnelix.Models.MissionModel.Instance.Retire();
		}

		// Falls back to disposing whatever game is current when this handler never obtained one.
		if (m_Minigame != null)
		{
			m_Minigame.RetireFromMission();
			m_Minigame.Dispose();
		}
		else if (MiniGame.Current != null)
		{
			MiniGame.Current.Dispose();
		}

		if (ZendeTra.DaifugoSceneController.Instance != null)
		{
			ZendeTra.DaifugoSceneController.Instance.ControlEnd();
			ZendeTra.DaifugoSceneController.Instance.GCEnd();
		}

		//画面遷移
		NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), null, true);
	}

	/// <summary>
	/// m_TimeOut counts Update calls, not seconds. Any negative value disables it. A value of 3 is
	/// counted down to 0 over three frames, then LostConnection fires once and the value drops to
	/// -1, so it does not fire again.
	/// </summary>
	private void Update()
	{
		//タイムアウト設定されていれば毎フレームカウントダウンする
		if (m_TimeOut < 0)
		{
			return;
		}

		if (m_TimeOut == 0)
		{
			//タイムアウトになったので接続が切れたと判断
			LostConnection();
			--m_TimeOut;
			return;
		}

		--m_TimeOut;
	}

	public void Dispose()
	{
		m_Minigame.Dispose();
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

	public override void SendMessage(MessageToken message)
	{
		m_Minigame.SendMessage(message);
	}

	public override void UseSkill(int skillIndex)
	{
		m_Minigame.UseSkill(skillIndex);
	}

	public override void ChooseQuiz(int index)
	{
	}

	public override void SendChooseCard(int work1, int work2, int work3, int work4)
	{
		//送信処理
		UnityEngine.Debug.Log("【通信:送信ハンドル】カード" + work1 + "," + work2 + "," + work3 + "," + work4 + "を送信");
		// The current turn count is merged with the first card value, and the other three values
		// are sent unchanged.
		m_Minigame.SendChooseCard(MiniGameMultiDefine.TurnRecvDataSet(m_TurnCount, work1), work2, work3, work4);
	}

	protected void ShowPlayers(Solnelix.MiniGames.DaifugoData data)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】ゲームスタート");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		// Handled at once rather than queued, so it does not wait for a running action.
		m_RecvData = data;
		ZendeTra.DaifugoSceneController.Instance.RecvShowPlayers(data, m_Minigame);

		//生存確認を開始
		StartCheckConnection();
	}

	protected void UpdateGameState(Solnelix.MiniGames.DaifugoData data)
	{
		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}
		// Also bypasses the queue and leaves m_RecvData untouched.
		ZendeTra.DaifugoSceneController.Instance.RecvUpdateGameState(data);
	}


	protected void ShowGameOver(Solnelix.MiniGames.DaifugoData data)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】ゲーム終了");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}
		
		m_RecvData = data;

		Enqueue(
			DAIFUGOGAME_ACTION_TYPE.GameOver
		);
	}

	protected override void ShowPlayerDisconnected(Solnelix.MiniGames.GameData data, int a_GlobalId)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】" + a_GlobalId.ToString() + "Pとの通信が切れた");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}
		ZendeTra.DaifugoSceneController.Instance.m_Define.PlayerDisconnect((Solnelix.MiniGames.DaifugoData)data, a_GlobalId);
	}

	protected override void LostConnection()
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】サーバーとの通信が切れた");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		ZendeTra.DaifugoSceneController.Instance.m_Define.ShowLostConnectionMessage(this.Retire);
	}

	protected void ShowSkillEffect(Solnelix.MiniGames.DaifugoData data, int playerIndex, int skillIndex)
	{
		// This check runs before the retire guard, so a "no skill" message is dropped even during
		// play.
		if (skillIndex < 0)
		{
			//何もスキル発動しなかった場合が送られてくるが何もせず返す
			return;
		}
		UnityEngine.Debug.Log("【通信:受信ハンドル】スキル結果");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		m_RecvData = data;

		Enqueue(
			DAIFUGOGAME_ACTION_TYPE.UseSkill,
			playerIndex,
			skillIndex
		);
	}

	protected override void ShowPhaseTimeUp()
	{
	}

	protected void TrySelectQuiz(Solnelix.MiniGames.DaifugoData data)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】カード配布");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		m_RecvData = data;

		Enqueue(
			DAIFUGOGAME_ACTION_TYPE.CardMake
		);
	}

	protected void ShowQuizAndTryAnswer(Solnelix.MiniGames.DaifugoData data)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】誰のターン");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		m_RecvData = data;

		Enqueue(
			DAIFUGOGAME_ACTION_TYPE.ShowTurn
		);
	}

	protected virtual void ShowChooseCard(Solnelix.MiniGames.DaifugoData data, int playerIndex, int work1, int work2, int work3, int work4, int flg)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】選択結果");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		UnityEngine.Debug.Log(data.TimeLimit);
		m_RecvData = data;
		// Only the four card values are queued, and DispatchAction passes them as one array.
		Enqueue(
			 DAIFUGOGAME_ACTION_TYPE.ShowChoose,
			 work1,
			 work2,
			 work3,
			 work4
		);
	}

	protected void PrintResult(Solnelix.MiniGames.DaifugoData data)
	{
		UnityEngine.Debug.Log("【通信:受信ハンドル】大富豪が攻撃");

		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		m_RecvData = data;

		Enqueue(
			DAIFUGOGAME_ACTION_TYPE.Attack
		);
	}


	public void FinishCurrentAction(int a_TimeOutSecond)
	{
		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		// Nothing is running, for example after a duplicate finish call, so there is nothing to
		// acknowledge.
		if (m_RunningAction == null)
		{
			return;
		}
		UnityEngine.Debug.Log("【通信:送信ハンドル】" + m_RunningAction.Type + "終了");

		//GameOverの後にReadyが送られると、ミニゲーム側でのDisposeで止まることがあるので送らない
		if (m_RunningAction.Type == DAIFUGOGAME_ACTION_TYPE.GameOver)
		{
			// m_RunningAction is not cleared here, so the queue stays blocked and no later action
			// is dispatched.
			return;
		}

		// When a ShowTurn finishes and the scene says it is this player's turn, no ready state is
		// sent and the timeout stays off, because DispatchAction already set it to -1.
		if (!(m_RunningAction.Type == DAIFUGOGAME_ACTION_TYPE.ShowTurn && ZendeTra.DaifugoSceneController.Instance.m_RecvData.IsCurrentPlayersTurn))
		{
			UnityEngine.Debug.Log("【通信:送信ハンドル】SendStateReady");
			SendStateReady();
			// For example, 5 seconds becomes 600 Update calls.
			m_TimeOut = a_TimeOutSecond * 120;
		}
		m_RunningAction = null;

		//次の実行可能なアクションがあるなら実行
		if (m_ActionQueue.Count > 0)
		{
			DispatchAction();
		}
	}

	//新しいアクションを追加する
	private void Enqueue(DAIFUGOGAME_ACTION_TYPE type, params int[] data)
	{
		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		DaifugoAction action = new DaifugoAction(
				type,
				data
			);

		m_ActionQueue.Enqueue(action);

		// Only the running check matters here; while an action runs, the new one waits for
		// FinishCurrentAction.
		if (m_ActionQueue.Count > 0 && m_RunningAction == null)
		{
			//実行可能なアクションがあるなら実行
			DispatchAction();
		}
	}

	//アクション消化処理
	private void DispatchAction()
	{
		if (m_Retire)
		{
			//終了しているので、リターン
			return;
		}

		DaifugoAction action = m_ActionQueue.Dequeue();
		m_RunningAction = action;
		//実行
		UnityEngine.Debug.Log(action.Type + "の処理開始");
		// The timeout is disabled while an animation plays, so slow animations are not mistaken
		// for a lost connection.
		m_TimeOut = -1;
		switch (action.Type)
		{
			case DAIFUGOGAME_ACTION_TYPE.GameOver:
				// Unlike the other cases, this one is called directly rather than started as a
				// coroutine.
				ZendeTra.DaifugoSceneController.Instance.RecvShowGameOver(m_RecvData);
				break;

			case DAIFUGOGAME_ACTION_TYPE.UseSkill:
				// Parameters hold the player index first and the skill index second, matching
				// ShowSkillEffect.
				StartCoroutine(ZendeTra.DaifugoSceneController.Instance.RecvUseSkill(m_RecvData, action.Parameters[0], action.Parameters[1]));
				break;

			case DAIFUGOGAME_ACTION_TYPE.CardMake:
				StartCoroutine(ZendeTra.DaifugoSceneController.Instance.RecvTrySelectQuiz(m_RecvData));
				break;

			case DAIFUGOGAME_ACTION_TYPE.ShowTurn:
				// The turn count is taken when the action plays, not when it arrives, from
				// whatever m_RecvData holds at that moment.
				m_TurnCount = m_RecvData.TurnCount;
				UnityEngine.Debug.Log(m_TurnCount + "ターン目");
				StartCoroutine(ZendeTra.DaifugoSceneController.Instance.RecvShowQuizAndTryAnswer(m_RecvData));
				break;

			case DAIFUGOGAME_ACTION_TYPE.ShowChoose:
				StartCoroutine(ZendeTra.DaifugoSceneController.Instance.RecvShowChooseCard(m_RecvData, action.Parameters));
				break;

			case DAIFUGOGAME_ACTION_TYPE.Attack:
				StartCoroutine(ZendeTra.DaifugoSceneController.Instance.RecvPrintResult(m_RecvData));
				break;
		}
	}
}
