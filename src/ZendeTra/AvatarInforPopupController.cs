/*
 * Shows a player's profile popup: OnSet reads the caller's dictionary, asks the server for the
 * target's interaction status, then looks up their lobby room, and fills the display and buttons
 * from the answers. Start keeps the panel off-screen until that chain sets m_IsReady, then slides
 * it in. The On...Tap handlers share two lock flags: m_IsPopup blocks taps while a child popup or
 * request is open, and m_IsEnd blocks them once closing has begun. OnBackTap slides the panel out
 * and closes the popup, then runs a one-shot callback, the caller's return action and an optional
 * lobby jump, in that order.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using Beltelio;
using Beltelio.UI;
using Solnelix;
using Solnelix.Net;
using Solnelix.Models;
using Solnelix.Consts;

namespace ZendeTra
{
	/// <summary>
	/// Popup controller for one target player; the same prefab serves both the full profile case
	/// and the case where only an AvatarInfoData is supplied.
	/// </summary>
	public class AvatarInforPopupController : PopupBase
	{
		/// <summary>
		/// Panel that moves: Start places it at x = -1000 and tweens it to the origin, and
		/// OnBackTap tweens it back to x = -1000 before closing.
		/// </summary>
		[SerializeField]
		protected GameObject m_Content;
		/// <summary>
		/// Config adds the base depth to this camera's depth, so the depth set in the scene acts as
		/// an offset above the base.
		/// </summary>
		[SerializeField]
		protected Camera m_Camera;

		[SerializeField]
		private AvatarInforDisplayController m_DisplayController;

		[SerializeField]
		private UIButton m_YellButton;
		[SerializeField]
		private UIButton m_RequestButton;
		[SerializeField]
		private UISprite m_RequestButtonIcon;
		[SerializeField]
		private UIButton m_PresentButton;
		[SerializeField]
		private UIButton m_ChatButton;
		[SerializeField]
		private UIButton m_RoomJumpButton;
		[SerializeField]
		private UIButton m_NGButton;
		[SerializeField]
		private UISprite m_NGButtonIcon;
		[SerializeField]
		private UIButton m_MyRoomButton;
		[SerializeField]
		private UISprite m_MyRoomButtonIcon;
		[SerializeField]
		private UIButton m_GroupButton;
		[SerializeField]
		private GameLevelPageController m_GameLevel;
		/// <summary>
		/// Overwritten by OnSet from the "IsMyPage" entry; when true, the player info and
		/// appearance come from m_MyPageProfile.
		/// </summary>
		[SerializeField]
		private bool m_IsMyPage;
		/// <summary>
		/// Later branches test whether this is null, not m_IsMyPage: the equipment set used in the
		/// status callback and the PartnerData built in ToChat depend on it.
		/// </summary>
		[SerializeField]
		private MyPageProfile m_MyPageProfile;
		[SerializeField]
		private UIButton m_CircleButton;
		[SerializeField]
		private UISprite m_CircleButtonIcon;
		[SerializeField]
		private UILabel m_CircleButtonLabel;

		/// <summary>
		/// Null means only an AvatarInfoData was passed: the action buttons are hidden, and OnSet
		/// skips the NG and my-room checks.
		/// </summary>
		private PlayerInfoSlim m_PlayerInfoSlim;
		private AvatarAppearance m_AvatarAppearance;
		private AvatarInfoData m_exData;
		/// <summary>
		/// Set only when the lobby room list holds the target's room number; while null,
		/// OnRoomJumpTap shows the not-found prompt.
		/// </summary>
		private RoomData m_Room;

		/// <summary>
		/// One-shot action that OnBackTap runs after the close tween and then clears; OnChatTap and
		/// CirclePromotion set it just before calling OnBackTap.
		/// </summary>
		private Action callback;
		/// <summary>
		/// Taken from the "ReturnAction" entry; it runs once on close, after callback.
		/// </summary>
		private Action m_RetureAction;

		/// <summary>
		/// Becomes true only after both the status request and the room info request have finished;
		/// Start polls it each frame.
		/// </summary>
		private bool m_IsReady;
		private bool m_IsFriend;
		private bool m_IsNG;
		/// <summary>
		/// Set by OnRoomJumpTap right after it calls OnBackTap. This still works because the flag
		/// is read in the tween's completion, 0.3 s later.
		/// </summary>
		private bool m_Jump;
		/// <summary>
		/// Set when closing starts; every On...Tap handler checks it and returns, so no action
		/// starts on a popup that is sliding out.
		/// </summary>
		private bool m_IsEnd;
		/// <summary>
		/// True while a child popup or request is pending. Each path that sets it must clear it in
		/// a completion or cancel callback, otherwise the buttons that check it stay locked.
		/// </summary>
		private bool m_IsPopup;

		/// <summary>
		/// Filled together with m_ShowCircleDetail only when the target is in a circle, the current
		/// player is in none, and the circle scene is not current; CirclePromotion then opens that
		/// circle.
		/// </summary>
		private int m_CirlceId;
		private bool m_ShowCircleDetail;

		/// <summary>
		/// Activates the circle button before the base initialization runs.
		/// </summary>
		protected override void Initialize()
		{
			this.m_CircleButton.gameObject.SetActive(true);
			base.Initialize ();
		}

		protected IEnumerator Start()
		{
			// Starts off-screen to the left so the panel is hidden while data loads.
			m_Content.transform.localPosition = new Vector3(-1000, 0, 1);

			while(!m_IsReady)
			{
				yield return null;
			}

			Debug.Log("AvatarInforPopupController:Start");

			SoundManager.Instance.PlaySE("Sound/SE/se_window_slide");

			// 0.3 s ease-in slide to the origin; this mirrors the slide-out in OnBackTap.
			HOTween.To (m_Content.transform, 0.3f,
					   new TweenParms ().
					   Prop ("localPosition", Vector3.zero).
					   Ease (EaseType.EaseInSine));
		}

		public override void Config (int baseCameraDepth, Vector3 position)
		{
			this.m_Camera.depth += baseCameraDepth;
			this.transform.localPosition = position;
		}

		/// <summary>
		/// Expects a Dictionary&lt;string, object&gt; holding "IsMyPage" and "ReturnAction", plus
		/// either "MyPageProfile" or "PlayerInfoSlim" and "AvatarAppearance". "AvatarInfoData" is
		/// also required when no PlayerInfoSlim results. A missing required key throws.
		/// </summary>
		public override void OnSet (object data)
		{
			// Saves the global back-key state and disables it; OnBackTap puts the saved value back
			// at the end of the close.
			this.m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
			GlobalUIController.Instance.EnableBackKey = false;
			Dictionary<string, object> source = data as Dictionary<string, object>;
			this.m_IsMyPage = (bool)source ["IsMyPage"];
			this.m_RetureAction = (Action)source ["ReturnAction"];
			if (this.m_IsMyPage)
			{
				this.m_MyPageProfile = (source ["MyPageProfile"] as MyPageProfile);
				this.m_PlayerInfoSlim = this.m_MyPageProfile.PlayerInfo;
				this.m_AvatarAppearance = this.m_MyPageProfile.Appearance;
			}
			else
			{
				this.m_PlayerInfoSlim = (source ["PlayerInfoSlim"] as PlayerInfoSlim);
				this.m_AvatarAppearance = (source ["AvatarAppearance"] as AvatarAppearance);
			}

			// The server id comes from PlayerInfoSlim when present, otherwise from
			// AvatarInfoData.UserID.
			int targetID = 0;
			if(this.m_PlayerInfoSlim == null)
			{
				this.m_exData = (source ["AvatarInfoData"] as AvatarInfoData);
				targetID = this.m_exData.UserID;
			}
			else
			{
				targetID = this.m_PlayerInfoSlim.Id;
			}

			ProfileModel.Instance.GetTargetPlayerStatusAsync (targetID).ContinueWith ((Beltelio.Operation<PlayerInteractionStatus> result) =>
			{
				PlayerInteractionStatus status = result.Result;
				// Reduced mode: hides all buttons and copies the user code and message from the
				// status into the AvatarInfoData before displaying it.
				if(this.m_PlayerInfoSlim == null)
				{
					this.ShowButtons(false);
					this.m_exData.UserCode = status._userCode;
					this.m_exData.StatusMessage = status._message;
					this.m_DisplayController.Set(this.m_exData, status);
				}
				else
				{
					// Friends get a fixed friend sprite on a disabled request button; otherwise
					// the server's CanSendFriendRequest decides whether it is enabled.
					if (status.IsFriend)
					{
						this.m_RequestButton.enabled = false;
						this.m_RequestButtonIcon.spriteName = "crt_btn_friend";
					}
					else
					{
						this.m_RequestButton.isEnabled = status.CanSendFriendRequest;
					}
					// Resizes the sprite to its native size, because the sprite name may have just
					// changed.
					this.m_RequestButtonIcon.MakePixelPerfect();
					if (this.m_YellButton != null)
					{
						this.m_YellButton.isEnabled = status.CanSendYell;
					}
					// In the my-page case the equipment set comes from the supplied profile;
					// otherwise it comes from the server status.
					if (this.m_MyPageProfile != null)
					{
						this.m_DisplayController.Set(this.m_PlayerInfoSlim, status._avatar, this.m_MyPageProfile.EquipmentSet, status._playTime, status._wishList);
					}
					else
					{
						this.m_DisplayController.Set(this.m_PlayerInfoSlim, this.m_AvatarAppearance, status._equipmentSet, status._playTime, status._wishList);
					}

					// Three outcomes. Target in no circle (id -1 or empty name) while the player
					// is in one: invite sprite, enabled only if the server allows invitation.
					// Target in no circle and the player in none: invite sprite, disabled. Target
					// in a circle: its name is shown and the button is disabled. The exception is
					// a player without a circle who is outside the circle scene: the button is
					// enabled and leads to circle details. For example, _CircleId 12 with a name
					// and player CircleId 0 gives an enabled button for circle 12.
					if(this.m_CircleButton != null)
					{
						string circlerStr = string.Empty;
						string circleName = string.Empty;
						bool circlerEnable = true;
						// Gray is kept only by the two invite outcomes; the others switch the
						// disabled tint to white.
						UnityEngine.Color circleColor = Color.gray;

						if(status._CircleId == -1 || string.IsNullOrEmpty(status._CircleName))
						{
							if(ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId>0)
							{
								if(status._CanCircleInvitation)
								{
									circlerStr = "crt_btn_circle_invite";
									circleName = string.Empty;
									circlerEnable = true;
								}
								else
								{
									circlerStr = "crt_btn_circle_off";
									circleName = string.Empty;
									circlerEnable = false;
									circleColor = Color.white;
								}
							}
							else
							{
								circlerStr = "crt_btn_circle_invite";
								circleName = string.Empty;
								circlerEnable = false;
							}
						}
						else
						{
							circlerStr = "crt_btn_circle";
							circleName = status._CircleName;
							circlerEnable = false;
							circleColor = Color.white;

							if(ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId<=0 && !NavigationHelper.Instance.isCurrentType(typeof(CircleSceneController)))
							{
								circlerStr = "crt_btn_circle";
								circlerEnable = true;

								this.m_CirlceId = status._CircleId;
								this.m_ShowCircleDetail = true;
							}
						}

						this.m_CircleButton.disabledColor = circleColor;
						this.m_CircleButton.normalSprite = circlerStr;
						this.m_CircleButtonIcon.spriteName = circlerStr;
						this.m_CircleButtonLabel.text = circleName;
						this.m_CircleButton.isEnabled = circlerEnable;
					}
				}
				this.m_IsFriend = status.IsFriend;
				this.SetGameLevel (status._myPageProfileGameLevel);
				// The room lookup runs only after status has arrived, so m_IsReady waits for both
				// requests.
				LobbyRoomModel.Instance.GetRoomInfo().OnCompleted((Operation op)=>{

					LobbyRoomContentsList roomList = LobbyRoomModel.Instance._current;
					// Array.Find returns null when no room matches the target's room number, which
					// leaves m_Room null.
					LobbyRoomContent current = Array.Find(roomList.list,(obj)=>obj.id == status._room_number);
					if(current != null)
					{
						this.m_Room =new RoomData(current);
					}
					this.m_IsReady = true;
				});
				return;
			}).OnCompleted((Beltelio.Operation<PlayerInteractionStatus> result) => {
				if (!result.Success)
				{
					this.m_RequestButton.enabled = true;
					this.m_RequestButtonIcon.spriteName = "crt_btn_request";
				}
				if( CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING )
				{
					ShowButtons(false);
				}
			});

			// Reduced mode and the tutorial stop here, so the NG and my-room checks never run for
			// them.
			if(m_PlayerInfoSlim == null)
			{
				return;
			}

			if( CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING )
			{
				return;
			}

			// NG状態
			int[] uids = new int[]{targetID};
			// If the returned list is null, SetNG is never called and m_IsNG stays false.
			NGListModel.Instance.IsNG (uids).ContinueWith ((Beltelio.Operation<NGCheckIDList> _) => {
				return;
			}).OnCompleted ((Beltelio.Operation<NGCheckIDList> ng) => 
			{
				
				if(ng.Result.NgCheckIDList != null)
				{
					NGCheckID checker = ng.Result.NgCheckIDList.Find((obj)=>obj.target_user_id == targetID);
					if(checker != null && checker.status == (int)NG_STATUS.NG)
					{
						this.SetNG(true);
						return;
					}
					else
					{
						this.SetNG(false);
						return;
					}
				}
			});

			// 個別ルーム：入室可
			if(FurnitureModel.Instance != null)
			{
				// Shows the my-room button with an open or lock sprite depending on whether the
				// target's room can be entered; a failed request leaves the button untouched.
				FurnitureModel.Instance.Get_IsInRoom(m_PlayerInfoSlim.Id)
					.ContinueWith((Beltelio.Operation<bool> api) =>
							{
							})
					.OnCompleted((Beltelio.Operation<bool> result) =>
								 {
						if(result.Success) {
							if(result.Result) {
								Debug.Log("入室可");
								// 入室OK
								if(this.m_MyRoomButton != null) {
									this.m_MyRoomButton.gameObject.SetActive(true);
									this.m_MyRoomButton.enabled = true;
								}
								m_MyRoomButtonIcon.spriteName = "crt_btn_myroom";
							} else {
								Debug.Log("入室不可");
								if(this.m_MyRoomButton != null) {
									this.m_MyRoomButton.gameObject.SetActive(true);
									this.m_MyRoomButton.enabled = false;
								}
								m_MyRoomButtonIcon.spriteName = "crt_btn_myroom_lock";
							}
						} else {
						}
					});
			} else {
				// Without the furniture model, the button is shown without any entry check.
				if(this.m_MyRoomButton != null) {
					this.m_MyRoomButton.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Shows the buttons.
		/// チュートリアルで操作不要のボタン表示有無
		/// </summary>
		/// <param name="show">If set to <c>true</c> show.</param>
		private void ShowButtons(bool show){
			// Each button is null-checked, so layouts that lack some of them still work.
			if(this.m_YellButton != null)
			{
				this.m_YellButton.gameObject.SetActive(show);
			}
			
			if(this.m_RequestButton != null)
			{
				this.m_RequestButton.gameObject.SetActive(show);
			}
			
			if(this.m_PresentButton != null)
			{
				this.m_PresentButton.gameObject.SetActive(show);
			}
			
			if(this.m_ChatButton != null)
			{
				this.m_ChatButton.gameObject.SetActive(show);
			}
			
			if(this.m_RoomJumpButton != null)
			{
				this.m_RoomJumpButton.gameObject.SetActive(show);
			}
			
			if(this.m_NGButton != null)
			{
				this.m_NGButton.gameObject.SetActive(show);
			}
			
			if(this.m_GroupButton != null)
			{
				this.m_GroupButton.gameObject.SetActive(show);
			}
			
			if(this.m_MyRoomButton != null)
			{
				this.m_MyRoomButton.gameObject.SetActive(show);
			}
			
			if(this.m_CircleButton != null)
			{
				this.m_CircleButton.gameObject.SetActive(show);
			}
		}

		/// <summary>
		/// Closes the popup: it is refused while a child popup is open and after closing has
		/// started, so the close sequence runs at most once.
		/// </summary>
		public void OnBackTap()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnBackTap)");
				return;
			}

			m_IsEnd = true;

			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

			HOTween.To (m_Content.transform, 0.3f,
						new TweenParms ().
						Prop ("localPosition", new Vector3(-1000, 0, 0)).
						Ease (EaseType.EaseInBack).
						OnComplete (() => {
				// The display is disposed and the popup closed before any follow-up action runs,
				// so those actions act on a closed popup.
				m_DisplayController.Dispose();
				Close(CloseType.Ok);

				// callback runs before m_RetureAction; both are cleared so neither can run twice.
				if(callback != null)
				{
					callback();
					callback=null;
				}
				if(m_RetureAction != null)
				{
					m_RetureAction();
					m_RetureAction = null;
				}

				// Room jump: closes chat and all popups, joins the lobby room, stores its number,
				// then refreshes the top scene if it is current or navigates to it otherwise.
				if(m_Jump) 
				{
					if(ChatController.Instance.IsOpen) 
					{
						ChatController.Instance.CloseChat();
					}
					PopUp.CloseAll();
					LobbyRoomModel.Instance.JoinLobby(m_Room.RoomID);
					NetworkSettings.LobbyRoomNumber = m_Room.RoomID;

					if(NavigationHelper.Instance.isCurrentType(typeof(TopSceneController)))
					{
						NavigationHelper.Instance.Refresh(null,0.5f);
					}
					else
					{
						NavigationHelper.Instance.Navigate(typeof(TopSceneController),
						                                   null,
						                                   null,
						                                   0.5f,
						                                   true);
					}
				}
				// Restores the back-key state saved in OnSet, after every other close step.
				GlobalUIController.Instance.EnableBackKey = this.m_EnableBackKey;
			}));
		}

		/// <summary>
		/// Raises the add friend tap event.
		/// </summary>
		public void OnAddFriendTap ()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnAddFriendTap)");
				return;
			}

			m_IsPopup = true;

			// Turns on the navigation shield while the request is in flight; the completion
			// handler turns it off.
			GlobalUIController.Instance.EnableNaviShield(true);

			if (m_IsFriend)
			{
				m_IsPopup = false;
			}
			else
			{
				// The completion handler disables the request button, shows the request-sent
				// prompt with the target's name, removes the shield and unlocks the popup.
				FriendModel.Instance.SendFriendRequestAsync (this.m_PlayerInfoSlim).OnCompleted ((Operation _) => {
					m_RequestButton.enabled = false;
					m_RequestButton.SetState(UIButtonColor.State.Disabled, false);

					PopUp.CreateCommonPrompt (SR.FriendRequestSuccessTitle,
					                          SR.FriendRequestSuccessMsg(m_PlayerInfoSlim.Name));

					GlobalUIController.Instance.EnableNaviShield(false);
					m_IsPopup = false;
				});
			}
		}

		/// <summary>
		/// Raises the present tap event.
		/// </summary>
		public void OnPresentTap()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnPresentTap)");
				return;
			}

			m_IsPopup = true;
			// The present button stays disabled until the gift popup's close callback re-enables
			// it and unlocks.
			m_PresentButton.enabled = false;

			PopUp.CreateSendGiftPopup(this.m_PlayerInfoSlim, this.m_AvatarAppearance, () => {
				m_PresentButton.enabled = true;
				m_IsPopup = false;
			});
		}

		/// <summary>
		/// Raises the yell tap event.
		/// </summary>
		public void OnYellTap ()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnYellTap)");
				return;
			}

			m_IsPopup = true;
			m_YellButton.enabled = false;

			// On a result, this shows the yell prompt. When that prompt closes, a daily reward (if
			// any) opens the task-completed popup, and then the all-tasks popup if
			// CompleteAllReward is set. m_IsPopup is cleared only at the end of that chain.
			FriendModel.Instance.SendYellAsync (m_PlayerInfoSlim.Id).ContinueWith((Beltelio.Operation<DailyMissionClearReward> result) => 
			{
				PopUp.CreateCommonPrompt (SR.YellTitle,
				                          string.Format(SR.YellMessage, m_PlayerInfoSlim.Name),
				                          () => 
				{
					DailyMissionClearReward dailyReward = result.Result;
					if(dailyReward != null)
					{
						PopUp.CreateDailyTaskCompletedPopup(dailyReward, () =>
						{
							if (dailyReward.CompleteAllReward != null)
							{
								PopUp.CreateAllDailyTaskCompletedPopup(GetItemPopupType.MonthlyQuotaBonus , dailyReward.CompleteAllReward, ()=>
								{
									m_IsPopup = false;
								});
							}
							else
							{
								m_IsPopup = false;
							}

						});
						MetapsAnalyticsScript.TrackEvent("DailyMission", "Mission2", 1);
					}
					else
					{
						m_IsPopup = false;
					}
				});
				// Marks the yell button disabled right away, while the prompt is still open.
				m_YellButton.SetState(UIButtonColor.State.Disabled, false);

			}).OnCompleted ((Beltelio.Operation<DailyMissionClearReward> result) => {
				// Failure re-enables the yell button and unlocks; success keeps it disabled.
				if (!result.Success)
				{
					m_YellButton.enabled = true;
					m_IsPopup = false;
				}
				return;
			}
			);
		}

		/// <summary>
		/// Runs as the close callback. It reuses the chat list's partner for this player, or builds
		/// one from the my-page profile or from the basic info and appearance. It then opens chat
		/// on the top scene, or navigates there with the partner.
		/// </summary>
		private void ToChat()
		{
			PartnerData pData = ChatController.Instance.SearchTarget(m_PlayerInfoSlim.Id);
			if(pData == null)
			{
				// フレンド外
				if(m_MyPageProfile == null)
				{
					var basicInfo = new BasicProfile();
					basicInfo.SetBasicProfile(m_PlayerInfoSlim, m_AvatarAppearance);
					pData =new PartnerData(basicInfo, "1 day ago", false, false);
				}
				else
				{
					pData =new PartnerData(m_MyPageProfile, "1 day ago", false, false);
				}
			}

			if(pData != null)
			{
				if(NavigationHelper.Instance.isCurrentType(typeof(TopSceneController)))
				{
					if(!ChatController.Instance.IsOpen)
					{
						ChatController.Instance.OnChatTap();
					}
					ChatController.Instance.SetTarget(pData);
				}
				else
				{
					NavigationHelper.Instance.Navigate(typeof(TopSceneController), pData, null, 0.5f, true);
				}
			}
			
			PopUp.CloseAll();
		}
		
		/// <summary>
		/// Raises the chat tap event.
		/// </summary>
		public void OnChatTap()
		{
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnChatTap)");
				return;
			}

			// ToChat must run after the slide-out, so it is stored as the close callback instead
			// of being called directly.
			this.callback = ToChat;
			OnBackTap();
		}

		/// <summary>
		/// Raises the room jump tap event.
		/// </summary>
		public void OnRoomJumpTap()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnRoomJumpTap)");
				return;
			}

			// No room was found, or the room id is 0; both cases show the same not-found prompt
			// and unlock when it closes.
			if(m_Room == null)
			{
				Debug.Log("まだルーム情報を取得できてない");
			
				m_IsPopup = true;
				PopUp.CreateCommonPrompt (SR.RoomTitle,
				                          SR.RoomErrorNotFound,
				                          () => 
				                          {
					m_IsPopup = false;
				});
				return;
			}
			if(m_Room.RoomID == 0)
			{
				Debug.Log("ログインしていません : Room = " + m_Room.RoomID);
				
				m_IsPopup = true;
				PopUp.CreateCommonPrompt (SR.RoomTitle,
				                          SR.RoomErrorNotFound,
				                          () => 
				                          {
					m_IsPopup = false;
				});
				return;
			}
			
			// The room id and title are copied into locals for use by the confirm callback.
			int room = m_Room.RoomID;
			string title = SR.RoomTitle;
			string message = SR.RoomChoiceUserMsg(m_DisplayController.GetName(), m_Room.Name);
			
			m_IsPopup = true;
			PopUp.CreateCommonPopup ( title,
			                         message, 
			                         () => 
			                         {
				// On confirm, this checks room capacity. If enable is 0, the room is full and a
				// prompt names the room; otherwise closing starts and m_Jump makes the close step
				// join the room. A failed check does nothing.
				LobbyRoomModel.Instance.CheckLobby(room).OnCompleted((Operation<LobbyRoomEnable> result)=>
				                                                     {

					if(!result.Success)
					{
						return;
					}
					LobbyRoomEnable rooms = result.Result;
					if(rooms.enable == 0)
					{
						message = SR.RoomErrorFull(m_Room.Name);
						PopUp.CreateCommonPrompt (title,message);
					}
					else
					{
						OnBackTap();
						m_Jump = true;
					}
					
					Debug.Log("CheckLobby done : " + rooms.enable);
				});
				
				// Unlocks as soon as the capacity request is sent, not when it returns.
				m_IsPopup = false;
			}, 
			                         () => {
				m_IsPopup = false;
			});
		}

		/// <summary>
		/// Raises the NG tap event.
		/// </summary>
		public void OnNGTap()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnNGTap)");
				return;
			}

			// Registration texts are the default; the release branch replaces all three.
			var messageTitle = SR.NGRegistTitle;
			var message = string.Format(SR.NGRegistMsg, m_PlayerInfoSlim.Name);
			var done = SR.NGRegistConfirm;
			
			m_IsPopup = true;

			if(m_IsNG)
			{
				// NG解除
				messageTitle = SR.FBReleaseTitle;
				message = string.Format(SR.NGReleaseMsg, m_PlayerInfoSlim.Name);
				done = SR.NGReleaseConfirm;
				
				PopUp.CreateCommonPopup(messageTitle, 
				                        message, 
				                        ()=>{
					NGListModel.Instance.Remove(m_PlayerInfoSlim.Id).OnCompleted((Operation<NGResult> result) => {
						// A null result only unlocks, so m_IsNG keeps its previous value.
						if (result.Result == null)
						{
							m_IsPopup = false;
							return;
						}

						NGResult ng = result.Result;
						
						// SetNG runs when the result popup closes, not when the server answers.
						NGListTableViewController.CreateNGListPopup(messageTitle ,
						                                            done,
						                                            (NG_STATUS)ng.status,
						                                            () => 
						                                            {
							SetNG(false);
						});
						
						m_IsPopup = false;
					});
				}, 
				                        ()=>{
					m_IsPopup = false;
				});
			}
			else
			{
				// NG登録
				PopUp.CreateCommonPopup(messageTitle, 
				                        message, 
				                        ()=>{
					NGListModel.Instance.Regist(m_PlayerInfoSlim.Id).OnCompleted((Operation<NGResult> result) => {
						if (result.Result == null)
						{
							m_IsPopup = false;
							return;
						}
						NGResult ng = result.Result;
						NGListTableViewController.CreateNGListPopup( messageTitle ,
						                                             done,
						                                            (NG_STATUS)ng.status,
						                                            () => 
						                                            {
							SetNG(true);
						});
						
						m_IsPopup = false;
						// The chat controller is told about the new NG entry; this happens only on
						// registration, not on release.
						ChatController.Instance.AddNGList(m_PlayerInfoSlim.Id);
						
					});
				}, ()=>{
					m_IsPopup = false;
				});
			}
		}

		/// <summary>
		/// Raises the my room tap event.
		/// </summary>
		public void OnMyRoomTap()
		{
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnYellTap)");
				return;
			}

			// Nothing happens in reduced mode, because the room scene needs PlayerInfoSlim.
			if(m_PlayerInfoSlim == null)
			{
				return;
			}

			// All popups close before the loading screen and navigation; the current room scene is
			// refreshed instead of navigated to.
			PopUp.CloseAll();
			LoadingController.Instance.ShowBigLoading();
			if(NavigationHelper.Instance.isCurrentType(typeof(MyRoomSceneController)))
			{
				NavigationHelper.Instance.Refresh(new MyRoomSceneMoveData(this.m_PlayerInfoSlim),0.5f);
			}
			else
			{
				NavigationHelper.Instance.Navigate(
					typeof(MyRoomSceneController), 
					new MyRoomSceneMoveData(this.m_PlayerInfoSlim),
					null,
					0.5f, 
					true);
			}
		}
		
		/// <summary>
		/// Raises the group tap event.
		/// </summary>
		public void OnGroupTap()
		{
			// Only applies the shared guards; no group action follows.
			if (m_IsPopup)
			{
				Debug.LogWarning("Popup alive...");
				return;
			}
			if (m_IsEnd)
			{
				Debug.LogWarning("AvatarInforPopup End. (OnGroupTap)");
				return;
			}
		}

		/// <summary>
		/// Sorts the available classes by MiniGameType in ascending order and passes them with the
		/// levels; does nothing when the level view is absent.
		/// </summary>
		private void SetGameLevel(List<MyPageProfileGameLevel> levels)
		{
			if(this.m_GameLevel == null)
			{
				return;
			}

			var classes = Solnelix.Models.MissionModel.Instance.GetAvailableClasses().ToList();
			classes.Sort(delegate(ClassData e1, ClassData e2)
			{
				int compare = e1.MiniGameType.CompareTo(e2.MiniGameType);
				return compare;
			});

			this.m_GameLevel.SetData(levels, classes);
		}

		/// <summary>
		/// Registering disables the NG, request and circle buttons and grays the circle icon.
		/// Releasing only swaps the NG icon, so those buttons keep their current state.
		/// </summary>
		private void SetNG(bool ng)
		{
			if(ng)
			{
				this.m_NGButton.enabled = false;
				this.m_NGButtonIcon.spriteName = "crt_btn_ng_registered";
				this.m_RequestButton.enabled = false;
				this.m_RequestButtonIcon.spriteName = "crt_btn_ng_user";
				this.m_CircleButton.isEnabled = false;
				this.m_CircleButton.disabledColor = Color.gray;
				this.m_CircleButtonIcon.color = Color.gray;
			}
			else
			{
				this.m_NGButtonIcon.spriteName = "crt_btn_ng";
			}
			this.m_IsNG = ng;
		}

		/// <summary>
		/// Circle button handler. When m_ShowCircleDetail is set, it confirms, then closes the
		/// popup and, once closed, looks up the circle and opens it by circle code. Otherwise it
		/// offers to invite the target to the player's own circle.
		/// </summary>
		public void CirclePromotion()
		{
			if(this.m_ShowCircleDetail)
			{
				PopUp.CreateCommonPopup (SR.CircleProfileRequestTitle,
				                         SR.CircleProfileRequestMsg, 
				                         () => 
				{
					LoadingLite.Show ();
					// The lookup is placed in callback so it runs only after OnBackTap's
					// slide-out; navigation happens only if both the request and the circle status
					// succeed.
					this.callback = ()=>{
						CircleModel.Instance.CircleFetchId (this.m_CirlceId).ContinueWith ((Beltelio.Operation<CircleModel.CircleCellInfoData> api) => {
							LoadingLite.Hide();
							if(api.Success)
							{
								if(api.Result.Status == CircleModel.CircleLevelStatus.OK)
								{
									PopUp.CloseAll();
									NavigationHelper.Instance.Navigate (
										typeof(CircleSceneController), 
										new CircleSceneController.CircleSceneParam(){
												CirlceMode = eCircleSceneMode.SerchCodeCircle,
												SearchCircleCode = api.Result.circle_code,
											},
										false);
								}
							}
						});
					};
					this.OnBackTap();
				});
				return;
			}
			PopUp.CreateCommonPopup (SR.CirclePersuadeTitle, 
			                         SR.CirclePersuadeMsg(m_PlayerInfoSlim.Name), 
			                         () => 
			                         {
				// The invite is sent only when the player belongs to a circle.
				if(ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId>0)
				{
					CircleModel.Instance.CircleSendInvite (ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId, m_PlayerInfoSlim.Id).ContinueWith ((Beltelio.Operation<CircleModel.CircleBasicData> op) => {
						if(op.Success){
							if(op.Result.Status == CircleModel.CircleLevelStatus.OK)
							{
								PopUp.CreateCommonPrompt (SR.CirclePersuadeSuccessTitle,
								                          SR.CirclePersuadeSuccessMsg);
								
								// After a successful invite, the button switches to the off
								// sprite, loses its label and is disabled, so the same invite
								// cannot be sent twice.
								this.m_CircleButton.disabledColor = Color.white;
								this.m_CircleButton.normalSprite = "crt_btn_circle_off";
								this.m_CircleButtonIcon.spriteName = "crt_btn_circle_off";
								this.m_CircleButtonLabel.text = string.Empty;
								this.m_CircleButton.isEnabled = false;
							}
							else
							{
								// A non-OK status is shown through the circle scene's error popup.
								CircleSceneController.CreateErrorCodePopup(op.Result.Status,op.Result.LimitDate,null);
							}
						}
					});
				}
			});
		}
	}
}
