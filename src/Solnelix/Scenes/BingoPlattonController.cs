/*
 * Drives one platoon, a group of soldiers that one player sends against one opponent's castle in a
 * bingo battle round. Init stores both castles, the planned action and the bingo count. Create
 * then spawns the soldiers in rings, sized from that count and the player's bingo skills. The
 * battle controller calls the phase methods in order: Go, Attack1, Attack3 for castle assaults,
 * Attack2, Attack3 for wins, Attack4, and finally Withdrawal or Win0 and Win1; each phase acts
 * only for the actions it concerns. Update cycles the attack effect clips and plays footsteps
 * while the walk flag is set.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Fw.Systems.Util;
using System.Collections.Generic;

namespace Bingo
{
    /// <summary>
    /// 兵士の小分け隊を管理する
    /// </summary>
    /// <remarks>兵士をいくつかまとめた隊を管理する。</remarks>
    public class BingoPlattonController : MonoBehaviour
    {
        /// <summary>
        /// 兵士の小分け隊の動作の目的
        /// </summary>
        public enum PLATTON_ACTION
        {
            /// <summary>城攻め</summary>
            CASTLE,
            /// <summary>勝ち</summary>
            PLATTON_WIN,
            /// <summary>負け</summary>
            PLATTON_LOSS,
            /// <summary>引き分け（エフェクト有り）</summary>
            PLATTON_DRAW_EFFECT,
            /// <summary>引き分け（エフェクト無し）</summary>
            PLATTON_DRAW_NOEFFECT,
            /// <summary>すべて勝ち</summary>
            WIN
        }

        [SerializeField]
        private GameObject m_SoldierPrefab;
        [SerializeField]
        private GameObject m_AttackEffect;

        /// <summary>兵士のコントローラーリスト</summary>
        private List<BingoSoldierController> m_Soldiers;
        /// <summary>親の陣地コントローラー</summary>
        private BingoPlayerCastleController m_Parent;
        /// <summary>相手側の陣地コントローラー</summary>
        [HideInInspector]
        public BingoPlayerCastleController m_Enemy;


        /// <summary>隊の動作の目的</summary>
        private PLATTON_ACTION m_Action;
        /// <summary>ビンゴ数</summary>
        private int m_Bingo;
        /// <summary>エフェクト番号</summary>
        private int m_EffectNum;
        /// <summary>グローバルID</summary>
        private int m_GlobalId;
        /// <summary>兵士のアトラス</summary>
        private UIAtlas m_SoldierAtlas;

        /// <summary>
        /// True while the platoon is walking; Update plays a footstep every tenth frame only while
        /// this is set.
        /// </summary>
        private bool m_WalkSELoop;

        /// <summary>
        /// Frame counter incremented in Update, used only to space out the footsteps.
        /// </summary>
        private int m_Count;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="a_Parent">親の陣地コントローラー</param>
        /// <param name="a_Enemy">相手側の陣地コントローラー</param>
        /// <param name="a_Action">隊の動作の目的</param>
        /// <param name="a_Bingo">ビンゴ数</param>
        /// <returns>なし</returns>
        public void Init(int a_GlobalId, BingoPlayerCastleController a_Parent, BingoPlayerCastleController a_Enemy, PLATTON_ACTION a_Action, int a_Bingo, UIAtlas a_SoldierAtlas)
        {
            m_Action = a_Action;
            m_Parent = a_Parent;
            m_Enemy = a_Enemy;
            m_Bingo = a_Bingo;
            m_GlobalId = a_GlobalId;
            // Starting effect index. The clip number is (m_EffectNum % 3) + 1, so even global ids
            // start on clip 1 and odd ones on clip 2.
            m_EffectNum = m_GlobalId % 2;
            m_SoldierAtlas = a_SoldierAtlas;
            m_WalkSELoop = false;
            m_Count = 0;
            // A fresh list on every Init, so soldiers spawned by an earlier Create are no longer
            // tracked here.
            m_Soldiers = new List<BingoSoldierController>();
        }


        /// <summary>
        /// 兵士の小分け隊を生成する
        /// </summary>
        /// <returns>なし</returns>
        public IEnumerator Create()
        {
            // Charge doubles the soldier count if any BINGO_CHARGE skill has a positive state at
            // the same index. Attack-up adds each BINGO_ATTACK_UP skill's EffectParamA without
            // checking its state.
            int l_Charge = 1;
            int l_AttackUp = 0;

            Solnelix.MiniGames.GamePlayer l_player = BingoQuizSceneController.Instance.m_RecvData.Players[m_GlobalId];

            for (int i = 0; i < l_player.Avatar.Skills.Length; i++)
            {
                if (l_player.Avatar.Skills[i].EffectType == Solnelix.Models.SkillEffectType.BINGO_CHARGE)
                {
                    if (l_player.State.SkillState[i] > 0)
                    {
                        l_Charge = 2;
                    }
                }

                if (l_player.Avatar.Skills[i].EffectType == Solnelix.Models.SkillEffectType.BINGO_ATTACK_UP)
                {
                    l_AttackUp += l_player.Avatar.Skills[i].EffectParamA;
                }

            }

            
            // Example: bingo 2 with no skills gives (2+2)*1 = 4 soldiers; bingo 3 with charge
            // gives (2+3)*2 = 10. The result is then clamped to the range 3 to 10.
            int l_SoldierMax =(2 + m_Bingo + l_AttackUp) *l_Charge;

            if (l_SoldierMax < 3)
            {
                l_SoldierMax = 3;
            }else if(l_SoldierMax>10)
            {
                l_SoldierMax = 10;
            }

            // Soldiers per ring: up to 5 soldiers all share one ring, and above that each ring
            // holds half of them.
            int l_SoldierRot = l_SoldierMax;

            if (l_SoldierMax > 5)
            {
                l_SoldierRot = l_SoldierMax/2;
            }


            // Ring count uses integer division, so a total of 7 gives two rings of 3, six soldiers
            // in all, and 10 gives two rings of 5.
            int l_SoldierCircle = l_SoldierMax / l_SoldierRot;
            // Angle step between neighbouring soldiers on one ring, as passed to Radian_Vector2D;
            // fewer soldiers per ring means a wider step.
            float l_Radian = 4f / l_SoldierRot;


            for (int i = 0; i < l_SoldierCircle; i++)
            {
                for (int j = 0; j < l_SoldierRot; j++)
                {

                    GameObject l_Prefab = NGUITools.AddChild(gameObject, m_SoldierPrefab) as GameObject;
                    l_Prefab.transform.parent = gameObject.transform;
                    // Inner ring at radius 35; each further ring is shifted by half a step and
                    // sits 30 units further out, so its soldiers stand between those of the ring
                    // inside it.
                    l_Prefab.transform.localPosition = MathFunction.Radian_Vector2D(l_Radian * j + (l_Radian * 0.5f) * i) * (35f + 30f * i);

                    BingoSoldierController l_Soldier = l_Prefab.GetComponent<BingoSoldierController>();

                    l_Soldier.Init(m_GlobalId, m_SoldierAtlas);

                    m_Soldiers.Add(l_Soldier);
                }
            }


            for (int i = 0; i < m_Soldiers.Count; i++)
            {
                m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.WOLK);
            }
            // The effect stays hidden until Attack1 turns it on for winners or effect draws, and
            // Update only advances it while it is active.
            m_AttackEffect.SetActive(false);
            yield break;
        }

        /// <summary>
        /// 兵士の小分け隊を移動させる
        /// </summary>
        /// <returns>なし</returns>
        public void Go()
        {
            // Faces the enemy and starts footsteps. Castle assaulters walk 2 s to 80% of the way
            // toward the enemy castle, and fighting platoons walk 1 s to 45%, so two opposing
            // fighters stop just short of the midpoint.
            SetDirection(m_Enemy.transform.localPosition);
            m_WalkSELoop = true;

            //行くだけ（相手側の陣地の手前まで）
            if (m_Action == PLATTON_ACTION.CASTLE)
            {
                Transform obj = this.gameObject.transform;
                HOTween.To(obj, 2f, new TweenParms().Prop("localPosition", (m_Enemy.Get_Pos() - m_Parent.Get_Pos()) * 0.8f + m_Parent.Get_Pos()));
            }
            //戦いの場所ギリギリまで
            if (m_Action == PLATTON_ACTION.PLATTON_WIN || m_Action == PLATTON_ACTION.PLATTON_LOSS || m_Action == PLATTON_ACTION.PLATTON_DRAW_EFFECT || m_Action == PLATTON_ACTION.PLATTON_DRAW_NOEFFECT)
            {
                HOTween.To(this.gameObject.transform, 1f, new TweenParms().Prop("localPosition", (m_Enemy.Get_Pos() - m_Parent.Get_Pos()) * 0.45f + m_Parent.Get_Pos()));
            }
        }

        /// <summary>
        /// 兵士の小分け隊の戦闘動作をふるまう
        /// </summary>
        /// <returns>なし</returns>
        public IEnumerator Attack1()
        {
            // Starts the clash for fighting platoons; castle assaulters only turn to face the
            // enemy here.
            SetDirection(m_Enemy.transform.localPosition);

            //戦いの場所到着開始
            if (m_Action == PLATTON_ACTION.PLATTON_WIN)
            {
                m_WalkSELoop = false;
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.ATTACK2);
                }



                m_AttackEffect.SetActive(true);
                // The effect sits a tenth of the way toward the enemy, measured from the platoon's
                // own position.
                m_AttackEffect.transform.localPosition = (m_Enemy.Get_Pos() - m_Parent.Get_Pos()) * 0.1f;
                m_AttackEffect.GetComponent<Animation>().Play("SoldierAttackEffect" + ((m_EffectNum % 3) + 1).ToString("0"));
            }

            //戦いの場所到着開始
            if (m_Action == PLATTON_ACTION.PLATTON_LOSS || m_Action == PLATTON_ACTION.PLATTON_DRAW_EFFECT || m_Action == PLATTON_ACTION.PLATTON_DRAW_NOEFFECT)
            {
                m_WalkSELoop = false;
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.ATTACK2);
                }
            }
            //戦いの場所で死亡
            if (m_Action == PLATTON_ACTION.PLATTON_LOSS)
            {
                // Losers collapse one soldier every 0.1 s, after a 0.2 s pause.
                yield return new WaitForSeconds(0.2f);
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.DOWN);
                    yield return new WaitForSeconds(0.1f);
                }
            }

            if (m_Action == PLATTON_ACTION.PLATTON_DRAW_EFFECT || m_Action == PLATTON_ACTION.PLATTON_DRAW_NOEFFECT)
            {
                if (m_Action == PLATTON_ACTION.PLATTON_DRAW_EFFECT)
                {
                    m_AttackEffect.SetActive(true);
                    m_AttackEffect.transform.localPosition = (m_Enemy.Get_Pos() - m_Parent.Get_Pos()) * 0.1f;
                    m_AttackEffect.GetComponent<Animation>().Play("SoldierAttackEffect" + ((m_EffectNum % 3) + 1).ToString("0"));
                }
                // After a random 0.1–0.5 s delay, the soldiers fall over four seconds in total,
                // for example 0.8 s apart with 5 soldiers.
                yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.DOWN);
                    yield return new WaitForSeconds(4f / m_Soldiers.Count);
                }
                // Only the platoon that showed the effect hides it again.
                if (m_Action == PLATTON_ACTION.PLATTON_DRAW_EFFECT && m_AttackEffect != null)
                {
                    m_AttackEffect.SetActive(false);
                    m_AttackEffect.GetComponent<Animation>().Stop();
                }
            }

        }

        /// <summary>
        /// Winning platoons stop their effect and walk 0.9 s on to 80% of the way, the same point
        /// castle assaulters reached in Go.
        /// </summary>
        public void Attack2()
        {
            SetDirection(m_Enemy.transform.localPosition);

            //戦いの場所到着開始
            if (m_Action == PLATTON_ACTION.PLATTON_WIN)
            {
                m_AttackEffect.SetActive(false);
                m_AttackEffect.GetComponent<Animation>().Stop();
                m_WalkSELoop = true;

                //戻る（相手側を倒して、どれくらいのマスがすすめるかの演出）
                TweenParms l_tparam = new TweenParms().Prop("localPosition", (m_Enemy.Get_Pos() - m_Parent.Get_Pos()) * 0.8f + m_Parent.Get_Pos());
                Transform obj = this.gameObject.transform;
                HOTween.To(obj, 0.9f, l_tparam);
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.WOLK);
                }
            }

        }
        /// <summary>
        /// Called once per phase with the action that should strike now. A matching platoon stops
        /// walking, starts the enemy castle's damage animation, plays the attack animation and
        /// returns true.
        /// </summary>
        public bool Attack3(PLATTON_ACTION a_Action)
        {
            if (m_Action == a_Action)
            {
                m_WalkSELoop = false;
                m_Enemy.DamageAnimON();
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.ATTACK);
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// Applies one Damage call to the enemy castle, for castle assaulters and winners only;
        /// returning true tells the battle controller to check whether that castle is now lost.
        /// </summary>
        public bool Attack4()
        {
            //城を破壊する
            if (m_Action == PLATTON_ACTION.CASTLE || m_Action == PLATTON_ACTION.PLATTON_WIN)
            {
                m_WalkSELoop = false;
                m_Enemy.Damage();//ダメージを与える


                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.ATTACK);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Castle assaulters and winners walk back to their own castle in 1 s, while loser and draw
        /// platoons stay where they fell.
        /// </summary>
        public void Withdrawal()
        {
            //帰る
            if (m_Action == PLATTON_ACTION.CASTLE || m_Action == PLATTON_ACTION.PLATTON_WIN)
            {
                m_WalkSELoop = true;
                //戻る
                TweenParms l_tparam = new TweenParms().Prop("localPosition", m_Parent.Get_Pos());
                Transform obj = this.gameObject.transform;
                HOTween.To(obj, 1f, l_tparam);
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.WOLK);
                    // Direction is taken from the platoon's position at the moment the return
                    // tween starts, and every call re-flips all soldiers.
                    SetDirection(m_Parent.Get_Pos());
                }
            }

        }

        
        /// <summary>
        /// Regroups the winner: the platoon returns to its castle while each soldier heads to its
        /// own slot at radius 100 around the platoon. a_Num is the running soldier index across the
        /// winner's platoons, and the advanced index is returned. All platoons of one castle were
        /// created with the same bingo count and player, so they hold equal soldier counts; with 3
        /// platoons of 4 soldiers the pitch is 4/12 and indices run 0 to 11.
        /// </summary>
        public int Win0(int a_PlattonNum,int a_Num)
        {
            float RotPitch = 4.0f / (a_PlattonNum * m_Soldiers.Count);
            TweenParms l_tparam = new TweenParms().Prop("localPosition", m_Parent.Get_Pos());
            Transform obj = this.gameObject.transform;
            HOTween.To(obj, 1f, l_tparam);
            
            for (int i = 0; i < m_Soldiers.Count; i++)
            {
                TweenParms l_tparam2 = new TweenParms().Prop("localPosition", MathFunction.Radian_Vector2D(RotPitch * a_Num) * 100);
                Transform obj2 = m_Soldiers[i].gameObject.transform;
                HOTween.To(obj2, 1f, l_tparam2);

                m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.WOLK);
                SetDirection(m_Parent.Get_Pos());
                a_Num++;
            }
            return a_Num;
           
        }
        /// <summary>
        /// Stops the footsteps and switches every soldier to the stop animation.
        /// </summary>
        public void WinStop()
        {
            m_WalkSELoop = false;

            for (int i = 0; i < m_Soldiers.Count; i++)
            {
                m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.STOP);
            }
        }
        /// <summary>
        /// Stops the footsteps and plays the win animation, with soldiers facing their home castle.
        /// </summary>
        public void Win1()
        {
            m_WalkSELoop = false;
            for (int i = 0; i < m_Soldiers.Count; i++)
            {
                m_Soldiers[i].SetAnim(BingoSoldierController.SOLDIER_ANIM.WIN);
                SetDirection(m_Parent.Get_Pos());
            }
        }


        /// <summary>
        /// Advances the frame counter every frame, whether or not the platoon is moving.
        /// </summary>
        void Update()
        {

            m_Count++;

            //エフェクトが終わったら、次のエフェクトを流す
            if (m_AttackEffect.activeSelf)
            {
                // When the current clip ends, the index advances and the next clip plays with an
                // attack sound, cycling through clips 1, 2 and 3.
                if (!m_AttackEffect.GetComponent<Animation>().IsPlaying("SoldierAttackEffect" + ((m_EffectNum % 3) + 1).ToString("0")))
                {
                    m_EffectNum++;
                    if (SoundManager.Instance != null)
                        SoundManager.Instance.PlaySE("Sound/SE/se_bingo_attack");

                    m_AttackEffect.GetComponent<Animation>().Play("SoldierAttackEffect" + ((m_EffectNum % 3) + 1).ToString("0"));
                }
            }

            //動いている間は足音をならす
            if (m_WalkSELoop)
            {
                if (m_Count % 10 == 0)
                {
                    if (SoundManager.Instance != null)
                        SoundManager.Instance.PlaySE("Sound/SE/se_bingo_walk");
                }
            }

        }

        /// <summary>
        /// 向きを変える
        /// </summary>
        /// <param name="a_pos">目標のポジション</param>
        /// <returns>なし</returns>
        public void SetDirection(Vector3 a_pos)
        {
            if (a_pos.x < gameObject.transform.localPosition.x)
            {
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].gameObject.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else if (a_pos.x > gameObject.transform.localPosition.x)
            {
                for (int i = 0; i < m_Soldiers.Count; i++)
                {
                    m_Soldiers[i].gameObject.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
    }
}
