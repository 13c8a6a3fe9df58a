/*
 * Runs one battle round of the bingo game between four player castles. IBattle reads each player's
 * bingo count. IStartBattle then decides, for each attacker and target pair, whether a platoon
 * storms the castle, wins, loses or draws. After that, IBattleAnim plays the staged animations,
 * each platoon's Attack4 applies castle damage, and a loss cut-in plays for every player knocked
 * out. Depending on how many players IsGameOver then reports, the round ends with the winner
 * display in IWin or the withdrawal in IEndBattle. Init must run before IBattle, because the
 * per-slot arrays are only allocated there, and while IBattle's flag is on, Update reapplies the
 * army panel depth every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Bingo
{
	/// <summary>
	/// Castle slots are addressed by index 0 to 3, while each castle's own m_Globalid selects the
	/// player in the shared define, player status, received data and soldier atlases.
	/// </summary>
	public class BingoBattleController : MonoBehaviour
	{
		[SerializeField]
		private BingoCharacterController m_CharaCtrl;

		[SerializeField]
		private BingoPlayerCastleController[] m_Castles;

        [SerializeField]
        private DepthController m_ArmyPanel;

        [SerializeField]
        private UIPanel m_UIPanel;


        [SerializeField]
        private UIAtlas[] m_SoldierAtlas;

        [SerializeField]
        private GameObject m_LossCutin;

		/// <summary>
		/// Bingo count per castle slot, copied at the start of IBattle; IStartBattle compares these
		/// values to choose each platoon's action.
		/// </summary>
		int[] m_Bingo;

		/// <summary>
		/// Number of platoons this round that hit the castle in each slot, counting castle assaults
		/// and won platoon fights. It only decides which castles show the damage animation; the
		/// real damage comes from Attack4.
		/// </summary>
		int[] m_Damage;

		/// <summary>
		/// Set at the start of IBattle and cleared in IEndBattle; while it is true, Update calls
		/// SetDepth every frame. IWin does not clear it.
		/// </summary>
		bool flg;

		/// <summary>
		/// Indexes m_Castles 0 to 3 directly, so at least four castles must be assigned before this
		/// runs.
		/// </summary>
		public void Init()
		{
			m_Bingo = new int[4];
			m_Damage = new int[4];

			for(int i=0;i<4;i++)
			{
				m_Castles[i].Init();
			}
		}

		/// <summary>
		/// Binds castle slot i to the global player id that the define maps it to.
		/// </summary>
		public void InitPlayer()
		{
            for (int i = 0; i < 4; i++)
            {
                m_Castles[i].Init(BingoQuizSceneController.Instance.m_Define.GetGlobalId(i));
            }
		}


		/// <summary>
		/// Callers should yield on this coroutine, since each phase below waits for the one before
		/// it to finish.
		/// </summary>
		public IEnumerator IBattle()
		{
			flg = true;

		    for (int i = 0; i < 4; i++)
            {
				//ビンゴ処理
                m_Bingo[i] = BingoRuleController.Instance.BingoCount[BingoQuizSceneController.Instance.m_Define.GetGlobalId(i)];
                // Damage counters restart at zero every round, so hits from earlier rounds never
                // affect this round's damage animations.
                m_Damage[i] = 0;
            }

			//戦闘 攻撃予約
			yield return StartCoroutine(IStartBattle());

			//戦闘 アニメ
			yield return StartCoroutine(IBattleAnim());

			//戦闘 ダメージ処理
			int l_count = 0;
			// Indexed by global id, not by slot, because it is filled from the enemy castle's
			// m_Globalid; a player hit by several platoons is still marked only once.
			bool[] l_LossFlg = new bool[4];
			for(int i=0;i<m_Castles.Length;i++)
			{
				l_LossFlg[i] = false;
			}
			
			for(int i=0;i<m_Castles.Length;i++)
			{
				// Eliminated players send no attacks, and platoons aimed at eliminated players are
				// skipped too.
				if(BingoQuizSceneController.Instance.m_Define.IsGameOver(m_Castles[i].m_Globalid))
				{
					continue;
				}

				//陣地の兵士が減る
				for(int j=0;j<m_Castles[i].m_Platton.Count;j++)
				{
					int lossID = m_Castles[i].m_Platton[j].m_Enemy.m_Globalid;
					if(BingoQuizSceneController.Instance.m_Define.IsGameOver(lossID))
					{
                        continue;
					}
					// Attack4 calls Damage on the enemy castle only for castle-assault and winning
					// platoons, so a castle can take several hits in one round, one per such
					// platoon; IsLoss is checked after each hit.
					if(m_Castles[i].m_Platton[j].Attack4())
					{
						if(m_Castles[i].m_Platton[j].m_Enemy.IsLoss())
                        {
							l_count++;
							l_LossFlg[lossID] = true;
                        }
					}
				}
			}


			//脱落
			for(int i=0;i<m_Castles.Length;i++)
			{
				int l_GlobalID = m_Castles[i].m_Globalid;
				// Each knocked-out player's Loss coroutine runs on its own, while the cut-in is
				// awaited, so several losses in one round play one after another.
				if(l_LossFlg[l_GlobalID])
				{
					//まだ、決着が付いていないとき、脱落処理
                    if (SoundManager.Instance != null)
                        SoundManager.Instance.PlaySE("Sound/SE/se_bingo_fall");

					StartCoroutine(BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[l_GlobalID].Loss());

					GameObject l_LossCutin = NGUITools.AddChild(m_UIPanel.gameObject,m_LossCutin) as GameObject;
					l_LossCutin.transform.parent = m_UIPanel.transform;

					yield return StartCoroutine(l_LossCutin.GetComponent<LossCutin>().Init(BingoQuizSceneController.Instance.m_Define,BingoQuizSceneController.Instance.m_RecvData.Players[l_GlobalID],l_GlobalID));
				}
			}

			//終了判定

			int l_LossCount = 0;

			// Counts eliminated castles after this round's losses; with four castles, three or
			// more means at most one player remains.
			for(int i=0;i<m_Castles.Length;i++)
			{
				if(BingoQuizSceneController.Instance.m_Define.IsGameOver(m_Castles[i].m_Globalid))
				{
					l_LossCount++;
				}
			}

			if(l_LossCount >= 3)
			{
                if (SoundManager.Instance != null)
                    SoundManager.Instance.PlaySE("Sound/SE/se_bingo_winner");

				//勝ちになった人はいる（遊べる人が１人）
				yield return StartCoroutine(IWin());
			}
			else
			{
				yield return StartCoroutine(IEndBattle());
			}
		}	

        /// <summary>
        /// Plays the card sound, then either sets up and shows every castle's status panel, or
        /// starts each castle's StatusOFF coroutine without waiting for it.
        /// </summary>
        public void ShowStatus(bool l_flg)
        {
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_card_in");

            if (l_flg)
            {
                for (int i = 0; i < m_Castles.Length; i++)
                {
                    m_Castles[i].UISetup();
                    m_Castles[i].StatusON();
                }
            }
            else
            {
                for (int i = 0; i < m_Castles.Length; i++)
                {
                    StartCoroutine(m_Castles[i].StatusOFF());
                }
            }
        }

		/// <summary>
		/// Creates one platoon for every pair of live slots in which the attacker has at least one
		/// bingo. For counts [2,1,1,0]: slot 0 beats 1 and 2 and storms 3; slot 1 loses to 0, draws
		/// with 2 with the effect, and storms 3; slot 2 loses to 0, draws with 1 without the
		/// effect, and storms 3. Slot 3 sends nothing, and m_Damage ends as [0,1,1,3].
		/// </summary>
		private IEnumerator IStartBattle()
		{
            #region 陣地の決定
            for (int i = 0; i < 4; i++)
            {
                if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_Castles[i].m_Globalid))
                {
                    continue;
                }

                // Slots with no bingo send no platoons, but they can still be attacked.
                if (m_Bingo[i] <= 0)
                {
                    continue;
                }


                for (int j = 0; j < 4; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }


                    if (BingoQuizSceneController.Instance.m_Define.IsGameOver(m_Castles[j].m_Globalid))
                    {
                        continue;
                    }

                    //何もしない
                    BingoPlattonController.PLATTON_ACTION l_action = BingoPlattonController.PLATTON_ACTION.CASTLE;

                    // A target with no bingo cannot defend, so the platoon heads for its castle
                    // and counts as a hit.
                    if (m_Bingo[j] == 0)
                    {
                        l_action = BingoPlattonController.PLATTON_ACTION.CASTLE;//城攻め
                        m_Damage[j] += (1);
                    }
                    else if (m_Bingo[i] == m_Bingo[j] && i < j)//引き分け
                    {
                        l_action = BingoPlattonController.PLATTON_ACTION.PLATTON_DRAW_EFFECT;
                    }
                    else if (m_Bingo[i] == m_Bingo[j]) //引き分け
                    {
                        l_action = BingoPlattonController.PLATTON_ACTION.PLATTON_DRAW_NOEFFECT;
                    }
                    else if (m_Bingo[i] <= m_Bingo[j])//負け
                    {
                        l_action = BingoPlattonController.PLATTON_ACTION.PLATTON_LOSS;
                    }
                    else if (m_Bingo[i] > m_Bingo[j])//勝ち
                    {
                        l_action = BingoPlattonController.PLATTON_ACTION.PLATTON_WIN;
                        m_Damage[j] += (1);
                    }

                    // The soldier atlas is chosen by the attacker's global id.
                    m_Castles[i].CreatePlatton(m_Castles[j], l_action, m_Bingo[i], m_SoldierAtlas[m_Castles[i].m_Globalid]);
                }

            }
            #endregion


			//兵士の設置
            for (int i = 0; i < m_Castles.Length; i++)
            {
                // Create has no yield before it ends, so each StartCoroutine runs it to completion
                // at once, and every soldier exists before the status panels appear.
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
                    StartCoroutine(m_Castles[i].m_Platton[j].Create());
                }
            }

			//陣地を表示
			yield return new WaitForSeconds(0.3f);

            ShowStatus(true);

			yield return new WaitForSeconds(0.2f);

            // Army panel depth is initialised only after all soldiers have been created.
            m_ArmyPanel.Init();

		}

		/// <summary>
		/// Plays the fight in timed phases about one second apart: all platoons move, fights start,
		/// castle assaulters strike, winners advance to 80% of the way, winners strike, then
		/// damaged castles start their damage animation. Attack1 is not awaited, so draw platoons
		/// can still be falling during later phases.
		/// </summary>
		private IEnumerator IBattleAnim()
		{

            #region 兵士が移動する
            for (int i = 0; i < m_Castles.Length; i++)
            {
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
                    m_Castles[i].m_Platton[j].Go();
                }
            }

			yield return new WaitForSeconds(1f);
            #endregion

            for (int i = 0; i < m_Castles.Length; i++)
            {
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
                    StartCoroutine(m_Castles[i].m_Platton[j].Attack1());
                }
            }
            
            yield return new WaitForSeconds(1f);


            for (int i = 0; i < m_Castles.Length; i++)
            {
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
					//かち城の攻撃
                    m_Castles[i].m_Platton[j].Attack3(BingoPlattonController.PLATTON_ACTION.CASTLE);
                }
            }

            yield return new WaitForSeconds(1f);


            for (int i = 0; i < m_Castles.Length; i++)
            {
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
					//勝った隊が相手の陣地へ進む
                    m_Castles[i].m_Platton[j].Attack2();
                }
            }

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < m_Castles.Length; i++)
            {
                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
                    //勝ちの戦闘アニメーション
                    m_Castles[i].m_Platton[j].Attack3(BingoPlattonController.PLATTON_ACTION.PLATTON_WIN);
                }
            }

            // Uses the hit counts from IStartBattle. No wait follows, so IBattle applies damage
            // straight after this.
            for (int i = 0; i < m_Castles.Length; i++)
            {
				//負けの城の落す戦闘アニメーション
                if (m_Damage[i] > 0)
                {
                    m_Castles[i].DamageAnimON();
                }
            }

		}


		/// <summary>
		/// Stops the damage animations and sends castle-assault and winning platoons home. After
		/// one second it turns off the per-frame depth updates, waits for the HP bars to finish
		/// sliding, then hides the status panels.
		/// </summary>
		private IEnumerator IEndBattle()
		{
            for (int i = 0; i < m_Castles.Length; i++)
            {
                m_Castles[i].DamageAnimOFF();

                for (int j = 0; j < m_Castles[i].m_Platton.Count; j++)
                {
                    m_Castles[i].m_Platton[j].Withdrawal();
                }
            }

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);

            flg = false;

            //HPのスライドを待つ
            yield return StartCoroutine(BingoQuizSceneController.Instance.m_Define.WaitHPDrawEnd());
            ShowStatus(false);

            yield return new WaitForSeconds(0.2f);
		}

		/// <summary>
		/// Picks the last slot whose player is not out as the winner, or slot 0 if every player is
		/// out. It pulls that castle's platoons back home, arranges all their soldiers on one ring,
		/// then plays the win animation.
		/// </summary>
		private IEnumerator IWin()
		{
			//勝者演出

			int l_winID = 0;
			for(int i=0;i<m_Castles.Length;i++)
			{
                m_Castles[i].DamageAnimOFF();

				if(BingoQuizSceneController.Instance.m_Define.IsGameOver(m_Castles[i].m_Globalid))
				{
                    continue;
				}
				l_winID = i;
			}
			
				int l_SoldierNum = 0;
                for (int j = 0; j < m_Castles[l_winID].m_Platton.Count; j++)
                {
                    // l_SoldierNum carries a running index across platoons, so each soldier gets
                    // its own position on the shared ring.
                    l_SoldierNum = m_Castles[l_winID].m_Platton[j].Win0(m_Castles[l_winID].m_Platton.Count, l_SoldierNum);
                }

                yield return new WaitForSeconds(1f);

                for (int j = 0; j < m_Castles[l_winID].m_Platton.Count; j++)
                {
                    m_Castles[l_winID].m_Platton[j].Win1();
                }

                yield return new WaitForSeconds(1f);
		}

        /// <summary>
        /// Also callable from the component's context menu in the editor; reinitialises the army
        /// panel, then applies a depth delta of 2.
        /// </summary>
        [ContextMenu("SetDepth")]
        public void SetDepth()
        {
            m_ArmyPanel.Init();
            m_ArmyPanel.SetDepthDelta(2);
        }

        /// <summary>
        /// Reapplies SetDepth every frame, but only while flg is set.
        /// </summary>
        void Update()
        {
            if(!flg)
                return;

            SetDepth();
           
        }
	}
}
