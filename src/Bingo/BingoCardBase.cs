/*
 * Shows and updates one player's 3x3 bingo card. Init resets per-game state and reads the player's
 * skills, Setup places the card, and ShowWhenBegin builds and reveals the grid from the rule
 * controller's board. During play, CheckCallvalue, Reach, Bingo and IsInMark read shared state
 * from BingoRuleController and BingoQuizSceneController and turn it into marks and reach popups.
 * The XRay counters and m_SkillEffect connect the cheat popup coroutines with
 * Stay_SkillEffect_Cheat, which hides or reveals numbers as skill turns run out.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using Solnelix;
using Solnelix.MiniGames;
namespace Bingo
{
	/// <summary>
	/// ビンゴカード
	/// </summary>
	public class BingoCardBase : MonoBehaviour
	{

		[SerializeField] private GameObject m_BlockPrefab;
		public GameObject m_BlockArea;
		public GameObject m_Card;
		[SerializeField] protected UISprite m_Curtain;
		[SerializeField] private GameObject m_TurnLight;
		[SerializeField] private GameObject[] m_ReachPrefab;
		[SerializeField] private GameObject m_GameOverPrefab;
		[SerializeField] private GameObject[] m_SkillEffectPrefab;

		public int m_GlobalId { get; protected set; }
		public int My_XRay_Count { get; private set; }
		public int Opponent_XRay_Count { get; private set; }

		private GameObject m_SkillEffect;
		/// <summary>
		/// Indexed [column][row]: the first index sets x and the second sets y in IShowWhenBegin.
		/// It is null until that coroutine runs, so NumEnable and the marking methods must wait for
		/// it.
		/// </summary>
		protected BingoBlockController[][] m_Blocks;
		protected int m_LocalIndex;
		private GameObject m_Reach;
		/// <summary>
		/// Compared with the rule controller's reach count so that Reach rebuilds the popup and
		/// returns true only when the count changes or rises.
		/// </summary>
		private int m_ReachNum; //リーチ表示した数
		private GameObject m_GameOver;
		/// <summary>
		/// Set in Init when any of the given skills has the BINGO_ANTI_XRAY effect type. When it is
		/// set, Popup_SkillEffect_Cheat plays the miss animation instead of applying the skill.
		/// </summary>
		private bool Skill_Anti_XRay;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="a_id"></param>
		/// <param name="a_skill"></param>
		public virtual void Init(int a_id, PlayerSkillData[] a_skill)
		{
			m_LocalIndex = a_id;
			m_GlobalId = BingoQuizSceneController.Instance.m_Define.GetGlobalId(m_LocalIndex);

			m_ReachNum = 0;
			m_Curtain.alpha = 0;

			Skill_Anti_XRay = false;

			My_XRay_Count = 0;
			Opponent_XRay_Count = 0;
			m_SkillEffect = null;

			// a_skill must not be null. An empty array leaves the flag false.
			for (int i = 0; i < a_skill.Length; i++)
			{
				if (Solnelix.Models.SkillEffectType.BINGO_ANTI_XRAY == a_skill[i].EffectType)
				{
					Skill_Anti_XRay = true;
				}
			}
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="a_type"></param>
		public void Setup(PLAYERSTATUS_TYPE a_type)
		{
			BingoQuizSceneController.Instance.m_Define.PlayerStatusPos(a_type, m_GlobalId, m_Card.gameObject);
		}

		/// <summary>
		/// ビンゴの数字を開始時に表示する
		/// </summary>
		public void ShowWhenBegin()
		{
			// A finished player gets only the game-over overlay, which is created once, and no
			// grid.
			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
			{
				if (m_GameOver == null)
				{
					m_GameOver = NGUITools.AddChild(gameObject, m_GameOverPrefab);
					m_GameOver.transform.parent = m_BlockArea.transform;
				}
			}

			else
			{
				StartCoroutine(IShowWhenBegin());
			}
		}

		private IEnumerator IShowWhenBegin()
		{
			int cellWidth = 140;
			int cellHeight = 120;

			// The grid is centred on the block area. Columns sit at x = -140, 0, 140 and rows at y
			// = 120, 0, -120, so block [0][0] is at (-140, 120) and [2][2] is at (140, -120).
			int x = -(cellWidth);
			int y = cellHeight;

			m_Blocks = new BingoBlockController[3][];
			for (int i = 0; i < 3; i++)
			{
				m_Blocks[i] = new BingoBlockController[3];
				for (int j = 0; j < 3; j++)
				{
					GameObject block = NGUITools.AddChild(m_BlockArea, m_BlockPrefab);
					block.name = string.Format("{0}-{1}", i, j);
					BingoBlockController ctrl = block.GetComponent<BingoBlockController>();
					// The block type comes from the column index, and the third argument is 5, 6
					// or 7 by row.
					ctrl.Init(m_LocalIndex, (BlockType)(i), j + 5);
					block.transform.localPosition = new Vector3(x, y, 0);
					m_Blocks[i][j] = ctrl;

					y -= (cellHeight);

					m_Blocks[i][j].SetNumber(BingoRuleController.Instance.Boards[m_GlobalId][i][j]);
				}

				x += (cellWidth);
				y = cellHeight;
			}

			//カンニングするプレイヤーは最初は文字を消す
			if (My_XRay_Count > 0)
			{
				NumEnable((m_LocalIndex == 0) ? false : true);
			}

			//木の字順に出現させる
			for (int i = 0; i < 2; i++)
			{
				int end = 3;
				if (i == 1)
				{
					end = 1;
				}

				if (i % 2 == 0)
				{
					for (int j = 0; j < end; ++j)
					{
						m_Blocks[i][j].ShowWhenBegin();
						m_Blocks[2 - i][2 - j].ShowWhenBegin();
						if (SoundManager.Instance != null)
						{
							SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1.0f, false);	// カードを開く音を再生
						}
						yield return new WaitForSeconds(0.1f);
					}
				}
				else
				{
					for (int j = end - 1; j >= 0; --j)
					{
						if (SoundManager.Instance != null)
						{
							SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1.0f, false);	// カードを開く音を再生
						}
						m_Blocks[i][j].ShowWhenBegin();
						m_Blocks[2 - i][2 - j].ShowWhenBegin();
						yield return new WaitForSeconds(0.1f);
					}
				}
			}

			m_Blocks[1][1].ShowWhenBegin();
			yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// 解放
		/// </summary>
		public void Close()
		{
			// The null check in the loop condition lets Close run on a card whose grid was never
			// built, such as a game-over card.
			for (int k = 0; m_Blocks != null && k < 3; ++k) // 縦
			{
				for (int l = 0; l < 3; ++l) // 横
				{
					if (m_Blocks[k][l] != null)
					{
						Destroy(m_Blocks[k][l].gameObject);
					}
				}
			}
			if (m_Reach != null)
			{
				Destroy(m_Reach);
			}
		}

		/// <summary>
		/// コールされた数字をチェック
		/// </summary>
		/// <returns></returns>
		public bool CheckCallvalue()
		{
			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
			{
				return false;
			}

			int[] num = new int[2];

			// The result is a pair: num[0] is the column and num[1] is the row of the called
			// number on this player's board. A row of -1 means the number is not on the card.
			num = BingoRuleController.Instance.CheckCallvalue(m_GlobalId, BingoRuleController.Instance.Selections[BingoRuleController.Instance.SelectId]);

			if (num[1] != -1)
			{
				StartCoroutine(m_Blocks[num[0]][num[1]].ShowMarkAnim());
				BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_GlobalId].SetBallonAnim(true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// ビンゴの数をチェック
		/// </summary>
		/// <returns></returns>
		public bool Bingo()
		{
			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
			{
				return false;
			}
			// Reads only the shared bingo count, so it stays true for every later call once any
			// line is complete.
			return (BingoRuleController.Instance.BingoCount[m_GlobalId] > 0) ? true : false;
		}

		public bool Reach()
		{
			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
			{
				return false;
			}
			int num = BingoRuleController.Instance.ReachCount[m_GlobalId];

			// Chooses the popup prefab. A count of 1 uses prefab 0, and any count of 4 or more
			// uses prefab 3, which also shows the count. For example, 5 reaches gives index 3 and
			// NumberDisplaySet.Init(5, 2).
			int l_reach_num = num - 1;
			if (l_reach_num >= 3)
			{
				l_reach_num = 3;
			}

			if (num <= 0)
			{
				if (m_Reach != null)
				{
					Destroy(m_Reach);
				}
			}
			else
			{
				if (m_ReachNum != num)
				{
					if (m_Reach != null)
					{
						Destroy(m_Reach);
					}
					m_Reach = NGUITools.AddChild(this.gameObject, m_ReachPrefab[l_reach_num]);
					m_Reach.transform.parent = m_Card.transform;
					if (3 == l_reach_num)
					{
						m_Reach.GetComponent<NumberDisplaySet>().Init(num, 2);
					}
					// Local index 0 uses a different popup offset from the other cards.
					if (m_LocalIndex == 0)
					{
						m_Reach.transform.localPosition = new Vector3(170.0f, 210f, 0.0f);
					}
					else
					{
						m_Reach.transform.localPosition = new Vector3(32.0f, 52, 0.0f);
					}
				}
			}
			// True only when the reach count rose since the last call. The stored count is updated
			// either way, so a drop returns false and resyncs.
			if (num > m_ReachNum)
			{
				m_ReachNum = num;
				return true;
			}
			m_ReachNum = num;
			return false;
		}

		/// <summary>
		/// ビンゴしたときの処理
		/// </summary>
		private void BingoMark()
		{
			if (m_Reach != null)
			{
				Destroy(m_Reach);
			}
			for (int i = 0; i < 3; ++i)
			{
				for (int j = 0; j < 3; ++j)
				{
					// Reads the board from the received data, not the rule controller's board.
					// Cells holding -2 or less get the bingo mark.
					if (BingoQuizSceneController.Instance.m_RecvData.Boards[m_GlobalId][i][j] <= -2)
					{
						m_Blocks[i][j].BingoMark();
					}
				}
			}
		}
		/// <summary>
		/// ターンが回ってきたときの処理
		/// </summary>
		public void IsInTurn(bool inTurn)
		{
			// The active card is drawn above the others (depth 6 against 4), and its curtain fades
			// to clear over 0.3 s while the others dim to half alpha.
			if (inTurn)
			{
				gameObject.GetComponent<UIPanel>().depth = 6;
				HOTween.To(m_Curtain, 0.3f, new TweenParms().Prop("alpha", 0));
				m_TurnLight.SetActive(true);
			}
			else
			{
				gameObject.GetComponent<UIPanel>().depth = 4;
				HOTween.To(m_Curtain, 0.3f, new TweenParms().Prop("alpha", 0.5f));
				m_TurnLight.SetActive(false);
			}
		}


		/// <summary>
		/// セットされたら
		/// </summary>
		/// <param name="inTurn"></param>
		public void IsInMark(bool inTurn)
		{
			// The balloon animation that CheckCallvalue started is stopped on every card, whether
			// or not it is in turn.
			BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_GlobalId].SetBallonAnim(false);
			if (inTurn)
			{
				gameObject.GetComponent<UIPanel>().depth = 6;
				HOTween.To(m_Curtain, 0.3f, new TweenParms().Prop("alpha", 0));
				BingoMark();
			}
			else
			{
				gameObject.GetComponent<UIPanel>().depth = 4;
				HOTween.To(m_Curtain, 0.3f, new TweenParms().Prop("alpha", 0.5f));
			}
		}


		/// <summary>
		/// 数字を非表示orなおす
		/// </summary>
		public void NumEnable(bool l_flg)
		{
			for (int i = 0; i < 3; ++i)
			{
				for (int j = 0; j < 3; ++j)
				{
					m_Blocks[i][j].ShowNumber(l_flg);
				}
			}
		}

		public bool Create_SkillEffect(int a_index)
		{
			// Only one cheat effect exists at a time. The effect must be cleared by AnimOut or
			// AnimMiss before another can be made.
			if (m_SkillEffect != null)
			{
				return false;
			}

			m_SkillEffect = NGUITools.AddChild(gameObject, m_SkillEffectPrefab[a_index]);
			m_SkillEffect.transform.parent = m_BlockArea.transform;
			m_SkillEffect.transform.localPosition = new Vector3(0, 0, 0);
			m_SkillEffect.transform.localScale = new Vector3(1, 1, 1);

			return true;
		}

		public IEnumerator Popup_SkillEffect_Cheat(int a_GlobalId, int a_turn)
		{
			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(a_GlobalId))
			{
				yield break;
			}

			// When the skill user's own card is the target, only a 3 s delay plays so that the
			// popup timing matches the other cards.
			if (a_GlobalId == m_GlobalId)
			{
				yield return new WaitForSeconds(3.0f);
			}
			else
			{
				yield return StartCoroutine(AnimIn());
				if (Skill_Anti_XRay)
				{
					yield return StartCoroutine(AnimMiss());
					Opponent_XRay_Count = 0;
					yield break;
				}

				//自分がスキル保持者だったら
				if (BingoQuizSceneController.Instance.m_Define.MyGlobalId == a_GlobalId)
				{
					// Keeps the larger of the current and new turn counts, so a shorter second use
					// does not cut the duration.
					if (a_turn > My_XRay_Count)
					{
						My_XRay_Count = a_turn;
					}
					//はがす
					NumEnable(true);
					yield return StartCoroutine(AnimOut());
				}
				//自分以外がスキル保持者だったら
				else
				{
					if (a_turn > Opponent_XRay_Count)
					{
						Opponent_XRay_Count = a_turn;
					}
					// The cover stays on the opponent's card unless the local player also has
					// turns of the skill running.
					if (My_XRay_Count > 0)
					{
						yield return StartCoroutine(AnimOut());
					}
				}
			}
		}

		/// <summary>
		/// Returns how long the caller should wait, in seconds, for the animations started here.
		/// For example, My=2 and a_MyTurn=0 with a_OppontntTurn=0 on a card that is not the local
		/// player's hides the numbers and returns 1, and both counts become 0.
		/// </summary>
		public float Stay_SkillEffect_Cheat(int a_MyTurn, int a_OppontntTurn)
		{
			float l_return = 0;
			if (My_XRay_Count == 0 && Opponent_XRay_Count == 0)
			{
				return l_return;
			}

			if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
			{
				StartCoroutine(AnimOut());
				l_return = 1.0f;
				return l_return;
			}

			//自分が保持者のとき
			if (My_XRay_Count > 0 && a_MyTurn == 0)
			{
				if (a_OppontntTurn > 0)
				{
					StartCoroutine(AnimIn());
					l_return = 1.0f;
				}
				if (BingoQuizSceneController.Instance.m_Define.MyGlobalId != m_GlobalId)
				{
					NumEnable(false);
					// This adds to the earlier second, so the result can be 2 when the effect
					// replays and the numbers are hidden.
					l_return += 1.0f;
				}
			}
			//相手のターン終了タイミングの場合
			if (Opponent_XRay_Count > 0 && a_OppontntTurn == 0)
			{
				StartCoroutine(AnimOut());
				// Assigns rather than adds, so a finished opponent skill caps the wait at 1 s.
				l_return = 1.0f;
			}
			// Stores the caller's remaining turns for the next call. This is also how the counters
			// reach zero.
			My_XRay_Count = a_MyTurn;
			Opponent_XRay_Count = a_OppontntTurn;

			return l_return;
		}

		public IEnumerator AnimIn()
		{
			if (m_SkillEffect == null)
			{
				Create_SkillEffect(0);
			}

			m_SkillEffect.GetComponent<Animation>().Play("BingoSkillCheetIn");
			// Polls every 0.1 s until the clip stops, then holds for 0.5 s before the caller goes
			// on.
			while (m_SkillEffect.GetComponent<Animation>().IsPlaying("BingoSkillCheetIn"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.5f);
		}
		public IEnumerator AnimOut()
		{
			if (m_SkillEffect == null)
			{
				yield break;
			}

			m_SkillEffect.GetComponent<Animation>().Play("BingoSkillCheetOut");
			while (m_SkillEffect.GetComponent<Animation>().IsPlaying("BingoSkillCheetOut"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.1f);
			Destroy(m_SkillEffect);
			// Clearing the field lets Create_SkillEffect and AnimIn build a new effect later.
			m_SkillEffect = null;
		}
		private IEnumerator AnimMiss()
		{
			if (m_SkillEffect == null)
			{
				yield break;
			}

			m_SkillEffect.GetComponent<Animation>().Play("BingoSkillCheetMiss");
			while (m_SkillEffect.GetComponent<Animation>().IsPlaying("BingoSkillCheetMiss"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.1f);
			Destroy(m_SkillEffect);
			m_SkillEffect = null;
		}

		public IEnumerator Popup_SkillEffect_Defender()
		{
			// Unlike the cheat effect, this object is not stored in m_SkillEffect. Each call makes
			// its own copy and destroys it 1 s after the clip ends.
			GameObject l_obj = NGUITools.AddChild(gameObject, m_SkillEffectPrefab[1]);
			l_obj.transform.parent = m_BlockArea.transform;
			l_obj.transform.localPosition = new Vector3(0, 0, 0);
			l_obj.GetComponent<Animation>().Play("BingoSkillDefenderIn");
			while (l_obj.GetComponent<Animation>().IsPlaying("BingoSkillDefenderIn"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(1.0f);
			Destroy(l_obj);
		}

		public IEnumerator Popup_SkillEffect_Charge()
		{
			// Works like the defender popup, using prefab index 2.
			GameObject l_obj = NGUITools.AddChild(gameObject, m_SkillEffectPrefab[2]);
			l_obj.transform.parent = m_BlockArea.transform;
			l_obj.transform.localPosition = new Vector3(0, 0, 0);
			l_obj.GetComponent<Animation>().Play("BingoSkillChargeIn");
			while (l_obj.GetComponent<Animation>().IsPlaying("BingoSkillChargeIn"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(1.0f);
			Destroy(l_obj);
		}

		private void Update()
		{

		}

	}
}
