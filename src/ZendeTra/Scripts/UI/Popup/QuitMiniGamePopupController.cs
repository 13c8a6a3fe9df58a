/*
 * Asks whether to give up or continue a mini game and runs the matching caller callback.
 * Initialize publishes the instance through a static property and wires both buttons. OnSet takes
 * optional callbacks from the data dictionary. Each button handler runs once, because a shared
 * flag blocks later taps. The callback runs right away, and the popup shrinks and closes
 * afterwards. OnDestroy clears the static instance.
 */
using Holoville.HOTween;
using Beltelio.UI;
using UnityEngine;
using System;

namespace ZendeTra
{
	public class QuitMiniGamePopupController : PopupBase
	{
		public UIButton btnGiveup;
		public UIButton btnContinue;
        public GameObject bkgr;
        public Camera cam;

		/// <summary>
		/// Points at the live popup from Initialize until OnDestroy, for code that needs to reach
		/// it.
		/// </summary>
		public static QuitMiniGamePopupController Instance { get; protected set; }
        
        private Action _onGiveupCallback;
        private Action _onContinueCallback;
        /// <summary>
        /// Filled from "is_destroy" in OnSet; nothing in this class calls it.
        /// </summary>
        private Action _isDestroy;

        /// <summary>
        /// True until either button is pressed; it keeps both buttons from acting twice.
        /// </summary>
        private bool flg;
        private GameObject m_Parent;
		
		protected override void Initialize()
		{
			Instance = this;
			// Button handlers are attached here in code, so they must not also be assigned in the
			// inspector, or each tap would run twice.
			EventDelegate.Add(btnGiveup.onClick, OnClickGiveup);
			EventDelegate.Add(btnContinue.onClick, OnClickContinue);
            flg = true;
		}

		public override void Config(int baseCameraDepth, Vector3 position)
		{
			transform.localPosition = position;
            cam.depth += baseCameraDepth;
        }

		public override void OnSet(object data)
		{
            var hDic = data as System.Collections.Generic.Dictionary<string, object>;
            // All three callbacks are optional; a missing key leaves that field null, and its
            // button simply closes the popup.
            if (hDic.ContainsKey("continue_callback"))
            {
                _onContinueCallback = hDic["continue_callback"] as Action;
            }
            if (hDic.ContainsKey("giveup_callback"))
            {
                _onGiveupCallback = hDic["giveup_callback"] as Action;
            }
            if (hDic.ContainsKey("is_destroy"))
            {
                _isDestroy = hDic["is_destroy"] as Action;
            }
		}

        private void Start()
        {
            bkgr.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
            // Grows the background from 0.2 to full size over 0.3 seconds.
            HOTween.To(bkgr.transform, 0.3f,
                       new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
        }

		private void OnClickGiveup()
		{
            if (!flg) return;//action multiple times
            flg = false;

		    // The callback runs before the shrink animation starts, so the caller acts while the
		    // popup is still visible.
		    if (_onGiveupCallback != null)
		        _onGiveupCallback();

            HOTween.To(bkgr.transform, 0.3f, new TweenParms().
               Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).
               OnComplete(() =>
                          {
                              Close(CloseType.Ok);
                          }));
		}

		private void OnClickContinue()
		{
            if (!flg) return;//action multiple times
            flg = false;

		    // Mirrors the give-up path: continue callback first, then shrink and close.
		    if (_onContinueCallback != null)
		        _onContinueCallback();

            HOTween.To(bkgr.transform, 0.3f, new TweenParms().
               Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).
               OnComplete(() =>
                          {
                              Close(CloseType.Ok);
                          }));
		}

        private void OnDestroy()
        {
            // Clears the static reference so that nothing reaches a destroyed popup through it.
            Instance = null;
        }
	}
}
