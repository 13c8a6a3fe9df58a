using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// プロフィール編集ページ（ひとこと・プレイ時間・欲しいアイテム・アピールマーク）
	/// </summary>
	public class ProfileEditSceneController : TorlaNorPage
	{
		public static new ProfileEditSceneController Instance { get; private set; }

		[SerializeField]
		AvatarInforDisplayController m_DisplayController;

		[SerializeField]
		UISprite m_Appeal;

		protected override void Initialize()
		{
			base.Initialize();
			Instance = this;
		}

		protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
		{
			m_DisplayController.UserMode();
		}

		protected override void OnNavigatingFrom(Beltelio.UI.NavigationCancelEventArgs e)
		{
			m_DisplayController.Dispose();
		}

		void Start()
		{
			ChatController.Instance.Show(false);
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.Show(true);
			IsBackEnable = true;
		}

		bool CanOpenPopup()
		{
			if (m_DisplayController.IsPopup || NavigationHelper.Instance.IsNavigating)
			{
				return false;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
			return true;
		}

		/// <summary>
		/// ひとこと編集
		/// </summary>
		public void OnMemoTap()
		{
			if (!CanOpenPopup()) return;
			PopUp.CreateMemoEditPopup();
		}

		/// <summary>
		/// プレイ時間編集
		/// </summary>
		public void OnPlaytimeTap()
		{
			if (!CanOpenPopup()) return;
			PlayTime playTime = ProfileModel.Instance.CurrentPlayer.PlayTime;
			PopUp.CreateEditPlaytimePopup(new int[]{ playTime.play_time1, playTime.play_time2, playTime.play_time3 });
		}

		/// <summary>
		/// 欲しいアイテム編集
		/// </summary>
		public void OnWantItemTap()
		{
			if (!CanOpenPopup()) return;
			PopUp.CreateWantedItemPopup(null);
		}

		/// <summary>
		/// アピールマーク編集
		/// </summary>
		public void OnMarkTap()
		{
			if (!CanOpenPopup()) return;
			PopUp.CreateAppearanceMarkPopup(MarkData.GetAvailableMarks());
		}

		public void UpdateMemo()
		{
			m_DisplayController.SetMemo(ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);
		}

		public void UpdatePlaytime(int[] types)
		{
			for (int i = 0; i < types.Length; i++)
			{
				m_DisplayController.SetPlayTime(i, types[i]);
			}
		}

		public void UpdateWant(PieceData data)
		{
			m_DisplayController.SetWant(data == null ? 0 : data.PieceInfo.Id);
		}

		public void UpdateMark(MarkData data)
		{
			if (data == null || m_Appeal == null)
			{
				return;
			}
			m_Appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas();
			m_Appeal.spriteName = "appeal_" + data.MarkID;
			m_DisplayController.GetComponentInChildren<MarkInfoController>(true).UpdateInfo(data);
		}
	}
}
