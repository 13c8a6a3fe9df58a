/*
 * Tweens a transform's localEulerAngles with HOTween by RotateX, RotateY and RotateZ. A tween
 * starts on Start when PlayAutomaticly is set, or on mouse down or mouse enter as m_EventTrigger
 * selects. returnObject first turns the object back by the offsets, so it ends at its starting
 * angles. moveObject turns forward from the current angles. zeroObject ignores the current angles
 * and targets the offsets themselves. onFinish runs from the completion handler when it is not
 * null.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace ZendeTra
{
    /// <summary>
    /// アニメーションの中でも回転を管轄してするクラスです
    /// </summary>
    public class UITweenRotateAnimation : MonoBehaviour
    {
        enum EventTrigger
        {
            Start,
            OnMouseDown,
            OnMouseEnter,
        }

        public enum AnimationMode
        {
            returnObject,
            moveObject,
            zeroObject
        }

        [SerializeField] public float RotateX = 0f;
        [SerializeField] public float RotateY = 0f;
        [SerializeField] public float RotateZ = 360f;
        [SerializeField] public float AnimationTime = 0.6f;
        [SerializeField] public float DelayTime = 1f;
        [SerializeField] public int LoopNum = 1;

        [SerializeField] public EaseType EaseType;
        [SerializeField] public AnimationMode m_AnimationMode;
        [SerializeField] private EventTrigger m_EventTrigger;
        [SerializeField] public bool PlayAutomaticly = true;
        [SerializeField] public LoopType LoopType;

        /// <summary>
        /// Passed as onFinish by the triggers; read at the moment each rotation starts.
        /// </summary>
        public System.Action CallBack;

        void Start()
        {
            if (m_EventTrigger == EventTrigger.Start && PlayAutomaticly)
            {
                EaseSlideAnimation(RotateX, RotateY, RotateZ, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        void OnMouseDown()
        {
            if (m_EventTrigger == EventTrigger.OnMouseDown)
            {
                EaseSlideAnimation(RotateX, RotateY, RotateZ, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        void OnMouseEnter()
        {
            if (m_EventTrigger == EventTrigger.OnMouseEnter)
            {
                EaseSlideAnimation(RotateX, RotateY, RotateZ, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        public void EaseSlideAnimation(float xValue, float yValue,float zValue, float time, float delay, EaseType easeMode, System.Action onFinish = null)
        {
            if (m_AnimationMode == AnimationMode.returnObject)
            {
                // Unity reads Euler angles back in the range 0–360. With z at 30 and a RotateZ of
                // 90, this sets -60, which reads back as 300. The target below is then 390, a
                // 90-degree turn that ends at the starting orientation.
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x - xValue, transform.localEulerAngles.y - yValue, transform.localEulerAngles.z - zValue);
            }
            else if (m_AnimationMode == AnimationMode.moveObject)
            {

            }

            // In moveObject mode, z at 30 with a RotateZ of 360 gives 390, a full turn.
            var vEulerAngle = new Vector3(transform.localEulerAngles.x + xValue, transform.localEulerAngles.y + yValue, transform.localEulerAngles.z + zValue);
            if (m_AnimationMode == AnimationMode.zeroObject)
            {
                // Replaces the target computed above. With the defaults, the target is (0,0,360),
                // whatever the current angles are.
                vEulerAngle = new Vector3(0f + xValue, 0f + yValue, 0f + zValue);
            }

            // The tween goes to the absolute angle target, so a turn of 360 ends at the same
            // orientation it started from.
            HOTween.To(transform, time,
                new TweenParms()
                    .Prop("localEulerAngles", vEulerAngle)
                    .Ease(easeMode)
                    .Delay(delay)
                    .Loops(LoopNum, LoopType)
                    .OnComplete((() =>
                    {
                        if (onFinish != null)
                        {
                            onFinish();
                        }
                    }))

            );

        }

    }
}
