/*
 * Thanks popup that shows a thank count and friend points. OnSet saves the back-key state and
 * disables it, reads both numbers and formats the message. Start grows the base from 0.2 to full
 * size over 0.3 s. The OK tap shrinks it to zero, then closes with Ok and restores the back key.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	public class ThankPopupController : PopupBase
	{
		#region SERIALIZE_FIELDS
		[SerializeField]
		protected GameObject m_Base;

		[SerializeField]
		protected Camera m_Camera;

		[SerializeField]
		protected UILabel m_Message;

		[SerializeField]
		protected GameObject m_PointSprite;

		[SerializeField]
		protected GameObject m_CointSprite;

		#endregion

		#region OVERRIDE
		public override void Config (int baseCameraDepth, Vector3 position)
		{
			// Adds the base depth as an offset rather than replacing the camera's depth.
			this.m_Camera.depth += baseCameraDepth;
			this.transform.localPosition = position;
		}

		public override void OnSet (object data)
		{
			this.m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
			GlobalUIController.Instance.EnableBackKey = false;

			// The payload must be a Dictionary<string, int> holding both "ThanksNumber" and
			// "FriendPoint". Any other type gives null, and the next line then throws.
			var o = data as Dictionary<string, int>;
			var thankNumber = o ["ThanksNumber"];
			var friendPoint = o ["FriendPoint"];
			this.m_Message.text = global::Solnelix.SR.MissionPopupThankMsg(thankNumber, friendPoint);
		}
		#endregion

		#region UNITY_CALLBACK
		protected void Start ()
		{
			m_Base.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
			HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		}
		#endregion

		#region ON_EVENT_UI
		public void OnOKTap ()
		{
            HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
            {
				this.Close (Beltelio.UI.CloseType.Ok);
				// The back key is restored only after closing, so it stays disabled through the
				// whole closing animation.
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			}));
		}
		#endregion
	}
}
