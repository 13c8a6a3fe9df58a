/*
 * Tweens a transform's localScale with HOTween. The tween starts on Start when m_PlayAutomatic is
 * set, or on mouse down or mouse enter, whichever m_EventTrigger selects. Start records the
 * initial scale in ScaleFacter. EaseSlideAnimation grows the scale from the recorded value by the
 * offsets, or tweens it back to that value when the current scale differs from it. In returnObject
 * mode the scale is first reduced by the offsets, so the tween rises back to the recorded scale.
 */
using UnityEngine;
using Holoville.HOTween;

namespace ZendeTra
{
    /// <summary>
    /// Scaleのアニメーションを管轄したクラス
    /// </summary>
    public class UITweenScaleAnimation : MonoBehaviour
    {

        public enum EventTrigger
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

        [SerializeField] public float ScaleX = 2f;
        [SerializeField] public float ScaleY = 2f;
        [SerializeField] public float AnimationTime = 0.6f;
        [SerializeField] public float DelayTime = 1f;
        [SerializeField] public int LoopNum = 1;

        [SerializeField] public EaseType EaseType;
        [SerializeField] public AnimationMode m_AnimationMode;
        [SerializeField] public EventTrigger m_EventTrigger;
        [SerializeField] public bool m_PlayAutomatic = true;
        [SerializeField] public LoopType LoopType;
        /// <summary>
        /// Passed as onFinish by the trigger methods; its value is read at the moment the animation
        /// starts.
        /// </summary>
        public System.Action CallBack = null;

        public bool PlayAnimation;

        /// <summary>
        /// Scale captured in Start; it is the value both modes return to.
        /// </summary>
        public Vector3 ScaleFacter;

        void Start()
        {
            ScaleFacter = transform.localScale;

            if (m_EventTrigger == EventTrigger.Start && m_PlayAutomatic)
            {
                EaseSlideAnimation(ScaleX, ScaleY, AnimationTime, DelayTime, EaseType,CallBack);
            }
        }

        void OnMouseDown()
        {
            if (m_EventTrigger == EventTrigger.OnMouseDown)
            {
                EaseSlideAnimation(ScaleX, ScaleY, AnimationTime, DelayTime, EaseType,CallBack);
            }
        }

        void OnMouseEnter()
        {
            if (m_EventTrigger == EventTrigger.OnMouseEnter)
            {
                EaseSlideAnimation(ScaleX, ScaleY, AnimationTime, DelayTime, EaseType,CallBack);
            }
        }

        public void EaseSlideAnimation(float xValue, float yValue, float time, float delay, EaseType easeMode, System.Action onFinish = null)
        {
            var setPosition = this.gameObject.transform.localPosition;
            if (m_AnimationMode == AnimationMode.returnObject)
            {
                // Example: scale (1,1,1) with ScaleX and ScaleY of 2 becomes (-1,-1,0), which
                // differs from ScaleFacter, so the tween goes back to (1,1,1).
                transform.localScale=new Vector3(transform.localScale.x-xValue,transform.localScale.y-yValue,0);
            }
            else if (m_AnimationMode == AnimationMode.moveObject)
            {
				
            }

			Vector3 toFactor;
			// In moveObject mode, a first call from (1,1,1) targets (3,3,0). A later call from
			// (3,3,0) finds a different scale and targets (1,1,1) again, so repeated calls
			// alternate between growing and returning. Unity's Vector3 equality is approximate.
			if(ScaleFacter==transform.localScale){
				toFactor = new Vector3(transform.localScale.x + xValue, transform.localScale.y + yValue, 0);

			}else{
				toFactor=ScaleFacter;
			}



            // The target is an absolute scale. onFinish is called from the completion handler only
            // when it is not null.
            HOTween.To(transform, time,
                new TweenParms()
				.Prop("localScale",toFactor)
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
