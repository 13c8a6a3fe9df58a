/*
 * Runs the my-character page. Start plays the page music and sets up the global UI. Update then
 * drives a small phase loop that runs the catalogue step once and turns on back navigation when
 * that step finishes. Button handlers either navigate to another page or open an edit popup for
 * the memo, wanted item or play times. All of them share one guard: the display controller's
 * IsPopup flag, which is set before navigating or opening a popup so that further taps are
 * ignored, and which the popup callbacks clear. Leaving the page disposes the display controller
 * and clears the cached live thumbnails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix.Api;
using Beltelio;
using Beltelio.Data;
using LitJson;

namespace ZendeTra
{
	/// <summary>
	/// マイキャラページと所持アイテム一覧を管理するクラス
	/// </summary>
	public class MyCharaScene : TorlaNorPage
	{
		[SerializeField]
		AvatarInforDisplayController m_DisplayController;
		
		[SerializeField]
		UIInput m_UIInput;

		[SerializeField]
		CatalogueComp m_Complete;

		/// <summary>
		/// Phase of the Update loop: 1 starts the catalogue, 2 waits for it, 10 enables back
		/// navigation and 0 idles. Start sets 1; CatalogueFinish sets 10.
		/// </summary>
		int m_Phase;

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
		{
			m_DisplayController.UserMode();
		}

		protected override void OnNavigatingFrom(Beltelio.UI.NavigationCancelEventArgs e)
		{
			this.m_DisplayController.Dispose();
			LiveThumbTexture.Instance.RemoveAll();
		}

		void Start()
		{
			SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);
			ChatController.Instance.Show(false);
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.HideLeftGroup(true);
			GlobalUIController.Instance.Show(true);

			// The catalogue is started on the first Update after this.
			m_Phase = 1;
		}


		protected override void Update()
		{
			switch (m_Phase)
			{
				case 0:
					//何もしない
					break;
				case 1: //図鑑開始
					m_Complete.Begin(false);
					// When the catalogue finishes, CatalogueFinish moves the phase from the
					// waiting state 2 to 10.
					m_Complete.OnFinish = CatalogueFinish;
					m_Phase++;
					break;

				case 2: //完了待ち
					break;

				case 10:
					// Back navigation is turned on here after the catalogue step finishes; the
					// phase then rests at 0.
					IsBackEnable = true;

					m_Phase = 0;
					break;

			}
		}

		void CatalogueFinish()
		{
			m_Phase = 10;
		}

		/// <summary>
		/// Shared navigation path. The tap is ignored while IsPopup is set or a navigation is in
		/// progress. Otherwise it sets IsPopup, plays the select sound and navigates. IsPopup is
		/// not cleared here, so later taps stay blocked after navigating.
		/// </summary>
		void OnTap(System.Type type, object param, bool clearHistory)
		{
			if (m_DisplayController.IsPopup)
			{
				Debug.LogWarning("OnTap[" + type + "] : disable");
				return;
			}

			if (NavigationHelper.Instance.IsNavigating)
			{
				Debug.LogWarning("OnTap[" + type + "] : navigating");
				return;
			}

			m_DisplayController.IsPopup = true;
			SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
			NavigationHelper.Instance.Navigate(type, param, clearHistory);
		}

		/// <summary>
		/// クローゼットボタン押下時処理
		/// </summary>
		public void OnClosetButtonTap()
		{
			OnTap(typeof(CharaClosetSceneController), null, false);
		}

		/// <summary>
		/// 強化ボタン押下時処理
		/// </summary>
		public void OnPowerUpButtonTap()
		{
			// The base-select page receives the follow-up page type as its parameter; power-up and
			// evolution both reach it this way.
			OnTap(typeof(BaseSelectSceneController), typeof(PowerUpSceneController), false);
		}

		/// <summary>
		/// 進化ボタン押下時処理
		/// </summary>
		public void OnEvolButtonTap()
		{
			OnTap(typeof(BaseSelectSceneController), typeof(EvolutionSceneController), false);
		}
		
		public void OnEditButtonTap()
		{
			OnTap(typeof(ProfileEditSceneController), null, false);
		}
		
		public void OnLevelButtonTap()
		{
			OnTap(typeof(GameLevelSceneController), null, false);
		}
		
		public void OnItemButtonTap()
		{
			OnTap(typeof(MyItemAndPiecePage), null, false);
		}

		/// <summary>
		/// Uses the same guards as OnTap, but opens the memo popup instead of navigating.
		/// </summary>
		public void OnMemoTap()
		{
			if (m_DisplayController.IsPopup)
			{
				Debug.LogWarning("OnMemoTap : disable");
				return;
			}

			if (NavigationHelper.Instance.IsNavigating)
			{
				Debug.LogWarning("OnMemoTap] : navigating");
				return;
			}

			m_DisplayController.IsPopup = true;

			// The popup receives its callbacks by key: "Change" reloads the memo and "Finish"
			// clears IsPopup.
			Dictionary<string, object> data = new Dictionary<string, object>();
			System.Action callback = this.SetMemo;
			System.Action finishCallback = this.ClosePopup;
			data.Add("Change", callback);
			data.Add("Finish", finishCallback);
			PopUp.CreateMemoEditPopup(data);
		}

		void SetMemo()
		{
			// Reads the status message back from the current player's profile rather than taking
			// it from the popup.
			m_DisplayController.SetMemo(Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);
		}

		void ClosePopup()
		{
			m_DisplayController.IsPopup = false;
		}
		
		public void OnWantItemTap()
		{
			if (m_DisplayController.IsPopup)
			{
				Debug.LogWarning("OnWantItemTap : disable");
				return;
			}
			
			if (NavigationHelper.Instance.IsNavigating)
			{
				Debug.LogWarning("OnWantItemTap : navigating");
				return;
			}
			
			m_DisplayController.IsPopup = true;
			
			Dictionary<string, object> data = new Dictionary<string, object>();
			// Unlike the memo popup, this change callback takes the chosen item id and clears
			// IsPopup itself.
			System.Action<int> callback = this.SetWant;
			System.Action finishCallback = this.ClosePopup;
			data.Add("Change", callback);
			data.Add("Finish", finishCallback);
			PopUp.CreateWantedItemPopup(data);
		}
		
		void SetWant(int id)
		{
			m_DisplayController.SetWant(id);
			m_DisplayController.IsPopup = false;
		}
		
		public void OnPlaytimeTap()
		{
			if (m_DisplayController.IsPopup)
			{
				Debug.LogWarning("OnPlaytimeTap : disable");
				return;
			}
			
			if (NavigationHelper.Instance.IsNavigating)
			{
				Debug.LogWarning("OnPlaytimeTap : navigating");
				return;
			}
			
			m_DisplayController.IsPopup = true;
			// The three stored play-time values are sent as one array, and UpdatePlaytime receives
			// the edited array back.
			PlayTime playTime = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.PlayTime;
			PopUp.CreateEditPlaytimePopup(new int[]{ playTime.play_time1, playTime.play_time2, playTime.play_time3 }, UpdatePlaytime);
		}
		
		private void UpdatePlaytime(int[] types)
		{
			// Reads entries 0 to 2, matching the three values sent to the popup, then clears
			// IsPopup.
			for (int i = 0; i < 3; i++)
			{
				m_DisplayController.SetPlayTime(i, types[i]);
			}
			
			m_DisplayController.IsPopup = false;
		}
	}
}
