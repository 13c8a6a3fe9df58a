/*
 * Drives the avatar creation page. The navigation parameter decides whether Start restores a saved
 * avatar or builds a default one dressed in the first qualifying top and bottom. SetAvatar applies
 * each choice from the item lists to the avatar. OnOkTap saves the avatar and moves to
 * registration. For a new avatar the OK button starts disabled and is enabled by a SetAvatar call
 * once both a top and a bottom have been set. OnZoomTap toggles the avatar between normal and 1.3x
 * scale.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Beltelio.Data;
using Beltelio.UI;
using System.Linq;
using UnityEngine;
using Solnelix.Models;

namespace ZendeTra
{
	public class CreateAvatarSceneController : TorlaNorPage
	{

		[SerializeField]
		UISprite m_ZoomButton;

		[SerializeField]
		GameObject m_Avatar;

		[SerializeField]
		AvatarController m_AvatarController;

		[SerializeField]
		UIButton m_OkBtn;

		bool m_IsZoomIn;

		private bool m_LoadAvatar;

		bool m_IsBodyEquipmentOn;

		bool m_IsFootEquipmentOn;

		/// <summary>
		/// The cast only succeeds while this page is the current one. CAItemController checks that
		/// before calling SetAvatar.
		/// </summary>
		public static CreateAvatarSceneController Instance
		{
			get { return (CreateAvatarSceneController)TorlaNorPage.Instance; }
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			// The parameter is unboxed as bool: true restores the locally saved avatar, false
			// starts from the default.
			m_LoadAvatar = (bool)e.Parameter;
		}

		void Start()
		{

			SoundManager.Instance.PlayBGM ("Sound/BGM/bgm_mypage");

			if (m_LoadAvatar)
			{
				m_AvatarController.LoadAvatarFromLocal();
				m_OkBtn.enabled = true;
				m_OkBtn.SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				m_AvatarController.LoadAvatarDefault();
				// Uses the same filter as the top tab, but takes the first id in database order
				// without sorting. It may therefore differ from the top tab's first, highest-id
				// entry.
				var topList = GameDb.From<EquipmentData>()
									.GetDefaults(EquipmentType.Body)
									.Select(s => s.Id)
									.Where(s => s % 1000 != 0)
									.ToList();
				if (topList != null && topList.Count > 0)
				{
					SetAvatar(CAItemType.Top, topList[0]);
				}

				var bottomList = GameDb.From<EquipmentData>()
									.GetDefaults(EquipmentType.Foot)
									.Select(s => s.Id)
									.Where(s => s % 1000 != 0)
									.ToList();
				if (bottomList != null && bottomList.Count > 0)
				{
					SetAvatar(CAItemType.Bottom, bottomList[0]);
				}

				// This disables the button even after the default top and bottom were applied.
				// Because both flags are then already true, the next SetAvatar call of any type
				// enables it.
				m_OkBtn.enabled = false;
				m_OkBtn.SetState(UIButtonColor.State.Disabled, true);
			}
		}

		public void SetAvatar(CAItemType itemType, int id)
		{
			switch (itemType)
			{
				case CAItemType.Face:
					m_AvatarController.SetFace(id);
					break;
				case CAItemType.Hair:
					m_AvatarController.SetHair(id);
					break;
				case CAItemType.Top:
					m_AvatarController.SetBodyEquipment(id, 0);
					m_IsBodyEquipmentOn = true;
					break;
				case CAItemType.Bottom:
					m_AvatarController.SetFootEquipment(id);
					m_IsFootEquipmentOn = true;
					break;
			}

			// The flags never reset to false, so once both a top and a bottom are set, every later
			// call enables the button again.
			if (m_IsBodyEquipmentOn && m_IsFootEquipmentOn)
			{
				m_OkBtn.enabled = true;
				m_OkBtn.SetState(UIButtonColor.State.Normal, true);
			}
		}

		public void OnZoomTap()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			// Each direction tweens over 0.4 seconds with an overshooting ease, and the button
			// sprite switches to offer the opposite action.
			if (m_IsZoomIn)
			{
				HOTween.To(m_Avatar.transform, 0.4f, new TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(EaseType.EaseOutBack));

				m_ZoomButton.spriteName = "btn_zoomin";
				m_ZoomButton.MakePixelPerfect();
				m_IsZoomIn = false;
			}
			else
			{
				HOTween.To(m_Avatar.transform, 0.4f, new TweenParms()
					.Prop("localScale", new Vector3(1.3f, 1.3f, 1f))
					.Ease(EaseType.EaseOutBack));

				m_ZoomButton.spriteName = "btn_zoomout";
				m_ZoomButton.MakePixelPerfect();
				m_IsZoomIn = true;
			}
		}

		public void OnOkTap()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
			// The avatar is saved before navigation, so the registration scene can read it from
			// local storage.
			m_AvatarController.SaveAvatarToLocal();
			NavigationHelper.Instance.Navigate(typeof(RegistrationScene));
		}
	}
}
