/*
 * Builds and plays one losing player's part of the cut-in: a cluster of balloons for that player's
 * damage and for the bonus hits, which are shown, moved, exploded and cleared. Init creates
 * balloons from the desk cards or from the foul count, then appends hidden bonus balloons in the
 * winner's colour. m_BonusIndex separates the two groups. ShowBonusBalloon and ShowDamageEffect
 * start coroutines and return an estimated running time, so a caller can wait for the slowest of
 * several avatars. After the explosions the balloons are destroyed and the player's HP is written
 * to the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using ZendeTra;


public class DaifugoCutInAvatar : MonoBehaviour
{
	//============================================================================
	// SerializeField
	//============================================================================
	[SerializeField] private GameObject m_BallonPrefab = null;
	[SerializeField] private GameObject m_BalloonPos = null;
	public AvatarController m_AvatarController = null;
	[SerializeField] private GameObject m_CharaEmotion = null;

	[SerializeField] private UISprite m_Face = null;
	
	//============================================================================
	// 内部変数
	//============================================================================
	private List<BombBalloon> m_Bombs = null;
	/// <summary>
	/// Index of the first bonus balloon in m_Bombs; the entries before it are the normal balloons.
	/// </summary>
	private int m_BonusIndex = 0;
	private int GlobalId = 0;

	//============================================================================
	// プロパティ
	//============================================================================
	public bool IsRunningEffect
	{
		private set;
		get;
	}

	//============================================================================
	// メソッド
	//============================================================================
	private Vector3 BalloonPos(int a_ID)
	{
		// Balloons fill a four-column grid from this base point with 40 by 45 spacing. Rows snake,
		// so odd rows run right to left, and each axis gets a random offset of -10 to 9. For id 5:
		// row 1 and column 1, reversed to column 2, gives (40, 310) before the offset.
		Vector3 pos = new Vector3(-40, 265f, 0f);
		int y = a_ID / 4;
		int x = a_ID % 4;
		if (y % 2 != 0)
		{
			x = 3 - x;
		}
		pos += new Vector3(40 * x + UnityEngine.Random.Range(-10, 10), 45 * y + UnityEngine.Random.Range(-10, 10), 0f);
		return pos;
	}
	
	public void Init(int a_WinGlobalID, int a_GlobalId, int normalCount, int bonusCount)
	{
		GlobalId = a_GlobalId;
		m_Bombs = new List<BombBalloon>();

		normalCount = 0;

		// 通常
		if (DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[a_GlobalId] > 0)
		{
			for (var i = 0; i < DaifugoSceneController.Instance.m_Desk.m_PlayerCards[a_GlobalId].Count; i++)
			{
				// Desk slots with no owner or an unused card get no balloon, so only real cards
				// are counted.
				if (DaifugoSceneController.Instance.m_Desk.m_PlayerCards[a_GlobalId][i].m_Card.Player == -1 ||
					DaifugoSceneController.Instance.m_Desk.m_PlayerCards[a_GlobalId][i].m_Card.Number == CardNumber.NotUse)
				{
					// プレイヤー未配置の空きマスは追加しない
					continue;
				}

				GameObject go = NGUITools.AddChild(m_BalloonPos, m_BallonPrefab);
				go.transform.localPosition = BalloonPos(normalCount);
				BombBalloon bomb = go.GetComponent<BombBalloon>();
				bomb.Init(Define.PlayerColors[GlobalId], normalCount);
				// i is the desk slot index, which ties the balloon to that card.
				bomb.SetIndex(GlobalId, i);
				m_Bombs.Add(bomb);
				normalCount ++;
			}
		}
		// 山札分
		else if (DaifugoSceneController.Instance.m_RecvData.FoulCardCount[a_GlobalId] < 0)
		{
			// A foul count of -2 gives 6 balloons, three for each unit.
			int count = -DaifugoSceneController.Instance.m_RecvData.FoulCardCount[a_GlobalId] * 3; // 3枚分の手札と同じ減らし方なので

			for (int i = 0; i < count; i++)
			{
				GameObject go = NGUITools.AddChild(m_BalloonPos, m_BallonPrefab);
				go.transform.localPosition = BalloonPos(normalCount);
				BombBalloon bomb = go.GetComponent<BombBalloon>();
				bomb.Init(Define.PlayerColors[GlobalId], normalCount);
				bomb.SetIndex(GlobalId, i, 1.5f);
				m_Bombs.Add(bomb);
				normalCount++;
			}
		}

		// ボーナス分
		m_BonusIndex = normalCount;
		for (int i = normalCount, end = normalCount + bonusCount; i < end; i++)
		{
			GameObject go = NGUITools.AddChild(m_BalloonPos, m_BallonPrefab);
			go.transform.localPosition = BalloonPos(i);
			BombBalloon bomb = go.GetComponent<BombBalloon>();
			bomb.Init(Define.PlayerColors[a_WinGlobalID], i);
			bomb.Hide();
			m_Bombs.Add(bomb);
		}

		//顔色を通常色に
		m_Face.color = Color.white;
	}

	public void SetCutinAvatar(Solnelix.MiniGames.GamePlayer a_player)
	{
		if (m_AvatarController == null)
		{
			return;
		}

		m_AvatarController.SetAvater(a_player.Avatar.Character);
	}

	public float ShowBonusBalloon()
	{
		StartCoroutine(IShowBonusBalloon());

		// 実際の時間 - 重なって見えない時間
		int count = m_Bombs.Count - m_BonusIndex;
		// With 3 bonus balloons this gives 0.9 - 0.4 = 0.5s; with none it gives 0.2s.
		return count * 0.3f - (count - 1) * 0.2f;
	}

	public void MoveBalloon()
	{
		for (int i = 0; i < m_Bombs.Count; i++)
		{
			m_Bombs[i].MoveToPosition();
		}
	}

	public float ShowDamageEffect()
	{
		float runTime = 0f;
		// 演出の長さ計算
		runTime += 1.2f;	// アニメーションの長さ
		// For 5 balloons the estimate is 1.2 + 0.5 + 0.3 = 2.0s.
		runTime += m_Bombs.Count * 0.1f;
		runTime += 0.3f;	// 余韻
		
		StartCoroutine(IDamageEffect());

		return runTime;
	}
	
	private IEnumerator IDamageEffect()
	{
		m_CharaEmotion.SetActive(false);
		GetComponentInChildren<Animation>().Stop();

		// A Fisher-Yates shuffle, so the balloons burst in random order, one every 0.1s.
		int[] indexes = Enumerable.Range(0, m_Bombs.Count).ToArray();
		for (int i = 0, end = m_Bombs.Count; i < end; i++)
		{
			int rand = UnityEngine.Random.Range(i, end);
			int temp = indexes[i];
			indexes[i] = indexes[rand];
			indexes[rand] = temp;
		}
		for (int i = 0, end = m_Bombs.Count; i < end; i++)
		{
			m_Bombs[indexes[i]].ShowExplosionAnim();
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.6f);
		
		HOTween.To(m_Face, 0.3f, new TweenParms().Prop("color", new Color(0.3f, 0.3f, 0.3f)).Delay(0.5f));

		for (int i = 0, end = m_Bombs.Count; i < end; i++)
		{
			Vector3 position = m_Bombs[i].transform.localPosition;
			position.y -= 150f;
			// Kills any tween still running on the transform, such as the move from MoveBalloon,
			// so only the drop drives localPosition.
			HOTween.Kill(m_Bombs[i].transform);
			HOTween.To(m_Bombs[i].transform, 1f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutBack));
			m_Bombs[i].HideSmoke();
		}
		yield return new WaitForSeconds(1f);

		for (int i = 0, end = m_Bombs.Count; i < end; i++)
		{
			Destroy(m_Bombs[i].gameObject);
		}
		// The list is emptied after the objects are destroyed, and the losing player's current HP
		// is then written to the status display.
		m_Bombs.Clear();

		// P.Hp反映
		DaifugoSceneController.Instance.m_Define.Update_PlayerHp(GlobalId, DaifugoSceneController.Instance.m_RecvData.Players[GlobalId].State.CurrentHP);
	}

	private IEnumerator IShowBonusBalloon()
	{
		for (int i = m_BonusIndex, end = m_Bombs.Count; i < end; i++)
		{
			m_Bombs[i].Show();
			yield return new WaitForSeconds(0.1f);
		}
	}
}
