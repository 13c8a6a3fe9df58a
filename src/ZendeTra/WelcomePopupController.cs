/*
 * Shows a welcome popup that slides its background into place, stores an optional close callback
 * passed in through OnSet, and on the OK tap plays a sound, runs that callback and then closes
 * with CloseType.Ok.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using Solnelix.UI;
using Solnelix.Net;
using Beltelio;
using Beltelio.UI;
using Solnelix.Models;
using Solnelix.Consts;

namespace ZendeTra
{
	public class WelcomePopupController : PopupBase
	{
		[SerializeField]
		private UISprite m_TopTitle;
		
		[SerializeField]
		private UILabel m_Message;

		[SerializeField]
		private GameObject m_OkButton;

		[SerializeField]
		protected GameObject m_Background;

		[SerializeField]
		protected Camera m_Camera;

		private Action m_CloseCallback;

		private void Start()
		{
			// The background starts 320 units above its resting position and tweens back down to
			// it over 0.2 seconds.
			Vector3 position = m_Background.transform.localPosition;
			m_Background.transform.localPosition = position + Vector3.up * 320.0f;
			HOTween.To (m_Background.transform, 0.2f, new TweenParms ().Prop ("localPosition", position));
		}

		#region implemented abstract members of PopupBase

		public override void Config (int baseCameraDepth, Vector3 position)
		{
			// Adds to the camera's existing depth rather than replacing it, so each call raises
			// the depth again.
			this.m_Camera.depth += baseCameraDepth;
			this.transform.localPosition = position;
		}
		
		public override void OnSet (object data)
		{
			// Data is expected to be a Dictionary<string, object>; the "callback" entry is
			// optional and is kept only if it is an Action.
			Dictionary<string, object> param = data as Dictionary<string, object>;
			if (param.ContainsKey ("callback"))
			{
				m_CloseCallback = param ["callback"] as Action;
			}
		}

		#endregion	

		/// <summary>
		/// Raises the ok tap event.
		/// </summary>
		public void OnOkTap()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

			// The callback runs before Close, while the popup is still open.
			if (m_CloseCallback != null)
			{
				m_CloseCallback ();
			} 
			Close(CloseType.Ok);
		}
	}
}
