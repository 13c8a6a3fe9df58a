/*
 * Drives a soldier's looping animation from a small state value. SetAnim picks and starts the clip
 * for the requested state, and Update restarts that clip whenever it stops, so run, attack and win
 * loop. DOWN is final: once it is set, SetAnim ignores every later request. After the down clip
 * ends, Update keeps stopping the Animation component so the soldier holds its last pose. Init
 * only assigns the given atlas to every child sprite.
 */
namespace Bingo
{
    using Holoville.HOTween;
    using Holoville.HOTween.Core;
    using System;
    using UnityEngine;

    public class BingoSoldierController : MonoBehaviour
    {
        [SerializeField]
        private UISprite[] m_Sprite;

        /// <summary>
        /// Stays empty until SetAnim first sets a clip name, and Update does nothing while it is
        /// empty.
        /// </summary>
        private string m_Animation = String.Empty;
        /// <summary>
        /// Starts at STOP, which Update has no case for, so nothing loops until SetAnim changes the
        /// state.
        /// </summary>
        private SOLDIER_ANIM m_Anim = SOLDIER_ANIM.STOP;
        public enum SOLDIER_ANIM
        {
            WOLK,
            ATTACK,
            ATTACK2,
            DOWN,
            WIN,
            STOP
        }

        private void Start()
        {
        }

        private void Update()
        {
            if ((m_Animation == String.Empty))
            {
                return;
            }
            switch (m_Anim)
            {
                case SOLDIER_ANIM.WOLK:
                    if (!gameObject.GetComponent<Animation>().IsPlaying("SoldierRun"))
                    {
                        gameObject.GetComponent<Animation>().Play("SoldierRun");
                    }
                    break;

                case SOLDIER_ANIM.ATTACK:
                    if (!gameObject.GetComponent<Animation>().IsPlaying("SoldierAttack"))
                    {
                        gameObject.GetComponent<Animation>().Play("SoldierAttack");
                    }

                    break;
                case SOLDIER_ANIM.ATTACK2:
                    if (!gameObject.GetComponent<Animation>().IsPlaying("SoldierAttack02"))
                    {
                        gameObject.GetComponent<Animation>().Play("SoldierAttack02");
                    }

                    break;
                case SOLDIER_ANIM.WIN:
                    if (!gameObject.GetComponent<Animation>().IsPlaying("SoldierWin"))
                    {
                        gameObject.GetComponent<Animation>().Play("SoldierWin");
                    }
                    break;

                case SOLDIER_ANIM.DOWN:
                    // Once the down clip has finished, the component is stopped so that no other
                    // clip plays over the fallen pose.
                    if (!gameObject.GetComponent<Animation>().IsPlaying("SoldierDown"))
                    {
                        gameObject.GetComponent<Animation>().Stop();
                    }
                    break;
            }
        }

        public void SetAnim(SOLDIER_ANIM a_animation)
        {
            if (gameObject == null)
            {
                return;
            }
            // A downed soldier cannot be switched to any other state, including STOP.
            if (m_Anim == SOLDIER_ANIM.DOWN) return;

            m_Anim = a_animation;

            switch (m_Anim)
            {
                case SOLDIER_ANIM.WOLK:
                    m_Animation = "SoldierRun";
                    gameObject.GetComponent<Animation>().Play(m_Animation);
                    break;

                case SOLDIER_ANIM.ATTACK:
                    m_Animation = "SoldierAttack";
                    gameObject.GetComponent<Animation>().Play(m_Animation);
                    break;
                case SOLDIER_ANIM.ATTACK2:
                    m_Animation = "SoldierAttack02";
                    gameObject.GetComponent<Animation>().Play(m_Animation);
                    break;

                case SOLDIER_ANIM.WIN:
                    m_Animation = "SoldierWin";
                    gameObject.GetComponent<Animation>().Play(m_Animation);
                    break;

                case SOLDIER_ANIM.DOWN:
                    gameObject.GetComponent<Animation>().Stop();
                    m_Animation = "SoldierDown";
                    gameObject.GetComponent<Animation>().Play(m_Animation);
                    break;

                // STOP halts playback and returns without changing m_Animation, so the old clip
                // name remains, but Update has no STOP case and does not restart it.
                case SOLDIER_ANIM.STOP:
                    gameObject.GetComponent<Animation>().Stop();
                    return;
            }
        }

        public void Init(int type, UIAtlas a_SoldierAtlas)
        {
			for (int i = 0; i < m_Sprite.Length; i++) {
				m_Sprite[i].atlas = a_SoldierAtlas;
			}
        }
    }
}
