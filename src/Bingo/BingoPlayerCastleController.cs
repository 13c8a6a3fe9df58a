/*
 * Shows one player's castle in the bingo battle. Its colour comes from the player's global id 0 to
 * 3, and its sprite switches to a damaged or broken version as that player's HP gauge drops.
 * Init() hides the status and effects and collapses the castle to zero scale, and Init(int)
 * assigns the id and tweens it up to full size. Damage copies the received HP into the shared
 * gauge before refreshing the sprite. DamageAnimON and DamageAnimOFF toggle a flag that Update
 * reads each frame to loop shake and hit effects. Platoons created for attacks are kept in
 * m_Platton until StatusOFF destroys them.
 */
namespace Bingo
{
    using Holoville.HOTween;
    using Holoville.HOTween.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Solnelix.Models;
    using Solnelix.MiniGames;

    public class BingoPlayerCastleController : MonoBehaviour
    {
        [SerializeField]
        private UISprite m_Castle;
        [SerializeField]
        private GameObject m_Status;
        [SerializeField]
        private UISprite m_Balloon;
        [SerializeField]
        private GameObject m_Army, m_PlattonPrefab;

        [SerializeField]
        private GameObject m_Broken1Effect, m_Broken2Effect;
        [SerializeField]
        private GameObject m_BrokenEffect, m_DefenderEffect;
        /// <summary>
        /// Holds the platoons spawned by CreatePlatton; StatusOFF destroys every entry and empties
        /// the list.
        /// </summary>
        [HideInInspector]
        public List<BingoPlattonController> m_Platton;
        /// <summary>
        /// Player slot 0 to 3; it selects the colour sprites and indexes both the player status
        /// array and the received player array.
        /// </summary>
        [HideInInspector]
        public int m_Globalid;
        /// <summary>
        /// While true, Update keeps the castle shaking and keeps starting hit effects.
        /// </summary>
        private bool BrokenFlg;

       

        public Vector3 Get_Pos()
        {
            // Returns a point 20 units below the castle's local position, so (100, 50, 0) gives
            // (100, 30, 0).
            return (base.gameObject.transform.localPosition + new Vector3(0f, -20f, 0f));
        }

        public void Init()
        {
            m_Status.SetActive(false);
            m_Broken1Effect.SetActive(false);
            m_Broken2Effect.SetActive(false);
            m_BrokenEffect.SetActive(false);
            BrokenFlg = false;
			
			// Zero scale hides the castle until Init(int) tweens it to full size over 0.8 seconds.
			gameObject.transform.localScale = new Vector3(0, 0, 0);
			
        }

