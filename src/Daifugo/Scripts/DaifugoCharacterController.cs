/*
 * Drives the three opponent avatars around the local player, mapping local seat ids to global
 * player ids through m_Define. Opponent slot i holds local seat i+1, so methods that take a local
 * turn id use index id-1, and seat 0 is the local player. Turn handling branches on
 * IsCurrentPlayersTurn: the player's own turn goes to the turn manager, and other turns go to the
 * opponent in that seat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendeTra;

public class DaifugoCharacterController : MonoBehaviour
{

	//============================================================================
	// <<< SERIARIZABLE FIELDS >>>
	//============================================================================
	[SerializeField]
	private DaifugoOpponentController[] m_Opponents = default(DaifugoOpponentController[]);

	public DaifugoOpponentController GetOpponent(int index)
	{
		return m_Opponents[index];
	}

	public void InitAvatar(Solnelix.MiniGames.DaifugoData data)
	{
		// キャラクターは現プレイヤーを抜いた3人分
		for (int i = 0; i < m_Opponents.Length; i++)
		{
			// Local seat i+1 is converted to a global id, which picks the player's data and is
			// also stored on the opponent.
			m_Opponents[i].SetAvatar(data.Players[DaifugoSceneController.Instance.m_Define.GetGlobalId(i + 1)]);

			m_Opponents[i].SetIndex(DaifugoSceneController.Instance.m_Define.GetGlobalId(i + 1));

		}
	}

	// Avatar.cs ロード待ち
	public bool IsLoadEnd()
	{
		for (int i = 0; i < m_Opponents.Length; i++)
		{
			// Returns false on the first opponent still loading, so a caller polls until all of
			// them report done.
			if (!m_Opponents[i].m_CharaScript.IsLoadEnd())
			{
				return false;
			}
		}
		return true;
	}

	public IEnumerator IStartBeginAnim()
	{
		// The three avatars appear 0.1s apart; this loop expects exactly three opponents.
		for (int i = 0; i < 3; i++)
		{
			m_Opponents[i].ShowAvatar();
			yield return new WaitForSeconds(0.1f);
		}
	}


	public void SetPlayerStatusPos()
	{
		DaifugoSceneController.Instance.m_Define.PlayerStatusPos(Deifugo.PLAYERSTATUS_TYPE.DEIFUGO_PLAYER, DaifugoSceneController.Instance.m_Define.MyGlobalId, gameObject);

		for (int i = 0; i < m_Opponents.Length; i++)
		{
			m_Opponents[i].SetPlayerStatusPos();
		}
	}

	public IEnumerator SetTurn(int a_TurnLocalId)
	{
		for (int i = 0; i < m_Opponents.Length; i++)
		{
			// Only the opponent whose seat matches is flagged; a turn id of 0, the local player,
			// clears all three.
			m_Opponents[i].IsTurn((i == a_TurnLocalId - 1));
		}

		yield return new WaitForSeconds(0.2f);
	}

	public void Prepare()
	{
		if (m_Opponents == null)
		{
			return;
		}

		for (int i = 0; i < m_Opponents.Length; i++)
		{
			if (m_Opponents[i] != null)
			{
				m_Opponents[i].Prepare();
			}
		}
	}

	public IEnumerator PassTurn(int a_TurnLocalID)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_pass");
		}

		if (DaifugoSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
		{
			// On the local player's turn the pass goes to the turn manager instead of to an
			// opponent slot.
			yield return StartCoroutine(DaifugoSceneController.Instance.m_TurnManager.PlayerPassTurn());
		}
		else
		{
			yield return StartCoroutine(m_Opponents[a_TurnLocalID - 1].PassTurn());
		}
	}

	public void ThinkOutTurn(int a_TurnLocalID)
	{
		if (DaifugoSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
		{
			// The local player has no opponent avatar to animate, so nothing happens on that turn.
			return;
		}

		m_Opponents[a_TurnLocalID - 1].ThinkOutTurn();
	}

	public IEnumerator ThinkInTurn(int a_TurnLocalID)
	{
		if (DaifugoSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
		{
			yield break;
		}

		yield return StartCoroutine(m_Opponents[a_TurnLocalID - 1].ThinkInTurn());
	}


	private IEnumerator IAddDamage(int index)
	{
		// Waits 0.3s, then writes the player's current HP to the status display.
		yield return new WaitForSeconds(.3f);
		int l_GlobalId = DaifugoSceneController.Instance.m_Define.GetGlobalId(index);
		DaifugoSceneController.Instance.m_Define.Update_PlayerHp(l_GlobalId, DaifugoSceneController.Instance.m_RecvData.Players[l_GlobalId].State.CurrentHP);
	}

	private void INextRound()
	{
		LastRoundResult lastResult = DaifugoSceneController.Instance.m_TurnManager.LastResult;

		for (int i = 0; i < lastResult.LoseIndex.Count; i++)
		{
			int loseIndex = lastResult.LoseIndex[i];
			// LoseIndex entries are used directly as global ids, with no local-seat mapping.
			DaifugoSceneController.Instance.m_Define.Update_PlayerHp(loseIndex, DaifugoSceneController.Instance.m_RecvData.Players[loseIndex].State.CurrentHP);
		}
	}
}
