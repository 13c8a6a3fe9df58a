using UnityEngine;
using Beltelio.UI;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

namespace ZendeTra
{
	/// <summary>
	/// 法令表記・規約などの長文を表示するポップアップ（Title, Content, Callback）
	/// </summary>
	public class CommonCompliancePopup : PopupBase
	{
		public enum ComplianceType
		{
			Finance,
			SpecialGoods,
			CouponHelp,
			CouponCaution,
		}

		[SerializeField]
		private GameObject m_Base;
		[SerializeField]
		private Camera m_Camera;
		[SerializeField]
		private UILabel m_Title;
		[SerializeField]
		private UILabel m_Content;
		[SerializeField]
		private UIScrollView m_ScrollView;

		private Action m_Callback;

		public override void Config(int baseCameraDepth, Vector3 position)
		{
			m_Camera.depth += baseCameraDepth;
			transform.localPosition = position;
		}

		public override void OnSet(object data)
		{
			Init();

			var dictionary = data as Dictionary<string, object>;
			if (dictionary == null)
			{
				return;
			}
			object value;
			if (dictionary.TryGetValue("Title", out value))
			{
				m_Title.text = value as string;
			}
			if (dictionary.TryGetValue("Content", out value))
			{
				m_Content.text = value as string;
			}
			if (dictionary.TryGetValue("Callback", out value))
			{
				m_Callback = value as Action;
			}
		}

		void Start()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1.0f, false);
			m_ScrollView.ResetPosition();
			m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		public void OnCloseTap()
		{
			if (m_IsDone)
			{
				return;
			}
			m_IsDone = true;

			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
				.OnComplete(() =>
				{
					GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
					Close(CloseType.Ok);
					if (m_Callback != null)
					{
						m_Callback();
					}
				}));
		}
	}
}
