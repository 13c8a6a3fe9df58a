/*
 * Runs the lobby minigame for the top scene. InitMinigame starts a coroutine through ScriptRunner
 * that creates a LOBBY game, binds this handle's named handlers to it, connects to the server and
 * joins; after that operation finishes, the continuation reads the current LobbyRunner again.
 * View-side sends such as Ready, SendMessage, SendStateReady, SendAppearLoby and SendMoveLoby
 * forward to m_Minigame, so InitMinigame must run first. Server-side callbacks pass lobby events
 * (players shown, appear, move, chat, disconnect) to TopSceneController and skill effects to
 * TruckQuizController. Most quiz-phase hooks are empty or only log.
 */
using Beltelio;
using System;
using System.Collections;
using UnityEngine;
using Solnelix.Models;
using Solnelix.MiniGames;
using ZendeTra;

public class LobbyBaseHandle : IBaseQuizHandle
{
	/// <summary>
	/// Runner that every send is forwarded to. It is null until InitMinigame sets it, and it is
	/// read again once the start operation completes.
	/// </summary>
	private LobbyRunner m_Minigame ;
	/// <summary>
	/// Set to false in InitMinigame and to true only after connect and Join have both happened in
	/// StartImpl. IsJoin reports from the runner rather than from this flag.
	/// </summary>
	private bool _isJoin;
	
	public LobbyBaseHandle()
	{ }

	/// <summary>
	/// The runner is read twice: once right away, and again in ContinueWith after the create,
	/// connect and join coroutine has finished, so the second read sees whatever is current after
	/// the game was created.
	/// </summary>
	public override void InitMinigame()
	{
		_isJoin = false;

		// ゲーム状態の再現
		m_Minigame = MiniGame.CurrentAs<LobbyRunner>();

		// メッセージハンドラの登録
		// 登録と Join を行うがオンラインのものとは限らない
		StartAsync(this,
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
				   SHOW_MOVE,
				   SHOW_APPEAR)
			.ContinueWith((_) =>
				{
					// 全て登録した後にゲーム状態の IsOnline を取得
					m_Minigame = MiniGame.CurrentAs<LobbyRunner>();
					return;
				});
	}
	
	/// <summary>
	/// Returns false when no runner was obtained; otherwise returns the runner's IsOnline.
	/// </summary>
	public bool IsJoin(){
		return (m_Minigame != null && m_Minigame.IsOnline);
	}

	public override void Retire()
	{ }

	/// <summary>
	/// Wraps the StartImpl enumerator in ScriptRunner.Run so that InitMinigame gets an Operation it
	/// can chain ContinueWith on.
	/// </summary>
	private Operation StartAsync(object gameView, params string[] gameViewBehaviors)
	{
		return ScriptRunner.Run(StartImpl(gameView, gameViewBehaviors));
	}

	private IEnumerator StartImpl(object view, string[] behaviors)
	{
		var gameType = MiniGameType.LOBBY;

		// ゲームのインスタンス生成
		var game = MiniGameFactory.Create(gameType);
		// Binding happens before the connection, so the handler names passed from InitMinigame are
		// attached before any server traffic starts.
		MiniGameBinder.BindBehavior(game, view, behaviors);
		
		// 接続
		var connect = game.ConnectToServer(1);
		// Waits on the connect operation as a coroutine. On failure, its exception is wrapped and
		// thrown, which ends the coroutine before Join and leaves _isJoin false.
		yield return connect.AsCoroutine();
		if (!connect.Success)
		{
			throw new Beltelio.AggregateException(connect.Exception);
		}
		
		// ゲームへ参加
		var turnBasedGame = game as ITurnBasedMiniGame;
		turnBasedGame.Join();
		_isJoin = true;
	}

	///-----------------------------------------------------------------
	// from view

	//オフラインの場合は0人で対戦をしている空間にいる
	public override void Ready()
	{
		//トラックのサーバーから準備完了の合図を送る
		m_Minigame.Ready();
	}

	// 画面から呼ばれる
	protected override void LostConnection()
	{ }

	public override void UseSkill(int skillIndex)
	{
	}

	public override void ChooseQuiz(int index)
	{
	}
	
