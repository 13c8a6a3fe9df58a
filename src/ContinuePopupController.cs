/*
 * Two-button popup that asks the player to continue or give up. OnSet takes the two callbacks from
 * a dictionary, and Start grows the background from 0.2 to full scale. Either button runs its
 * callback at once, then shrinks the background and closes with CloseType.Ok when the shrink
 * completes. So the caller learns the choice before the popup disappears.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;


namespace ZendeTra {
    class ContinuePopupController : PopupBase {
        [SerializeField]
        protected GameObject m_Background;
        [SerializeField]
        protected Camera m_Camera;
        [SerializeField]
        protected UIButton btnGiveup;
        [SerializeField]
        protected UIButton btnContinue;
    
        Action _onGiveupCallback;
        Action _onContinueCallback;
    
        protected override void Initialize() {
            EventDelegate.Add(btnGiveup.onClick, OnClickGiveup);
            EventDelegate.Add(btnContinue.onClick, OnClickContinue);
        }
    
        public override void Config(int baseCameraDepth, Vector3 position) {
            // The base depth is added to the camera's current depth, so a second call would add it
            // again.
            m_Camera.depth += baseCameraDepth;
            transform.localPosition = position;
        }
    
        public override void OnSet(object data) {
            var dic = data as Dictionary<string, object>;
            // A missing key, or a value that isn't an Action, leaves that callback null; the
            // button then only animates and closes.
            if (dic.ContainsKey("continue_callback")) {
                _onContinueCallback = dic["continue_callback"] as Action;
            }
            if (dic.ContainsKey("giveup_callback")) {
                _onGiveupCallback = dic["giveup_callback"] as Action;
            }
        }
    
        void Start() {
            m_Background.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            HOTween.To(m_Background.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        }
    
        void OnClickGiveup() {
            // The callback runs before the shrink tween starts, not after the popup has closed.
            if (_onGiveupCallback != null) {
                _onGiveupCallback();
            }
            HOTween.To(m_Background.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() => {
                Close(Beltelio.UI.CloseType.Ok);
            }));
        }
    
        void OnClickContinue() {
            if (_onContinueCallback != null) {
                _onContinueCallback();
            }
            HOTween.To(m_Background.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() => {
                Close(Beltelio.UI.CloseType.Ok);
            }));
        }
    }
}
