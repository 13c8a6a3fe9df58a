/*
 * Relays a multiplayer quiz minigame's network messages to a scene controller and sends the
 * player's commands back through the minigame. Each received handler stores the latest
 * MagicalFireData in m_RecvData and enqueues an action. DispatchAction starts the matching scene
 * coroutine and marks it as running, and FinishCurrentAction must be called when that coroutine
 * ends so the next queued action can start. Answer updates and word skills are paired through a
 * side list so they reach the queue together. Turn-dependent commands carry the turn count taken
 * from the last dispatched phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio;
using Solnelix.MiniGames;
using Solnelix.Models;
using Solnelix.Net.Services;
using ZendeTra;
using UnityEngine;

public enum MagicalQuizActionType
{
	GameOver,
	UseSkill,
	SelectType,
	AnswerPhase,
	SelectAnswer,
	ShowResult,
}

/// <summary>
/// One queued event: its kind, its integer parameters and, for SelectAnswer only, a snapshot of the
/// answer state.
/// </summary>
public class MagicalQuizAction
{
	public MagicalQuizAction(MagicalQuizActionType type, params int[] data)
	{
		Type = type;
		Parameters = data;
	}
	
	public MagicalQuizActionType Type{get; private set;}
	public int[] Parameters{get; private set;}
	
	public MinigameSlimData SlimData{get; private set;}
	/// <summary>
	/// SelectAnswer needs its own copy of these fields because later messages overwrite m_RecvData
	/// before this action is dispatched.
	/// </summary>
	public void CreateSlimData(MagicalFireData data)
	{
		SlimData = new MinigameSlimData();
		SlimData.IsCurrentPlayersTurn = data.IsCurrentPlayersTurn;
		SlimData.LastAnswerResult = data.LastAnswerResult;
		SlimData.AnswererIndex = data.AnswererIndex;
	}
}

public class MagicalBaseQuizHandle : IBaseQuizHandle
{
	/// <summary>
	/// Actions waiting to run, in order; only one runs at a time.
	/// </summary>
	private Queue<MagicalQuizAction> m_ActionQueue;
	/// <summary>
	/// Holds a word skill or answer updates that are waiting for their counterpart to arrive.
	/// </summary>
	private List<MagicalQuizAction> m_SkillQueue;
	private MagicalQuizAction m_RunningAction;
	/// <summary>
	/// The latest received data. Every dispatched action except SelectAnswer reads it, so an action
	/// sees the newest state rather than the state from its own message.
	/// </summary>
	private MagicalFireData m_RecvData;

	public MagicalFire m_Minigame {get; private set;}
	
	#region Handle

	/// <summary>
	/// The turn count starts at -1 until the first SelectType or AnswerPhase is dispatched. Once
	/// the team has started, the current minigame is read again, and if there is still none the
	/// connection is treated as lost.
	/// </summary>
	public override void InitMinigame()
	{
		m_Minigame = MiniGame.CurrentAs<MagicalFire>();
		
		m_ActionQueue = new Queue<MagicalQuizAction>();
		m_SkillQueue = new List<MagicalQuizAction>();
		m_TurnCount = -1;
		
		Team team = MissionModel.Instance.CurrentTeam;
		team.StartAsync(this, new string[]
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
		})
			.ContinueWith(_ =>
			              {
			m_Minigame = MiniGame.CurrentAs<MagicalFire>();
		})
			.OnCompleted(_ =>
			             {
			if(m_Minigame == null)
			{
				Debug.Log("ミニゲームルーム接続失敗");
				LostConnection();
			}
			else
			{
				Debug.Log("ミニゲームルーム接続完了");
			}
		})
			;
	}
	
	/// <summary>
	/// Returns at once when m_Retire is set. If this handler never obtained a minigame, whatever
	/// minigame is current is disposed instead.
	/// </summary>
	public override void Retire()
	{
		if (m_Retire) return;
		
		End();
		
		if (MissionModel.Instance != null)
			MissionModel.Instance.Retire();
		
		if (m_Minigame != null)
		{
			m_Minigame.RetireFromMission();
			m_Minigame.Dispose();
		}
		else if (MiniGame.Current != null)
		{
			MiniGame.Current.Dispose();
		}
		
		if (MagicalFireSceneController.Instance != null)
		{
			MagicalFireSceneController.Instance.ControlEnd();
			MagicalFireSceneController.Instance.GCEnd();
		}
		
		NavigationHelper.Instance.Navigate(typeof(MissionSceneController), null, true);
	}
	#endregion
		
	#region SendCommand

	public override void SendDebugCommand()
	{
		m_Minigame.DebugCommand();
	}

	public override void Ready()
	{
		m_Minigame.Ready();
	}

	public override void SendStateReady ()
	{
		m_Minigame.StateReady();
	}

	public override void SendMessage (MessageToken message)
	{
		m_Minigame.SendMessage(message);
	}

	public override void UseSkill(int skillIndex)
	{
		m_Minigame.UseSkill (skillIndex);
	}
	
	/// <summary>
	/// The choice is combined with the turn count, so it is tied to the turn shown on screen.
	/// </summary>
	public override void ChooseQuiz (int index)
	{
		m_Minigame.ChooseQuiz (MiniGameMultiDefine.TurnRecvDataSet (m_TurnCount, index));
	}
	
	public void SendHandAndRiver(int idx_a, int idx_b)
	{
		m_Minigame.SendHandAndRiver (m_TurnCount, idx_a, idx_b);
	}
	
	public void SendAnswerTrigger()
	{
		m_Minigame.SendAnswerTrigger (m_TurnCount);
	}
	
	public void SendLetterReset()
	{
		m_Minigame.SendLetterReset (m_TurnCount);
	}
	#endregion

	#region Recv Handler

	protected void ShowPlayers(MagicalFireData data)
	{
		Debug.Log("【通信:受信ハンドル】ゲームスタート");
		if(m_Retire) return;
		m_RecvData = data;
		MagicalFireSceneController.Instance.RecvShowPlayers (data, m_Minigame);
		StartCheckConnection ();
	}
	
	protected void UpdateGameState(MagicalFireData data)
	{
		if(m_Retire) return;
		MagicalFireSceneController.Instance.RecvUpdateGameState (data);
	}
	
	protected void ShowGameOver(MagicalFireData data)
	{
		Debug.Log("【通信:受信ハンドル】ゲーム終了");
		if(m_Retire) return;
		m_RecvData = data;
		EnqueueGameOver();
	}
	
	protected override void ShowPlayerDisconnected(GameData data, int a_GlobalId)
	{
		Debug.Log("【通信:受信ハンドル】" + a_GlobalId + "Pとの通信が切れた");
		if(m_Retire) return;
		MagicalFireSceneController.Instance.RecvPlayerDisconnect((MagicalFireData)data, a_GlobalId);
	}
	
	protected override void LostConnection()
	{
		Debug.Log("【通信:受信ハンドル】サーバーとの通信が切れた");
		if(m_Retire) return;
		MagicalFireSceneController.Instance.m_Define.ShowLostConnectionMessage(Retire);
	}
	
	protected override void ShowPhaseTimeUp()
	{
		Debug.Log("【通信:受信ハンドル】選択時間が切れたか、手番のプレイヤーとの通信が切れた事を受信");
		if(m_Retire) return;
		MagicalFireSceneController.Instance.RecvTimeUp();
	}
	
	protected void ShowSkillEffect(MagicalFireData data, int playerIndex, int skillIndex)
	{
		// A negative skill index returns before the log and the retire check, so nothing is
		// queued.
		if (skillIndex < 0) return;

		Debug.Log("【通信:受信ハンドル】スキル結果");
		if(m_Retire) return;
		m_RecvData = data;
		Enqueue(MagicalQuizActionType.UseSkill, playerIndex, skillIndex);
	}
	
	protected void TrySelectQuiz(MagicalFireData data)
	{
		Debug.Log("【通信:受信ハンドル】問題の種類選択肢を受信");
		if(m_Retire) return;
		m_RecvData = data;
		Enqueue(MagicalQuizActionType.SelectType);
	}
	
	protected void ShowQuizAndTryAnswer(MagicalFireData data)
	{
		Debug.Log("【通信:受信ハンドル】問題を受信");
		if(m_Retire) return;
		m_RecvData = data;
		Enqueue(MagicalQuizActionType.AnswerPhase);
	}
	
	protected void UpdatePlayerSelectAnswer(MagicalFireData data, int answerIndex)
	{
		Debug.Log("【通信:受信ハンドル】解答に対する操作情報を受信"+answerIndex);
		if(m_Retire) return;
		m_RecvData = data;
		Enqueue(MagicalQuizActionType.SelectAnswer, answerIndex);
	}
	
	protected void PrintResult(MagicalFireData data)
	{
		Debug.Log("【通信:受信ハンドル】問題の正解・不正解を受信");
		if(m_Retire) return;
		m_RecvData = data;
		Enqueue(MagicalQuizActionType.ShowResult);
	}
	
	#endregion
	
	#region Queue
	/// <summary>
	/// With nothing waiting, game over starts immediately, even if an action is still running.
	/// Otherwise all pending actions are dropped, and game over runs after the current action
	/// finishes.
	/// </summary>
	private void EnqueueGameOver()
	{
		if(m_Retire) return;
		if (m_ActionQueue.Count == 0)
		{
			StartCoroutine( MagicalFireSceneController.Instance.RecvShowGameOver(m_RecvData));
			return;
		}
		
		m_ActionQueue.Clear();
		m_ActionQueue.Enqueue( new MagicalQuizAction( MagicalQuizActionType.GameOver ));
	}
	
	/// <summary>
	/// The scene calls this when an action's coroutine ends. If the queue is empty, m_RunningAction
	/// stays null, so the next Enqueue dispatches directly.
	/// </summary>
	public void FinishCurrentAction()
	{
		Debug.Log("【通信:送信ハンドル】" + m_RunningAction.Type + "終了");
		if(m_Retire) return;
		m_RunningAction = null;

		if (m_ActionQueue.Count > 0)
		{
			DispatchAction();
		}
	}
	
	private void Enqueue(MagicalQuizActionType type, params int[] data)
	{
		if(m_Retire) return;
		
		MagicalQuizAction action = new MagicalQuizAction(type, data);
		
		if (type == MagicalQuizActionType.SelectAnswer)
		{
			action.CreateSlimData(m_RecvData);
			// Answers whose AnswererIndex is not 99 and whose result is not Delete queue directly.
			// Other answers wait in m_SkillQueue for a word skill. If a word skill is already held
			// there, the skill is queued first and then the answer.
			if (m_RecvData.AnswererIndex != 99 &&
			    m_RecvData.LastAnswerResult != AnsweringResult.Delete)
			{
				m_ActionQueue.Enqueue(action);
			}
			else if (m_SkillQueue.Count > 0)
			{
				if (m_SkillQueue[0].Type == MagicalQuizActionType.UseSkill)
				{
					for (int i = 0; i < m_SkillQueue.Count; ++i)
						m_ActionQueue.Enqueue(m_SkillQueue[i]);
					
					m_SkillQueue.Clear();
					m_ActionQueue.Enqueue(action);
				}
				else
				{
					// The held entry is another answer, so this answer joins it and both wait for
					// the skill.
					m_SkillQueue.Add(action);
				}
			}
			else
			{
				m_SkillQueue.Add(action);
			}
		}
		else if (type == MagicalQuizActionType.UseSkill)
		{
			// data[0] selects the player, and data[1] selects a skill on that player's avatar.
			PlayerSkillData skillData = m_RecvData.Players[data[0]].Avatar.Skills[data[1]];
			if (skillData.EffectType == SkillEffectType.WORD_Help ||
			    skillData.EffectType == SkillEffectType.WORD_Erase)
			{
				// When answers are already held, the skill is queued ahead of them, so its effect
				// plays before those answer updates. For example, held [answer A, answer B]
				// becomes queue [skill, A, B].
				if (m_SkillQueue.Count > 0)
				{
					m_ActionQueue.Enqueue(action);
					for (int i = 0; i < m_SkillQueue.Count; ++i)
						m_ActionQueue.Enqueue(m_SkillQueue[i]);
					
					m_SkillQueue.Clear();
				}
				else
				{
					m_SkillQueue.Add(action);
				}
			}
			else
			{
				m_ActionQueue.Enqueue(action);
			}
		}
		else
		{
			m_ActionQueue.Enqueue(action);
		}
		
		// Dispatch starts only when nothing is running; otherwise FinishCurrentAction picks the
		// action up later.
		if (m_ActionQueue.Count > 0 && m_RunningAction == null)
		{
			DispatchAction();
		}
	}
	
	private void DispatchAction()
	{
		if(m_Retire) return;
		
		MagicalQuizAction action = m_ActionQueue.Dequeue();
		m_RunningAction = action;
		Debug.Log("dispatch " + (action.Type));
		switch (action.Type)
		{
		case MagicalQuizActionType.GameOver:
			StartCoroutine( MagicalFireSceneController.Instance.RecvShowGameOver(m_RecvData));
			break;
		case MagicalQuizActionType.UseSkill:
			StartCoroutine( MagicalFireSceneController.Instance.RecvUseSkill(m_RecvData, action.Parameters[0], action.Parameters[1]));
			break;
		case MagicalQuizActionType.SelectType:
			// The turn count is updated at dispatch rather than at receipt, so commands sent
			// during this phase carry this phase's turn.
			m_TurnCount = m_RecvData.TurnCount;
			StartCoroutine( MagicalFireSceneController.Instance.RecvTrySelectQuiz(m_RecvData));
			break;
		case MagicalQuizActionType.AnswerPhase:
			m_TurnCount = m_RecvData.TurnCount;
			StartCoroutine( MagicalFireSceneController.Instance.RecvShowQuizAndTryAnswer(m_RecvData));
			break;
		case MagicalQuizActionType.SelectAnswer:
			// Uses the snapshot taken at receipt, not m_RecvData, because other messages may have
			// arrived since then.
			StartCoroutine( MagicalFireSceneController.Instance.RecvUpdatePlayerSelectAnswer(action.SlimData, action.Parameters[0]));
			break;
		case MagicalQuizActionType.ShowResult:
			StartCoroutine( MagicalFireSceneController.Instance.RecvPrintResult(m_RecvData));
			break;
		}
	}
	#endregion
}
