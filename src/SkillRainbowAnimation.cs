/*
 * Hooks for a rainbow skill animation: Play starts the particle system, PopBlock calls
 * PlayerController.SkillPopBlock, and AnimationComplete ends the skill through
 * PlayerController.SkillStop.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class SkillRainbowAnimation : MonoBehaviour
    {
        public ParticleSystem pst;

        public void Play()
        {
            pst.Play();
        }

        /// <summary>
        /// アニメーション終了時のスキル終了
        /// </summary>
        public void AnimationComplete()
        {
            PlayerController.Instance.SkillStop();
        }

        public void PopBlock()
        {
            PlayerController.Instance.SkillPopBlock();
        }
    }
}