	public  override void SendMessage(MessageToken message)
	{
		// The runner takes an array, so the single token is wrapped in a one-element array.
		m_Minigame.SendMessage (new MessageToken[] { message });
	}

	#region Lobbyで行う送受信

	/// <summary>
	/// Checks MiniGame.Current rather than m_Minigame. With no current game it reports true;
	/// otherwise it reports that game's IsConnected.
	/// </summary>
	public bool IsConnect ()
	{
		if (MiniGame.Current == null) {
			return true;
		}

		return MiniGame.Current.IsConnected;
	}

	public override void SendStateReady ()
	{
		
		m_Minigame.StateReady ();
		//準備完了信号を送信
	}

	public override void SendDebugCommand ()
	{
	}

	//プレイヤー出現信号とプレイヤーの大まかなテクスチャ情報を送信
	public override void SendAppearLoby (MyPageProfile prof)
	{

		m_Minigame.SendAppearLoby (prof);
	}

	//プレイヤー位置情報を送信
	public override void SendMoveLoby (Vec3Mini v)
	{
		m_Minigame.SendMoveLoby (v);
	}

	#endregion


	#region from server
	///-----------------------------------------------------------------
	// from server

	public void MakeAnswer(int answerIndex)
	{ }

	protected override void ShowPlayerDisconnected(GameData data, int index)
	{
		// Logs the index of the disconnected player, then passes it to the top scene.
		Debug.Log(index);

		//プレイヤーの通信切断を通知
		TopSceneController.Instance.RecvPlayerDisconnect(index);
	}
	
	protected void UpdatePlayerSelectAnswer(TruckRunnerData data, int index)
	{
		Debug.Log(string.Format ("[HANDLE:b]Update player answer:{0}", index));

	}
	
	protected void UpdateGameState(TruckRunnerData data)
	{
	}
	
	protected void ShowPlayers(LobbyRunnerData data)
	{
		Debug.Log ("[HANDLE:b]Show Players");
		TopSceneController.Instance.RecvShowPlayers (data);
	}
	
	protected void TrySelectQuiz(TruckRunnerData data)
	{
		Debug.Log ("[HANDLE:b]Show quiz type");

	}
	
	protected void ShowQuizAndTryAnswer(TruckRunnerData data)
	{
		Debug.Log ("[HANDLE:b]Answer phase");
		
	}
	
	protected void PrintResult(TruckRunnerData data)
	{
		Debug.Log ("[HANDLE:b]Print result");
	}
	
	/// <summary>
	/// A negative skillIndex means there is nothing to show. For example, -1 returns before
	/// logging; 0 or above is forwarded with the player index to TruckQuizController.
	/// </summary>
	protected void ShowSkillEffect(TruckRunnerData data, int playerIndex, int skillIndex)
	{
		//送られたとき スキル選択ウインドウ以外は空配列が送られる
		//３ターンしか送られないので毎回表示するに　もし-1なら表示しない
		if (skillIndex < 0) {
			return;
		}


		Debug.Log ("[HANDLE:b]Show Skill Effect");
		
		//画面に通知してスキルを見る
		TruckQuizController.Instance.RecvUseSkill (data, playerIndex, skillIndex);
	}
	
	protected override void ShowChatMessage(int playerIndex, MessageToken[] message)
	{
		//プレイヤーのメッセージを受け取る
		Debug.Log ("ShowChatMessage");
		
		TopSceneController.Instance.RecvShowChatMessage (playerIndex, message);
		
	}


	//プレイヤー出現
	protected override void ShowAppearLoby (int playerIndex, MyPageProfile prof)
	{
		Debug.Log("ShowAppearLoby ここでロービー出現データを受け取る");

		TopSceneController.Instance.RecvAppearLoby (playerIndex, prof);
	}

	//プレイヤー移動
	protected override void ShowMoveLoby (int playerIndex, Vec3Mini v)
	{
		Debug.Log ("ShowMoveLoby ここでロービー移動データを受け取る");

		TopSceneController.Instance.RecvMoveLoby (playerIndex, v);
	}
	
	protected void ShowGameOver ()
	{
		Debug.Log ("ShowGameOver");
	}
	
	protected override void ShowPhaseTimeUp()
	{ }
	#endregion
}
