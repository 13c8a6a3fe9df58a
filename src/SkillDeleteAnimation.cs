/*
 * Hooks for a delete skill animation: Play starts the particle system, DeleteBlock passes the
 * serialized target point to PlayerController.DeleteBlock, and AnimationComplete ends the skill
 * through PlayerController.SkillStop.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class SkillDeleteAnimation : MonoBehaviour
    {
        public ParticleSystem pst;

        [SerializeField]
        private GameObject _targetPoint;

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
        public void DeleteBlock()
        {
            PlayerController.Instance.DeleteBlock(_targetPoint);
        }
    }
}
