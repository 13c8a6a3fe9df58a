/*
 * Relays the end of the ready-go animation to the ReadyGoController on this object's parent, which
 * must carry one.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class ReadyGoAnimationController : MonoBehaviour
    {
        /// <summary>
        /// アニメーション終了時
        /// </summary>
        public void AnimationComplete()
        {
            transform.parent.GetComponent<ReadyGoController>().AnimationComplete();
        }
    }
}