        public void Init(int a_GlobalId)
        {
            
			m_Globalid = a_GlobalId;

            // Ids outside 0 to 3 leave the balloon sprite unchanged, and the same holds for each
            // colour switch in SpriteSetup.
            switch (m_Globalid)
            {
                case 0:
                    m_Balloon.spriteName = "bimgo_effectstatus_red";
                    break;

                case 1:
                    m_Balloon.spriteName = "bimgo_effectstatus_blue";
                    break;

                case 2:
                    m_Balloon.spriteName = "bimgo_effectstatus_purple";
                    break;

                case 3:
                    m_Balloon.spriteName = "bimgo_effectstatus_green";
                    break;
            }
            
			// Passing false always selects the undamaged sprite, whatever the current HP.
			SpriteSetup(false);
			
            m_DefenderEffect.SetActive(false);
            
			HOTween.To(gameObject.transform, 0.8f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)));

        }

        public void UISetup()
        {
			BingoQuizSceneController.Instance.m_Define.PlayerStatusPos(PLAYERSTATUS_TYPE.BINGO_BATTLE, m_Globalid, m_Status);
        }

        public void CreatePlatton(BingoPlayerCastleController a_enemy, BingoPlattonController.PLATTON_ACTION a_action, int a_Bingo, UIAtlas a_SoldierAtlas)
		{
			GameObject gO = NGUITools.AddChild(gameObject, m_PlattonPrefab);
			// AddChild creates the platoon under the castle, and it is then reparented into the
			// army container.
			gO.transform.parent = m_Army.transform;
			
			BingoPlattonController cnt = gO.GetComponent<BingoPlattonController>();
            // The platoon receives this castle as owner and the enemy castle as target, together
            // with the action, the bingo count and the soldier atlas.
            cnt.Init(m_Globalid, this, a_enemy, a_action, a_Bingo, a_SoldierAtlas);
			m_Platton.Add(cnt);
		}
		
									
        private void SpriteSetup(bool isHP)
        {
            // With isHP set, HP at or below zero picks the break2 sprite and effect, and HP at or
            // below half of max (50 or less when max is 100) picks break1. Higher HP, or isHP
            // false, keeps the normal sprite. This method never switches the break effects back
            // off.
            if (isHP && (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.GetHp() <= 0))
            {
                switch (m_Globalid)
                {
                    case 0:
                        m_Castle.spriteName = "bingo_castle_red_break2";
                        break;

                    case 1:
                        m_Castle.spriteName = "bingo_castle_blue_break2";
                        break;

                    case 2:
                        m_Castle.spriteName = "bingo_castle_purple_break2";
                        break;

                    case 3:
                        m_Castle.spriteName = "bingo_castle_green_break2";
                        break;
                }
                m_Broken2Effect.SetActive(true);
                m_Broken2Effect.GetComponent<Animation>().Play("CastleBrokenEffect2");
            }
            else if ((isHP && (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.GetHp() <= (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.m_MaxHp / 2))) && (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.GetHp() <= (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.m_MaxHp / 2)))
            {
                switch (m_Globalid)
                {
                    case 0:
                        m_Castle.spriteName = "bingo_castle_red_break1";
                        break;

                    case 1:
                        m_Castle.spriteName = "bingo_castle_blue_break1";
                        break;

                    case 2:
                        m_Castle.spriteName = "bingo_castle_purple_break1";
                        break;

                    case 3:
                        m_Castle.spriteName = "bingo_castle_green_break1";
                        break;
                }
                m_Broken1Effect.SetActive(true);
                m_Broken1Effect.GetComponent<Animation>().Play("CastleBrokenEffect1");
            }
            else
            {
                switch (m_Globalid)
                {
                    case 0:
                        m_Castle.spriteName = "bingo_castle_red";
                        break;

                    case 1:
                        m_Castle.spriteName = "bingo_castle_blue";
                        break;

                    case 2:
                        m_Castle.spriteName = "bingo_castle_purple";
                        break;

                    case 3:
                        m_Castle.spriteName = "bingo_castle_green";
                        break;
                }
            }
        }

        private void Update()
        {
            if (BrokenFlg)
            {
                if (!gameObject.GetComponent<Animation>().IsPlaying("CastleShake"))
                {
                    gameObject.GetComponent<Animation>().Play("CastleShake");
                }

                int c = 0;
                // Counts how many of the three damage clips are idle; c reaching 3 means none of
                // them is playing.
                for (int i = 0; i < 3; i++)
                {
                    if (!m_BrokenEffect.GetComponent<Animation>().IsPlaying("CastleDamageEffect" + (i + 1).ToString("0")))
                    {
                        c++;
                    }
                }
                if (c == 3)
                {
                    // The integer overload of Random.Range excludes the upper bound, so this picks
                    // clip 1, 2 or 3.
                    int i = UnityEngine.Random.Range(1, 4);
                    m_BrokenEffect.GetComponent<Animation>().Play("CastleDamageEffect" + i.ToString("0"));

                    if(SoundManager.Instance != null)
                    {
                        SoundManager.Instance.PlaySE("Sound/SE/se_bingo_attack");
                    }
                }
            }
        }

        public void Damage()
        {
            // The gauge is updated first because SpriteSetup reads the HP back from it.
            BingoQuizSceneController.Instance.m_Define.Update_PlayerHp(m_Globalid,
                BingoQuizSceneController.Instance.m_RecvData.Players[m_Globalid].State.CurrentHP, false);
            SpriteSetup(true);
        }

        public void DamageAnimON()
        {
            GamePlayer player = BingoQuizSceneController.Instance.m_RecvData.Players[m_Globalid];
            // Skills and SkillState are read with the same index. A positive state on a
            // BINGO_DEFENDER skill means that defence is active, and then no damage effect starts.
            for (int i = 0; i < player.Avatar.Skills.Length; i++)
            {
                if ((player.Avatar.Skills[i].EffectType == SkillEffectType.BINGO_DEFENDER) && (player.State.SkillState[i] > 0))
                {
                    return;
                }
            }
            m_BrokenEffect.SetActive(true);
            BrokenFlg = true;
        }

        public void DamageAnimOFF()
        {
            BrokenFlg = false;
        }

        public bool IsLoss()
        {
            // Reads the status gauge rather than the received data, so the result follows the last
            // Damage call.
            return (BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[m_Globalid].m_HPGauge.GetHp() <= 0);
        }

        public void StatusON()
        {
            // スケールを0にして表示
            Transform t = m_Status.transform;
            t.localScale = Vector3.zero;
            m_Status.SetActive(true);
            // 元のスケールにイージング
            HOTween.To(t, .3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

            GamePlayer player = BingoQuizSceneController.Instance.m_RecvData.Players[m_Globalid];
            // Pops in the defender effect if any defender skill is active, stopping at the first
            // match.
            for (int i = 0; i < player.Avatar.Skills.Length; i++)
            {
                if ((player.Avatar.Skills[i].EffectType == SkillEffectType.BINGO_DEFENDER) && (player.State.SkillState[i] > 0))
                {
                    m_DefenderEffect.SetActive(true);
                    m_DefenderEffect.GetComponent<Animation>().Play("PopIn");
                    break;
                }
            }
        }

        public IEnumerator StatusOFF()
        {
            // Platoons are destroyed before the status panel shrinks, so no soldiers remain once
            // it closes.
            for (int i = 0; i < m_Platton.Count; i++)
            {
                Destroy(m_Platton[i].gameObject);
            }
            m_Platton.Clear();

            // 現在のスケールから0までイージングしたら非表示
            Transform statusTrans = m_Status.transform;
            HOTween.To(statusTrans, .3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
            // The status object is deactivated 0.2 seconds after the shrink tween starts.
            yield return new WaitForSeconds(0.2f);
            m_Status.SetActive(false);

            GamePlayer l_player = BingoQuizSceneController.Instance.m_RecvData.Players[m_Globalid];
            // Plays PopOut on the defender effect under the same active-skill check that StatusON
            // uses for PopIn.
            for (int i = 0; i < l_player.Avatar.Skills.Length; i++)
            {
                if ((l_player.Avatar.Skills[i].EffectType == SkillEffectType.BINGO_DEFENDER) && (l_player.State.SkillState[i] > 0))
                {
                    m_DefenderEffect.GetComponent<Animation>().Play("PopOut");
                    break;
                }
            }
        }
    }
}
