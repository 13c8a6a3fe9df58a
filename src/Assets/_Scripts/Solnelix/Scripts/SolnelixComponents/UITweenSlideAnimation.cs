/*
 * Slides a transform's localPosition with HOTween by MoveX and MoveY. A slide starts on Start when
 * m_PlayAutomatic is set, or on mouse down or mouse enter as m_EventTrigger selects, or through
 * the public parameterless wrappers. EaseSlideAnimation moves forward by the offsets. In
 * returnObject mode it first jumps back by the offsets, so the slide ends where the object was.
 * ReverseEaseSlideAnimation moves back by the offsets. EaseSlideAnimationReset also puts the
 * object back at its saved position on completion. Each method clears OnFinishAnimation when it
 * starts and sets it again on completion, and every target has z set to 0.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Security.Cryptography.X509Certificates;

namespace ZendeTra
{
    /// <summary>
    /// Moveを管轄したクラス
    /// </summary>
    public class UITweenSlideAnimation : MonoBehaviour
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
        }

        [SerializeField] public float MoveX = 400f;
        [SerializeField] public float MoveY = 0f;
        [SerializeField] public float AnimationTime = 0.6f;
        [SerializeField] public float DelayTime = 1f;
        [SerializeField] public int LoopNum = 1;
        [SerializeField] private bool m_PlayAutomatic = true;
        [SerializeField] public EaseType EaseType;
        [SerializeField] public AnimationMode m_AnimationMode;
        [SerializeField] private EventTrigger m_EventTrigger;
        [SerializeField] public LoopType LoopType;

        /// <summary>
        /// Cleared when a slide starts and set back to true in the slide's completion handler, so
        /// callers can poll it to see whether a slide is running.
        /// </summary>
        public bool OnFinishAnimation = true;
        /// <summary>
        /// Passed as onFinish by the triggers and wrappers, and read at the moment each slide
        /// starts.
        /// </summary>
        public System.Action CallBack = null;

        void Start()
        {
            if (m_EventTrigger == EventTrigger.Start && m_PlayAutomatic)
            {
                EaseSlideAnimation(MoveX, MoveY, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        void OnMouseDown()
        {
            Debug.Log("OnMouseDown");
            if (m_EventTrigger == EventTrigger.OnMouseDown)
            {
                EaseSlideAnimation(MoveX, MoveY, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        void OnMouseEnter()
        {
            Debug.Log("OnMouseEnter");

            if (m_EventTrigger == EventTrigger.OnMouseEnter)
            {
                EaseSlideAnimation(MoveX, MoveY, AnimationTime, DelayTime, EaseType, CallBack);
            }
        }

        /// <summary>
        /// This function can play animation.
        /// </summary>
        public void OnEaseSlideAnimation()
        {
            // Same as the Start, mouse-down and mouse-enter triggers, but callable directly, for
            // example from a UI event.
            EaseSlideAnimation(MoveX, MoveY, AnimationTime, DelayTime, EaseType, CallBack);
        }

        /// <summary>
        /// This function can Reverse slide  animation.
        /// </summary>
        public void OnReverseEaseSlideAnimation()
        {
            ReverseEaseSlideAnimation(MoveX, MoveY, AnimationTime, DelayTime, EaseType, CallBack);
        }

        /// <summary>
        /// Next callback on finish this function animation 
        /// it will return gameObject to start position.
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <param name="time"></param>
        /// <param name="delay"></param>
        /// <param name="easeMode"></param>
        /// <param name="onFinish"></param>
        public void EaseSlideAnimationReset(float xValue, float yValue, float time, float delay, EaseType easeMode, System.Action onFinish = null)
        {
            OnFinishAnimation = false;

            // Saved before the returnObject jump so the completion handler can restore this exact
            // position.
            var StartPositionX = transform.localPosition.x;
            var StartPositionY = transform.localPosition.y;

            if (m_AnimationMode == AnimationMode.returnObject)
            {
                // Example: starting at (100,0) with an x offset of 400, the object jumps to
                // (-300,0) and the slide then targets (100,0).
                transform.localPosition = new Vector3(transform.localPosition.x - xValue, transform.localPosition.y - yValue, 0);
            }
            else if (m_AnimationMode == AnimationMode.moveObject)
            {

            }
            // The target is computed from the position after any jump. In moveObject mode, a slide
            // from (100,0) targets (500,0).
            var vPosition = new Vector3(transform.localPosition.x + xValue, transform.localPosition.y + yValue, 0);
            HOTween.To(transform, time,
                new TweenParms()
                    .Prop("localPosition", vPosition)
                    .Ease(easeMode)
                    .Delay(delay)
                    .Loops(LoopNum, LoopType)
                    .OnComplete((() =>
                    {
                        if (onFinish != null)
                        {
                            onFinish();

                        }

                        // Runs after onFinish, so the callback still sees the slide's end
                        // position. The object is then put back at the saved start with z set to
                        // 0; in moveObject mode this undoes the whole slide.
                        transform.localPosition = new Vector3(StartPositionX, StartPositionY, 0);
                        OnFinishAnimation = true;
                    }))

            );
        }

        /// <summary>
        /// This function will not return object to his position
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <param name="time"></param>
        /// <param name="delay"></param>
        /// <param name="easeMode"></param>
        /// <param name="onFinish"></param>
        public void EaseSlideAnimation(float xValue, float yValue, float time, float delay, EaseType easeMode, System.Action onFinish = null)
        {
            OnFinishAnimation = false;

            if (m_AnimationMode == AnimationMode.returnObject)
            {
                // After this jump, the forward slide ends at the pre-call x and y, for example
                // (-300,0) to (100,0) for an offset of 400.
                transform.localPosition = new Vector3(transform.localPosition.x - xValue, transform.localPosition.y - yValue, 0);
            }
            else if (m_AnimationMode == AnimationMode.moveObject)
            {

            }
            // The target is absolute, so calling again after completion slides a further offset
            // from the new position.
            var vPosition = new Vector3(transform.localPosition.x + xValue, transform.localPosition.y + yValue, 0);
            HOTween.To(transform, time,
                new TweenParms()
                    .Prop("localPosition", vPosition)
                    .Ease(easeMode)
                    .Delay(delay)
                    .Loops(LoopNum, LoopType)
                    .OnComplete((() =>
                    {
                        if (onFinish != null)
                        {
                            onFinish();
                        }

                        // Set only after onFinish returns, so the flag is still false while the
                        // callback runs.
                        OnFinishAnimation = true;
                    }))

            );
        }

        public void ReverseEaseSlideAnimation(float xValue, float yValue, float time, float delay, EaseType easeMode, System.Action onFinish = null)
        {
            Debug.Log(this.gameObject.name + "ReverseEaseSlideAnimation");

            OnFinishAnimation = false;

            // Both mode branches are empty, so the mode has no effect here.
            if (m_AnimationMode == AnimationMode.returnObject)
            {
            }
            else if (m_AnimationMode == AnimationMode.moveObject)
            {

            }
            // Subtracts the offsets from the current position; from (100,0) with an x offset of
            // 400 the target is (-300,0).
            var vPosition = new Vector3(transform.localPosition.x - xValue, transform.localPosition.y - yValue, 0);
            HOTween.To(transform, time,
                new TweenParms()
                    .Prop("localPosition", vPosition)
                    .Ease(easeMode)
                    .Delay(delay)
                    .Loops(LoopNum, LoopType)
                    .OnComplete((() =>
                    {
                        if (onFinish != null)
                        {
                            onFinish();
                        }

                        OnFinishAnimation = true;
                    }))

            );
        }



    }
}
