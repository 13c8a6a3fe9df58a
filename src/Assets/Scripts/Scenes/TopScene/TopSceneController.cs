/*
 * Runs the lobby top page, where the player's avatar and the school background scroll in response
 * to taps, other lobby players appear as NPCs, and a chain of notice popups runs once loading
 * ends. Initialize sets up the UI and connects the background touch callbacks. The Start coroutine
 * then waits on texture atlases, an avatar reload, two server calls and the lobby join before it
 * reveals the menu and calls CheckEvent. CheckEvent passes through appeal marks, catalogue
 * rewards, monthly pack, data migration and review popups, and the last of these calls Ready,
 * which turns on the back key, chat and matching. A tap is handled by StartMoveChara, MoveChara,
 * CalcMoveDistance and IMoveChara, which share m_MoveData and m_MoveCoroutine and end by sending
 * the position through EventHandle. Update reloads the page on disconnect only while m_IsReady,
 * m_IsReadyMyPage and m_IsReadyRoom are all true.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using Solnelix.MiniGames;
using Solnelix.Net;
using Teldanor;

namespace ZendeTra
{
    /// <summary>
    /// Page controller for the lobby; its public Recv methods take lobby events and pass them on to
    /// NPCManager, and they return early once m_NPCManager is gone.
    /// </summary>
    public class TopSceneController : TorlaNorPage
	{
        //背景Y座標下限
        private const int BG_TOP_LIMIT = 150;

        //背景Y座標上限
        private const int BG_BOTTOM_LIMIT = 470;

        /// <summary>
        /// Copied into the static NPC.DEFAULT_SCALE at the end of Initialize.
        /// </summary>
        [SerializeField]
        private float m_DefaultAvatarScale = 0.5f;

        public float m_PollingCoolTimeSetting = 5f;

        private int m_PollingFriendLastMessageID = -1;

        public bool RandomMotion = true;

        //Mini Game
        public LobbyBaseHandle EventHandle;

		[SerializeField]
		private TopSceneBackgroundController m_BackgroundCtrl;

        [SerializeField]
        private TopSceneCharacter m_CharaCtrl;

        [SerializeField]
        private MovableObject m_SchoolBGCtrl;

		[SerializeField]
		private Transform m_AnchorLeft;

		[SerializeField]
		private Transform m_AnchorRight;

		[SerializeField]
		private Transform m_AnchorBottom;

		[SerializeField]
		private Transform m_GardenBottom;

		[SerializeField]
		private Transform m_BottomPanel;

		[SerializeField]
		private GameObject m_CharaPanel;

        [SerializeField]
        private NPCManager m_NPCManager;

		[SerializeField]
		private UILabel m_CoinLabel;

		[SerializeField]
		private UIButton m_CoinPlus;

		[SerializeField]
		private UILabel m_DiamondLabel;

		[SerializeField]
		private UIButton m_DiamondPlus;

		[SerializeField]
		private UILabel m_FriendLabel;

		//画面操作ロック用
		[SerializeField]
		private GameObject m_Shield;

        //自分のID
        [SerializeField]
        private int m_MyID;

        //自分のRoom
        [SerializeField]
        private int m_MyRoom;

        //自分のRoomNo
        private int m_MyRoomNo;

		//自分の参加エリア
		[SerializeField]
		private UILabel m_MyRoomName;

		[SerializeField]
		private GameObject m_RoomPanel;

		[SerializeField]
		private UIButton m_RoomButton;

		[SerializeField]
		private UILabel m_RoomName;

		[SerializeField]
		private UINumberSprite m_RoomNumber;

		[SerializeField]
		private GameObject m_DataMigration;

		[SerializeField]
		private CatalogueComp m_Complete;

		[SerializeField]
		private MatchingCheck m_Matching;

		[SerializeField]
		private MatchingNotice m_MatchingNotice;

		[SerializeField]
		private TopSceneMatching m_MatchingButton;

		public bool m_IsMatching;

		[SerializeField]
		private GameObject m_Notification;

		[SerializeField]
		private GameObject m_Touch;

        private bool m_IsBusy;
        private bool m_Review;
        /// <summary>
        /// Cleared while the CheckEvent popup chain runs and set again by Ready; while it is false,
        /// Update only logs a disconnect and does not reload the page.
        /// </summary>
        private bool m_IsReady;
        /// <summary>
        /// Cleared before the MyPage refresh in Start and set once its continuation has finished.
        /// </summary>
        private bool m_IsReadyMyPage;
        /// <summary>
        /// Set once room info is handled: either in the GetRoomInfo callback, or straight away when
        /// the MyPage refresh finds the lobby is not connected.
        /// </summary>
        private bool m_IsReadyRoom;
        /// <summary>
        /// Becomes true once a disconnect has triggered a page reload, so Update does not reload
        /// again and SetMatching does nothing after that.
        /// </summary>
        private bool m_IsRefresh;		
        private bool m_MonthlyPackDay;
		private bool m_EnableCoupon;
		private bool m_IsCampaignReceipt;
		private bool m_DataMigAlert;
        /// <summary>
        /// True from the moment CreateAvatar starts until its parts-load callback has rebuilt the
        /// "user" texture; Start waits on it before it reads the thumbnail.
        /// </summary>
        private bool m_ReloadAvatar;
		//ログインできない日
		private bool m_IsTomorrow;
		//動画通知
		private bool m_Notice;
        /// <summary>
        /// Records that the appear message has gone out, so the first movement sends it and later
        /// movements do not.
        /// </summary>
        private bool m_Appear;
		/// <summary>
		/// Set when GetTurnDate or GetNewComp ends unsuccessfully; the later MyPage and room
		/// callbacks then skip their UI setup.
		/// </summary>
		private bool m_NetworkError;

        /// <summary>
        /// Buffer reused for every move: CalcMoveDistance fills it and IMoveChara reads it, so each
        /// new tap overwrites the previous plan.
        /// </summary>
        private MoveData m_MoveData;
        private Vector3 m_TopPanelPosition;
        /// <summary>
        /// Resting position of the shown bottom menu, captured in Initialize; the hidden position
        /// is 200 units below it.
        /// </summary>
        private Vector3 m_BottomPanelPosition;

        /// <summary>
        /// Handle of the running IMoveChara, kept so MoveChara and EndMoveChara can stop it before
        /// starting a new move or ending the current one.
        /// </summary>
        private IEnumerator m_MoveCoroutine;

        private List<List<string>> m_text;
        private List<MarkData> m_AppealMark;
        private CatalogQuestNewComp m_CatalogueComp;
        private List<Texture> m_ReviewTexture;

		private string m_CampaignSite;
        private DateTime m_CampaignLimitDate;

        private bool m_PallingState;
        private float m_PollingCoolTime;

        /// <summary>
        /// Horizontal limits for the avatar, read from the right and left anchors in Initialize and
        /// used to clamp CharaOnly and mixed moves.
        /// </summary>
        private float CHARA_RIGHT_LIMIT;
        private float CHARA_LEFT_LIMIT;

        /// <summary>
        /// Set at the end of Initialize; Start does nothing past its first wait until this is true.
        /// </summary>
        private bool _isInitialize;

        /// <summary>
        /// Occurres when the badge count is updated.
        /// </summary>
        public event OnBadgeUpdateHandler OnBadgeUpdateEvent;

        public delegate void OnBadgeUpdateHandler();

        /// <summary>
        /// Explicit cast of the base page singleton, so reading it throws InvalidCastException when
        /// the current page is of another type.
        /// </summary>
        public static TopSceneController Instance
        {
            get
            {
                return (TopSceneController)TorlaNorPage.Instance;
            }
        }

        /// <summary>
        /// Set by OnNavigatedTo when the page was opened for a partner or circle chat; Ready reads
        /// it and clears it after opening the chat.
        /// </summary>
        private bool IsOpenChat;

        /// <summary>
        /// 【初期化処理】
        /// </summary>
		protected override void Initialize()
		{
            // Runs before Start passes its first wait, since Start polls _isInitialize, so
            // everything set here is in place for the loading coroutine.
            Debug.Log("TopSceneController Initialize()");

            EventHandle.InitMinigame();

            // Reset before the branch below, because CreateAvatar sets it to true again and Start
            // waits on it.
            m_ReloadAvatar = false;

            // A missing shared atlas means the textures are only initialized here, while Start
            // waits on ShareTexture.IsInit; otherwise the avatar is rebuilt only when LiveTexture
            // flags it as stale.
            if (ShareTexture.Instance.Atlas == null)
            {
                ShareTexture.Instance.Init();
            }
            else if (LiveTexture.Instance.IsNeedUpdateAvatarAtlas)
            {
                this.CreateAvatar();
            }

            MissionModel.Instance.Retire();

            m_MyID = ProfileModel.Instance.CurrentPlayer.BasicInfo.Id;

            m_text = ChatController.Instance.LoadTextStamp();

            m_MoveData = new MoveData();

            //位置初期化
            m_BottomPanelPosition = m_BottomPanel.localPosition;
            // The menu starts 200 units below its resting position, which is the same hidden
            // offset ShowMenuPanel uses, so the later tween slides it up.
            m_BottomPanel.localPosition = m_BottomPanelPosition - new Vector3(0, 200.0f, 0);

            //補正
            CHARA_RIGHT_LIMIT = m_AnchorRight.localPosition.x;
            CHARA_LEFT_LIMIT = m_AnchorLeft.localPosition.x;

            // Background touches drive the avatar: a drag start or change moves it, a release
            // stops it, a tap in the dead zone only turns it, and a tap elsewhere moves it part of
            // the way.
            m_BackgroundCtrl.OnMoveStarted = this.StartMoveChara;
            m_BackgroundCtrl.OnMoveChanged = this.ChangeMoveChara;
            m_BackgroundCtrl.OnMoveEnded = this.EndMoveChara;
            m_BackgroundCtrl.OnPressed = OnBGPressed;
            m_BackgroundCtrl.OnClicked = OnBGClicked;
            // Touch input stays off until Start has shown the menu panel.
            m_BackgroundCtrl.SetEnable(false);

            // QuestLevel is static, so the value read here is the one stored before this visit;
            // Start only updates it from the server after this method has run.
            if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
            {
                if (m_CoinPlus != null) m_CoinPlus.gameObject.SetActive(false);
                if (m_DiamondPlus != null) m_DiamondPlus.gameObject.SetActive(false);
                if (m_RoomPanel != null) m_RoomPanel.SetActive(false);
                if (m_Notification != null) m_Notification.SetActive(false);
                if (m_Touch != null) m_Touch.SetActive(true);

                m_BackgroundCtrl.SetEnableSpot("College", false);
                m_BackgroundCtrl.SetEnableSpot("Gacha", false);
                m_BackgroundCtrl.SetEnableSpot("Museum", false);
                m_BackgroundCtrl.SetEnableSpot("Shop", false);
                m_BackgroundCtrl.SetEnableSpot("Team", false);
				m_EnableCoupon = false;
			}
            else
            {
                if (m_Touch != null) m_Touch.SetActive(false);
				m_EnableCoupon = true;
			}
			// The coupon spot and the coupon worker added in SetWorker both follow m_EnableCoupon,
			// which is false only during the tutorial.
			m_BackgroundCtrl.SetEnableSpot("Coupon", m_EnableCoupon);

            // 所持金と友情ポイント
            PlayerProfile prof = SystemManager.Instance.CurrentProfile;
			m_CoinLabel.text = prof.BasicInfo.Coin.ToString();
			m_DiamondLabel.text = prof.BasicInfo.TotalDiamond.ToString();
			m_FriendLabel.text = prof.BasicInfo.FriendPoint.ToString();

            m_MyRoomName.text = string.Empty;
            m_RoomButton.isEnabled = false;
            m_RoomName.text = string.Empty;
            m_RoomNumber.gameObject.SetActive(false);

            // Hides the matching button and notice and sets m_IsMatching to false, so
            // CheckMatching shows them again once a match is reported.
            this.SetMatching(false);

            //ローディング開始
            LoadingController.Instance.ShowBigLoading();

            //BGM
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f);

            //操作ロック
            m_Shield.SetActive(true);

			//外壁背景
			m_BackgroundCtrl.Init();

			// The base call comes after the background and UI setup above.
			base.Initialize();

            NPC.DEFAULT_SCALE = m_DefaultAvatarScale;

            // Marks initialization done, which releases Start's first wait; m_IsReady is true so
            // disconnects seen during loading can reload the page.
            _isInitialize = true;
            m_IsReady = true;
            m_IsRefresh = false;
        }
        float CHARA_START_OFFSET = 440.0f;

        //【イベント実行】
        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
		{
            //メニューに来たので、動画広告通知
            m_Notice = false;
            IsOpenChat = false;
            // A PartnerData parameter opens a direct chat; any other parameter is read as a
            // string, where "Login" turns on the video notice and "Circle" opens circle chat.
            if (e.Parameter != null)
            {
                PartnerData pd = e.Parameter as PartnerData;
                if (pd != null) // Partner nessage
                {
                    ChatController.Instance.SetTarget(pd);
                    IsOpenChat = true;
                }
                else
                {
                    string function = e.Parameter as string;
                    // An object parameter that is neither PartnerData nor a string gives a null
                    // here, and Equals on it throws.
                    if (function.Equals("Login"))
                    {
                        m_Notice = true;
                    }
                    if (function.Equals("Circle"))
                    {
                        ChatController.Instance.SetCircle();
                        IsOpenChat = true;
                    }

                }
            }
            //メッセージチャット機能有効化
            if (ChatLogController.Instance != null)
            {
                // Switches the chat log out of mission mode for this page.
                ChatLogController.Instance.SetMissionChat(false);
            }
		}

		//【終了イベント】
		protected override void OnNavigatingFrom(Beltelio.UI.NavigationCancelEventArgs e)
		{
			//NPCリスト解放
            m_NPCManager.Dispose();
            // Releases the NPCs, the player character, the cached thumbnails and any running mini
            // game when leaving the page.
            m_CharaCtrl.Dispose();
            LiveThumbTexture.Instance.RemoveAll();

            MiniGame current = MiniGame.Current;
            if (current != null)
            {
                current.Dispose();
            }

            Debug.Log("TopSceneController:OnNavigatingFrom");
        }

		//破棄
		private void OnDestroy()
		{
			// Releases the background atlas before the base cleanup.
			m_BackgroundCtrl.ReleaseAtlas();

            this.OnDestroyImple();
        }

        public void UpdateCoin()
        {
            // Reads ProfileModel's current player, while Initialize fills the labels from
            // SystemManager's current profile.
            m_CoinLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin.ToString();
        }

        public void UpdateFriendPoint()
        {
            m_FriendLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint.ToString();
        }

        /// <summary>
        /// 【カードワールド初期化】
        /// </summary>
        private IEnumerator Start()
		{
            // Loading coroutine: it waits on each dependency in turn, runs the server checks, and
            // only then turns on input and the notice chain; a true m_IsTomorrow stops it early
            // and leads back to the title screen.
            Debug.Log("TopSceneController Start()");

			GlobalUIController.Instance.HideAll(true);

			//歩いてる --->
			bool walkin = false;
            Vector3 firstPos = m_CharaCtrl.LocalPosition;
            firstPos.y += CHARA_START_OFFSET / 2.0f;
            Vector3 pos = m_GardenBottom.localPosition;
            pos.x = 0;
            pos.y += CHARA_START_OFFSET;

            walkin = false;
            // Starts the walk-in toward the garden bottom anchor, moved to x 0 and up by
            // CHARA_START_OFFSET; the callback sets walkin, which is waited on near the end.
            m_CharaCtrl.Move(0.1f, pos, () =>
            {
                walkin = true;
            });
            //<---- 歩いてる


            //Initialize
            while (!_isInitialize)
			{
                // Polls one frame at a time until Initialize has finished.
                yield return 0;
            }
            //Atlasロード(ミッションアピール用)
            while (GlobalUIController.Instance.GetAppealMarkAtlas() == null)
            {
                Debug.Log("TopSceneController:Loading AppealMark...");
                yield return 0;
            }

            // LoadAtlas returns null while an atlas is still loading, and in that case IsLoadAtlas
            // is polled until it reports the load done.
            UIAtlas appeal = GlobalUIController.Instance.LoadAtlas(GlobalUIController.Atlas.AppealMark_L, "Textures/AppealMark/AppealMarkAtlas_L");
            UIAtlas atlas = GlobalUIController.Instance.LoadAtlas(GlobalUIController.Atlas.PaintPiece, "GameItems/Pieces/PieceAtlas");
			if (appeal == null)
			{
				while (!GlobalUIController.Instance.IsLoadAtlas(GlobalUIController.Atlas.AppealMark_L)) { yield return null; }
			}
			if (atlas == null)
			{
				while (!GlobalUIController.Instance.IsLoadAtlas(GlobalUIController.Atlas.PaintPiece)) { yield return null; }
			}
            m_NPCManager.UpdateTag();

			while (!m_BackgroundCtrl.IsLoaded) { yield return 0; }

            while (!ShareTexture.Instance.IsInit)
            {
                yield return 0;
            }

            // Waits for a CreateAvatar started in Initialize, so the thumbnail below is built from
            // the updated parts.
            while (m_ReloadAvatar)
            {
                //ロード待ち
                yield return 0;
            }

            // Builds the player's own thumbnail only when none is cached under "user".
            Texture2D my = LiveThumbTexture.Instance.Load("user");
            if (my == null)
            {
                LiveThumbTexture.Instance.CreateMine("user");
            }

            // Extra starts NPC setup, and IsReady is polled until it is finished.
            m_NPCManager.Extra();
            while (!m_NPCManager.IsReady)
            {
                yield return null;
            }

            bool done = false;

            //ログインできない日自体が存在しない
            m_IsTomorrow = false;

            // Sets m_IsTomorrow when is_back_to_title is 1; OnCompleted sets done whether or not
            // the call succeeded and records a failure in m_NetworkError.
            AppModel.Instance.GetTurnDate()
            .ContinueWith(result =>
            {
                AppModel.AppTurnDate date = result.Result;
                if (date.is_back_to_title == 1)
                {
                    m_IsTomorrow = true;
                }
            })
            .OnCompleted(result =>
            {
                if (!result.Success)
                {
                    m_NetworkError = true;
                }
                done = true;
                Debug.Log("GetTurnDate done.");
            });

            while (!done)
            {
				yield return null;
			}

            // On a blocked login day, loading is hidden, a popup leads back to the title, and the
            // coroutine ends without turning on input.
            if (m_IsTomorrow)
            {
                LoadingController.Instance.HideBigLoading();
                PopUp.CreateTomorrowPopup(() =>
                {
                    GlobalUIController.Instance.ToTitle(true);
                });
                yield break;
            }


            done = false;

            m_MonthlyPackDay = false;

            m_Review = true;
            // m_Review is true only when the saved flag is not 0.
            int rev = PlayerPrefs.GetInt("PlayerProfileIsReviwed", 0);
            if (rev == 0)
            {
                m_Review = false;
            }

            if (m_Review)
            {
                //レビュー バナー
                m_ReviewTexture = new List<Texture>();
                // The banner texture is kept in m_ReviewTexture for the review popup, and its
                // resource slot is released right after loading.
                SLoadObj load = ResourceManager.Instance.LoadRequestStr("Textures/BannerReview/banner_review_00", string.Empty, EResDataType.ASSET_BUNDLE);
                while (!load.isLoaded)
                {
                    yield return null;
                }
                m_ReviewTexture.Add(load.getTexture2D());

                ResourceManager.Instance.Release(load.resourceId);
                load = null;
            }

            done = false;
            // Sets the tutorial level from the server: if fewer beginner quests are cleared than
            // exist, the tutorial is running; otherwise there is none.
            CatalogQuestModel.Instance.GetNewComp()
            .ContinueWith(ret =>
            {
                m_CatalogueComp = ret.Result;
                //旧チュートリアル回ってない
                if (m_CatalogueComp.number_of_quest.beginner_cleared != m_CatalogueComp.number_of_quest.beginner_all)
                {
                    CatalogueComp.QuestLevel = CatalogueComp.Level.TUTORIAL_RUNNING;
                }
                else
                {
                    CatalogueComp.QuestLevel = CatalogueComp.Level.TUTORIAL_NONE;
                }
            })
            .OnCompleted(ret =>
            {
                if (!ret.Success)
                {
                    m_NetworkError = true;
                }
                done = true;
                Debug.Log("GetNewComp done.");
            });

            while (!done)
            {
                yield return null;
            }

            if (m_DataMigration != null) m_DataMigration.SetActive(false);

			//DM
			m_DataMigAlert = false;

			//キャンペーン
			m_IsCampaignReceipt = false;

			// The campaign deadline starts at the server's current time and is shown in the
			// receipt alert.
			m_CampaignLimitDate = Solnelix.SessionContext.Current.ServerTime.Now;


            // All ready flags are true here, so a disconnect during the join and walk-in waits
            // below reloads the page.
            m_IsRefresh = false;
            m_IsReady = true;
            m_IsReadyMyPage = true;
			m_IsReadyRoom = true;
            while (true)
			{
                // Waits for the lobby event handle to report that it has joined.
                if (EventHandle.IsJoin()) {
                    break;
                }
                Debug.Log("EventHandle.IsJoin()");
                yield return 0;
            }

			while (!walkin)
			{
				Debug.LogWarning("Wait In.");
				yield return null;
			}

            ChatController.Instance.IsNotify = false;
            ChatController.Instance.ClearOthers();


            GlobalUIController.Instance.EnableNaviShield(false);

            //ローディング終了
            LoadingController.Instance.HideBigLoading();

			// Connects chat to this page: sent messages go through SendChatToServer, and the chat
			// button and footer are placed at the menu's current position.
			ChatController.Instance.HasTextBox = true;
			ChatController.Instance.PlayerTag = NPCManager.Instance.PlayerTag;
			ChatController.Instance.OnSendChatMessage = this.SendChatToServer;
			ChatController.Instance.SetChatButtonPosition(m_BottomPanel.localPosition);
			GlobalUIController.Instance.SetFooterPosition(m_BottomPanel.localPosition);
            GlobalUIController.Instance.SetTopSceneMode(true);
			GlobalUIController.Instance.Show(true);

            // Cleared before the refresh so Update does not reload the page until the continuation
            // has set the room and workers.
            m_IsReadyMyPage = false;
            m_IsReadyRoom = false;
			// When the lobby is connected, room and workers are set up and badge listeners
			// notified; SetRoom sets the room flag later, from its own callback. When it is not
			// connected, the room flag is set here because SetRoom never runs.
			MyPageModel.Instance.RefreshAsync().ContinueWith(_ => {
                if (m_NetworkError)
                {
                    Debug.LogWarning("NetworkError! mypage.");
                }
                else if (EventHandle.IsConnect())
                {
                    SetRoom();
                    SetWorker();
                    if (OnBadgeUpdateEvent != null) OnBadgeUpdateEvent();
                }
                else
                {
                    m_IsReadyRoom = true;
                }
                m_IsReadyMyPage = true;
                Debug.LogWarning("MyPage Ready!");
            });

            // Blocks tap movement until the menu panel has been shown.
            m_IsBusy = true;
            m_CharaPanel.SetActive(true);

			while (!m_IsReadyMyPage) {
				yield return null;
			}
			if (DataManager.IsFirstRun())
			{
			}

			// Shows the menu and turns on background touch only after MyPage data is ready.
			ShowMenuPanel(true);
            m_BackgroundCtrl.SetEnable(true);
            m_IsBusy = false;

            GetComponent<DailyBonusController>().CreateItem();

			// Starts the popup chain, which clears m_IsReady until Ready runs at its end.
			this.CheckEvent();

            // Keeps input locked for another half second before the shield is removed.
            this.Invoke("DisableShield", 0.5f);

			m_GardenBottom.gameObject.SetActive(false);
			
        }

		/// <summary>
		/// Taps are ignored while any popup is open; a fade time of exactly 1.0 uses the Navigate
		/// overload without a fade argument, and any other value passes it through.
		/// </summary>
		private void onTap(Type scene, float fadetime = 0.5f, System.Object param = null)
		{
			if (PopUp.IsAnyPopup())
			{
				Debug.Log("Popup alive...");
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2", 1, false);
            if (fadetime == 1.0f)
            {
                NavigationHelper.Instance.Navigate(scene, param, false);
            } else {
                NavigationHelper.Instance.Navigate(scene, param, null, fadetime, false);
            }
        }

        public void OnMuseumTap()
        {
			onTap(typeof(MuseumSceneController));
        }

		public void OnMissionTap()
        {
			onTap(typeof(MissionSceneController));
        }

		public void OnMatchingTap()
		{
			// Passes the matching button's mission level to the mission page as the navigation
			// parameter.
			onTap(typeof(MissionSceneController), 0.5f, m_MatchingButton.GetMissionLevel());
		} 

		public void OnGachaTap()
		{
			onTap(typeof(GachaSceneController));
		}

        public void OnShopTap()
        {
			onTap(typeof(ShopPage));
        }

        public void OnBoardTap()
        {
			onTap(typeof(CouponSceneController));
        }

		public void OnTeamTap()
		{
			onTap(typeof(CircleSceneController));
		}

		public void OnRoomTap()
		{
			onTap(typeof(RoomSelectSceneController));
		}

		public void OnCatalogueTap()
		{
			onTap(typeof(CatalogQuestSceneController));
		}

		//BETA QA やりとり
		public void OnDataMigTap()
		{
			// Asks for confirmation before going to the data migration page.
			PopUp.CreateCommonPrompt("[DEBUG]", "UNITY_EDITORでの確認用です。\n本来は、CBT版以外では機能しません。", () => {
				NavigationHelper.Instance.Navigate(typeof(DataMigrationSceneController), null, false);
			}, null, false);
		}

		private void OnTapCampaignReceipt()
		{
			// Choosing result 0 saves a "CampaignFailed" flag and opens the campaign site that
			// SetWorker stored when it added the campaign worker.
			string date = m_CampaignLimitDate.ToString(TextUtils.DateFormat());
			string time = m_CampaignLimitDate.ToString(TextUtils.TimeFormat());
			CampaignPopups.CreateReceiptAlert(date, time, (result) => {
				if (result == 0)
				{
					PlayerPrefs.SetInt("CampaignFailed", 1);
					PlayerPrefs.Save();
					Application.OpenURL(m_CampaignSite);
				}
			});
		}

		#region "move"
		//デッドゾーンでタップが完了したとき
		private void OnBGPressed(Vector3 endPosition)
		{
			// A tap in the dead zone only turns the avatar toward the tapped side and does not
			// move it.
			m_CharaCtrl.Rotate(endPosition.x < m_CharaCtrl.LocalPosition.x);
		}

		//移動可能ゾーンでタップが完了したとき
		private void OnBGClicked(Vector3 endPosition)
		{
			// Moves 30 percent of the way toward the tap: an avatar at x 0 tapped at x 500 aims
			// for x 150.
			this.StartMoveChara(Vector3.Lerp(m_CharaCtrl.LocalPosition, endPosition, 0.3f));
		}

		//タッチ開始
		private void StartMoveChara(Vector3 position)
		{
			// Ignored while m_IsBusy is set in Start.
			if (m_IsBusy)
			{
				return;
			}

			// The first move of this visit announces the player to the lobby and sends its current
			// position before the move begins.
			if (!m_Appear)
			{
				m_Appear = true;
				MyPageProfile visitor1 = MyPageProfile.PlayerInfo2MyPageProfile(ProfileModel.Instance.CurrentPlayer);
				EventHandle.SendAppearLoby( visitor1);
				this.SendMoveToServer();
			}

			this.MoveChara(position);
		}

		//移動中
		private void ChangeMoveChara(Vector3 position)
		{
			// Drag updates re-plan the move from the current position, replacing any move in
			// progress.
			if (m_IsBusy)
			{
				return;
			}

			this.MoveChara(position);
		}

		//終了
		private void EndMoveChara()
		{
            // Ends a drag by stopping the walk animation and sound, the avatar and background
            // tweens, and the move coroutine.
            SoundManager.Instance.StopSE();
            m_CharaCtrl.StopWalkAnim();

            m_CharaCtrl.CancelMove();
            m_SchoolBGCtrl.CancelMove();

            if (m_MoveCoroutine != null)
            {
                StopCoroutine(m_MoveCoroutine);
            }
		}

		//移動演出
		private void MoveChara(Vector3 endPosition)
		{
            // Cancels both tweens and the previous coroutine before planning again, so two moves
            // never run at once.
            m_CharaCtrl.CancelMove();
            m_SchoolBGCtrl.CancelMove();

            if (m_MoveCoroutine != null)
            {
                StopCoroutine(m_MoveCoroutine);
            }

            this.CalcMoveDistance(endPosition);

            m_MoveCoroutine = this.IMoveChara();
			StartCoroutine(m_MoveCoroutine);
		}

		//移動距離計算
		private void CalcMoveDistance(Vector3 endPosition)
		{
            // Splits one move into avatar and background deltas. An avatar off centre (beyond
            // ±0.1) walks first, and a move that crosses the centre sends it back to x 0 and
            // leaves the rest to the background. A centred avatar scrolls the background instead,
            // and the avatar only moves for whatever the background cannot absorb.
            m_MoveData.Reset();

            m_CharaCtrl.Rotate(endPosition.x < m_CharaCtrl.LocalPosition.x);
            // 走る分の距離
            Vector3 runDiff = m_CharaCtrl.transform.localPosition - endPosition;

            // Chara
            if (m_CharaCtrl.LocalPosition.x > 0.1f)
            {
                if (endPosition.x < m_CharaCtrl.LocalPosition.x)
                {
                    if (endPosition.x < 0)
                    {
                        // A leftward target past centre: the avatar returns to x 0 and the
                        // background scrolls by -endPosition.x.
                        m_MoveData.Type = MoveType.MixC2B;
                        m_MoveData.CharaDelta.x = -m_CharaCtrl.LocalPosition.x;
                        m_MoveData.BGDelta.x = -endPosition.x;
                    }
                    else
                    {
                        m_MoveData.Type = MoveType.CharaOnly;
                        m_MoveData.CharaDelta.x = endPosition.x - m_CharaCtrl.LocalPosition.x;
                    }
                }
                else
                {
                    m_MoveData.Type = MoveType.CharaOnly;
                    // Moving further right is clamped at CHARA_RIGHT_LIMIT.
                    if (endPosition.x > CHARA_RIGHT_LIMIT)
                    {
                        m_MoveData.CharaDelta.x = CHARA_RIGHT_LIMIT - m_CharaCtrl.LocalPosition.x;
                    }
                    else
                    {
                        m_MoveData.CharaDelta.x = endPosition.x - m_CharaCtrl.LocalPosition.x;
                    }
                }
            }
            else if (m_CharaCtrl.LocalPosition.x < -0.1f)
            {
                // The avatar is left of centre: this mirrors the right-side case, clamped at
                // CHARA_LEFT_LIMIT.
                if (endPosition.x > m_CharaCtrl.LocalPosition.x)
                {
                    if (endPosition.x > 0)
                    {
                        m_MoveData.Type = MoveType.MixC2B;
                        m_MoveData.CharaDelta.x = -m_CharaCtrl.LocalPosition.x;
                        m_MoveData.BGDelta.x = -endPosition.x;
                    }
                    else
                    {
                        m_MoveData.Type = MoveType.CharaOnly;
                        m_MoveData.CharaDelta.x = endPosition.x - m_CharaCtrl.LocalPosition.x;
                    }
                }
                else
                {
                    m_MoveData.Type = MoveType.CharaOnly;
                    if (endPosition.x < CHARA_LEFT_LIMIT)
                    {
                        m_MoveData.CharaDelta.x = CHARA_LEFT_LIMIT - m_CharaCtrl.LocalPosition.x;
                    }
                    else
                    {
                        m_MoveData.CharaDelta.x = endPosition.x - m_CharaCtrl.LocalPosition.x;
                    }
                }
            }
            else
            {
                // Centred avatar: the background target is its position plus runDiff, clamped
                // between AnchorRight.x minus 3200 and AnchorLeft.x; hitting either bound makes
                // the move MixB2C.
                Vector3 temp = m_SchoolBGCtrl.LocalPosition + runDiff;

                if (temp.x > m_AnchorLeft.localPosition.x)
                {
                    temp.x = m_AnchorLeft.localPosition.x;
                    m_MoveData.Type = MoveType.MixB2C;
                }
                else if (temp.x < m_AnchorRight.localPosition.x - 3200.0f)
                {
                    temp.x = m_AnchorRight.localPosition.x - 3200.0f;
                    m_MoveData.Type = MoveType.MixB2C;
                }
                else
                {
                    m_MoveData.Type = MoveType.BackgroundOnly;
                }
                m_MoveData.BGDelta.x = temp.x - m_SchoolBGCtrl.LocalPosition.x;

                if (m_MoveData.Type != MoveType.BackgroundOnly)
                {
                    // The part of runDiff the clamped background could not take is given to the
                    // avatar, limited to its anchors. Example: runDiff.x -300 with only -100 left
                    // gives BGDelta.x -100, and the avatar moves +200.
                    float tempX = m_CharaCtrl.LocalPosition.x + (m_MoveData.BGDelta.x - runDiff.x);
                    if (tempX > CHARA_RIGHT_LIMIT)
                    {
                        tempX = CHARA_RIGHT_LIMIT;
                    }
                    else if (tempX < CHARA_LEFT_LIMIT)
                    {
                        tempX = CHARA_LEFT_LIMIT;
                    }
                    m_MoveData.CharaDelta.x = tempX - m_CharaCtrl.LocalPosition.x;
                }
            }

            // BG
            float tempY = m_SchoolBGCtrl.LocalPosition.y + runDiff.y;
            // The background Y target is clamped to the range 150 to 470 from the constants, and
            // the resulting vertical change is shared out below.
            if (tempY > BG_BOTTOM_LIMIT)
            {
                tempY = BG_BOTTOM_LIMIT;
            }
            else if (tempY < BG_TOP_LIMIT)
            {
                tempY = BG_TOP_LIMIT;
            }

            float deltaY = tempY - m_SchoolBGCtrl.LocalPosition.y;
            // When both deltas move in x, Y is split by their share of x: with BGDelta.x -100,
            // CharaDelta.x 300 and deltaY 80, the background gets 20 and the avatar 60. Otherwise
            // it goes entirely to whichever one moves.
            if (m_MoveData.BGDelta.x != 0 && m_MoveData.CharaDelta.x != 0)
            {
                m_MoveData.BGDelta.y = deltaY * Mathf.Abs(m_MoveData.BGDelta.x) / (Mathf.Abs(m_MoveData.BGDelta.x) + Mathf.Abs(m_MoveData.CharaDelta.x));
                m_MoveData.CharaDelta.y = deltaY - m_MoveData.BGDelta.y;
            }
            else if (m_MoveData.BGDelta.x == 0 && m_MoveData.CharaDelta.x != 0)
            {
                m_MoveData.CharaDelta.y = deltaY;
            }
            else
            {
                m_MoveData.BGDelta.y = deltaY;
            }

        }

        //下のメニューパネルの表示非表示
        private void ShowMenuPanel(bool isShow)
		{
            // Kills any running panel tween first, so show and hide calls in quick succession do
            // not fight.
            HOTween.Kill(m_BottomPanel);

            if (isShow)
            {
                ChatController.Instance.Show(true);

                // A half-second slide back to the saved position; the update callback keeps the
                // chat button and footer aligned with the panel.
                HOTween.To(m_BottomPanel, 0.5f,
                            new TweenParms()
                                .Prop("localPosition", m_BottomPanelPosition)
                                .OnUpdate(MoveBottomPanelUpdate)
                );
            }
            else
            {
                HOTween.To(m_BottomPanel, 0.5f,
                            new TweenParms()
                                .Prop("localPosition", m_BottomPanelPosition - Vector3.up * 200.0f)
                                .OnUpdate(MoveBottomPanelUpdate)
                );
            }
        }

		private void MoveBottomPanelUpdate()
        {
			ChatController.Instance.SetChatButtonPosition(m_BottomPanel.localPosition);
			GlobalUIController.Instance.SetFooterPosition(m_BottomPanel.localPosition);
        }

		private void DisableShield()
		{
			// The shield can already be gone when this delayed Invoke fires.
			if (m_Shield == null)
			{
				Debug.Log("TopSceneController:DisableShield Shiled : null");
				return;
			}
			m_Shield.SetActive(false);
		}

        //移動演出用コルーチン
		private IEnumerator IMoveChara()
        {
            // Speed is 400 units per second: a background move of magnitude 200 takes 0.5 seconds.
            float timeRatio = 400.0f;

            switch (m_MoveData.Type)
            {
                case MoveType.BackgroundOnly:
                    //背景だけを連続して動かす
                    {
                        // Animates the background while the avatar plays its walk cycle in place,
                        // then waits for the tween's duration.
                        float bgMoveTime = m_MoveData.BGDelta.magnitude / timeRatio;

                        m_SchoolBGCtrl.Move(bgMoveTime, m_MoveData.BGDelta.x, m_MoveData.BGDelta.y);
                        m_CharaCtrl.StartWalkAnim();
                        yield return new WaitForSeconds(bgMoveTime);
                    }
                    break;

                // Any type other than BackgroundOnly clears the move data and ends the coroutine
                // here, without moving or sending a position.
                default:
                    {
                        m_MoveData.Reset();
                        Debug.Log("Chan't move! : " + m_MoveData.Type);
                        yield break;
                    }
            }

            // 移動中でなければ止める
            if (m_BackgroundCtrl.IsTouching)
            {
                // While the finger is still down, fires the move-start event again so the
                // background controller starts the next move.
                m_BackgroundCtrl.SendMoveStartedEvent();
            }
            else
            {
                // After the finger lifts, the walk animation and sound go on for 0.2 seconds
                // before stopping.
                yield return new WaitForSeconds(0.2f);
                m_CharaCtrl.StopWalkAnim();
                SoundManager.Instance.StopSE();
            }

            // Reports the end position to the lobby after each completed move.
            SendMoveToServer();
        }
        #endregion

		//Minigame
		public void RecvShowPlayers(LobbyRunnerData data)
		{
			Debug.Log("[Top:] RecvShowPlayers");
			// Marks the mini game handle ready when the player list arrives.
			EventHandle.Ready();
		}

        //サーバとの通信を監視
        protected override void Update()
        {
			//サーバ通信切断時
			if (!m_IsRefresh && !EventHandle.IsConnect())
			{
				// A lost connection reloads the page only when no popup chain, MyPage refresh or
				// room fetch is pending and this page is the current one; otherwise it is only
				// logged, and later frames check again.
				Debug.LogWarning("TopSceneController : Refresh");
				if (m_IsReady==false)
				{
					Debug.Log("Disconnect but wait Popups...");
				}else if (m_IsReadyMyPage==false)
				{
					Debug.Log("Disconnect but wait MyPage...");
				}
				else if (m_IsReadyRoom == false)
				{
					Debug.Log("Disconnect but wait Room...");
				}
				else if (NavigationHelper.Instance.isCurrentType(typeof(TopSceneController)))
				{
                    Debug.LogWarning("m_IsReadyMyPage : "+ m_IsReadyMyPage);
					Debug.LogWarning("m_IsReadyRoom : " + m_IsReadyRoom);

                    // The flag is set first so that later frames skip this block and SetMatching
                    // stops changing the button while the reload runs.
                    m_IsRefresh = true;
					PopUp.CloseAll();
					ChatController.Instance.SwitchOff();
					GlobalUIController.Instance.HideAll(true);
					NavigationHelper.Instance.Refresh(null, 0.5f);

                    if (KeyboardPlugin.IsShow)
                    {
                        KeyboardPlugin.Hide();
                    }
				}
			}

            // While the background has not reached its target, NPCManager.IsWalk is set to true.
            if (!m_SchoolBGCtrl.IsArrived && m_NPCManager!=null)
            {
                m_NPCManager.IsWalk = true;
            }
            // Polls the matching state every frame.
            CheckMatching();
        }

		#region "チャット"
		//サーバにチャットメッセージ送信
		public void SendChatToServer(MessageTokenType tokenType, string msg)
		{
			// Wraps the chat text with its token type and sends it through the lobby handle.
			MessageToken message = new MessageToken(tokenType, msg);

            EventHandle.SendMessage(message);
        }

        //受信したチャットメッセージを処理
        public void RecvShowChatMessage(int playerIndex, MessageToken[] message)
		{
			// Lobby events can still arrive after the page has been torn down by a network error,
			// so they are dropped here.
			if (m_NPCManager == null)
			{
                Debug.LogWarning("RecvShowChatMessage(m_NPCManager == null)");
                //ネットワークエラーで画面消してから反応する
                return;
            }

			if (message != null && message.Length > 0)
			{
				// A negative index, which the log text describes as the player itself or someone
				// not in the lobby, drops the message.
				int NPCIndex = m_NPCManager.SearchPlayer(playerIndex);
				if (NPCIndex < 0)
				{
					Debug.Log("[RecvShowChatMessage]自分かロビーにいない : " + playerIndex);
					return;
				}
				m_NPCManager.RecvShowChatMessage(NPCIndex, message);
			}
		}
		#endregion

        //受信した他プレイヤーの登場演出を処理
        public void RecvAppearLoby(int playerIndex, MyPageProfile prof)
        {
            if (m_NPCManager == null)
            {
                Debug.LogWarning("RecvAppearLoby(m_NPCManager == null)");
                //ネットワークエラーで画面消してから反応する
                return;
            }
            m_NPCManager.RecvAppearLoby(playerIndex, prof);
        }

        //移動を送信
        private void SendMoveToServer()
        {
            // The lobby position is the background's converted position plus the avatar's local
            // offset.
            var pos = m_SchoolBGCtrl.ConvertPos();
            pos += m_CharaCtrl.LocalPosition;
            
            EventHandle.SendMoveLoby(new Vec3Mini(pos.x, pos.y, pos.z));
        }

        //受信した他プレイヤーの移動処理
        public void RecvMoveLoby(int playerIndex, Vec3Mini v)
        {
            if (m_NPCManager == null)
            {
                Debug.LogWarning("RecvMoveLoby(m_NPCManager == null)");
                //ネットワークエラーで画面消してから反応する
                return;
            }
            m_NPCManager.RecvMoveLoby(playerIndex, v);
        }

		//他プレイヤー切断
		public void RecvPlayerDisconnect(int playerIndex)
		{
            if (m_NPCManager == null)
			{
                Debug.LogWarning("RecvPlayerDisconnect(m_NPCManager == null)");
				return;
			}
			// Removes the disconnected player's NPC.
			m_NPCManager.RecvPlayerDisconnect(playerIndex);
		}

		//ワーカー設定
		private void SetWorker(){
            // Adds NPC workers for the lobby spots: gacha, team, daily, museum and shop each time,
            // coupon only outside the tutorial, and campaign only when a receipt is pending.
            int id = 12; //ガチャ
            m_NPCManager.AddWorker(id, "gacha");
            if (m_EnableCoupon)
            {
                id = 13; //クエスト
                m_NPCManager.AddWorker(id, "coupon");
            }
            id = 14; //チーム
            m_NPCManager.AddWorker(id, "team");
            id = 15; //デイリーボーナス
            m_NPCManager.AddWorker(id, "daily");
            id = 2; //ショップ
            id = 9; //ミュージアム
            m_NPCManager.AddWorker(id, "museum");
            id = 10; //ショップ
            m_NPCManager.AddWorker(id, "shop");

            id = 16; //お知らせ
			// The campaign worker's tap opens the receipt alert, and the site opened from that
			// alert is stored here.
			if (m_IsCampaignReceipt)
			{
                id = 17; //お知らせ
                m_NPCManager.AddWorker(id, "campaign", OnTapCampaignReceipt);
				m_CampaignSite = CampaignPopups.GetCampaignSite();
			}

			//エリアプレイヤー表示
			id = m_MyRoomNo;
			id += 1000;
		}

        //ルーム情報
        private void SetRoom()
		{
			// Takes the room number from NetworkSettings and writes it to PlayerPrefs only when it
			// differs from the stored value, which defaults to 1.
			m_MyRoom = NetworkSettings.LobbyRoomNumber;
			m_MyRoomNo = m_MyRoom;
			ChatController.Instance.LobbyRoomId = m_MyRoomNo;
			int rem = PlayerPrefs.GetInt("RoomNumber", 1);
			if (m_MyRoom != rem)
			{
				PlayerPrefs.SetInt("RoomNumber", m_MyRoom);
				PlayerPrefs.Save();
			}

			// Fills the room labels and number from the entry whose id matches m_MyRoom; after
			// this, m_MyRoomNo holds that entry's room_id.
			LobbyRoomModel.Instance.GetRoomInfo().OnCompleted(op => {
                if (m_NetworkError)
                {
					Debug.LogWarning("NetworkError! room.");
                }
                else
                {
					Solnelix.Models.LobbyRoomContentsList contlist = LobbyRoomModel.Instance._current;
					// When no entry matches, the labels stay empty and the room button stays
					// disabled.
					Solnelix.Models.LobbyRoomContent contlist2 = System.Array.Find(contlist.list, obj => obj.id == this.m_MyRoom);
					if (contlist2 != null)
					{
						this.m_MyRoomName.text = contlist2.room_name;

						this.m_MyRoomNo = contlist2.room_id;
						this.m_RoomName.text = contlist2.room_name;
						
						
						this.m_RoomNumber.gameObject.SetActive(true);
						this.m_RoomNumber.integer = contlist2.room_id;
						this.m_RoomButton.isEnabled = true;
					}

					int tmpno = this.m_MyRoomNo;
					tmpno += 1000;
                }
                // Set even on network error or when no entry matches, so Update's disconnect check
                // is not held up forever.
                this.m_IsReadyRoom = true;
                Debug.LogWarning("GetRoomInfo Ready!");
            });
		} 

        //マッチング
        private void CheckMatching()
		{
			// Calls SetMatching only when the polled state differs from the cached one, so the
			// tween runs once per change.
			bool check = m_Matching.IsMatching();
			if (check != m_IsMatching)
			{
				SetMatching(check);
			}
		}

		private void SetMatching(bool matching)
		{
			// Once a reload has started, the state is left unchanged, so CheckMatching keeps
			// seeing the difference and calling again.
			if (m_IsRefresh) return;

			if (matching)
			{
				// Sets the button icon from the current match ID before sliding the button and
				// notice in.
				m_MatchingButton.SetIcon(m_Matching.GetMatchingID());
				m_MatchingButton.In();
				m_MatchingNotice.In();
			}
			else
			{
				m_MatchingButton.Out();
				m_MatchingNotice.Out();
			}

			m_IsMatching = matching;
		}

        //アバターのリロード
        private void CreateAvatar()
        {
            // Collects texture path and id pairs for face, hair and any worn head, body and foot
            // items; a path already in the dictionary is skipped so each part loads once.
            m_ReloadAvatar = true;
                Solnelix.Models.Avatar ava = ProfileModel.Instance.CurrentPlayer.Avatar;

                Dictionary<string, string> dic = new Dictionary<string, string>();
                string path = string.Empty;
                string id = string.Empty;

                path = Utilities.GetFacePath(ava.Face.Id);
                id = ava.Face.Id.ToString();
                if (!dic.ContainsKey(path))
                {
                    dic.Add(path, id);
                }

                path = Utilities.GetHairPath(ava.Haircut.Id);
                id = ava.Haircut.Id.ToString();
                if (!dic.ContainsKey(path))
                {
                    dic.Add(path, id);
                }

                if (ava.HeadEquipmentNoSKill != null)
                {
                    path = Utilities.GetHeadEquipmentPath(ava.HeadEquipmentNoSKill.Data.Id);
                    id = ava.HeadEquipmentNoSKill.Data.Id.ToString();
                    if (!dic.ContainsKey(path))
                    {
                        dic.Add(path, id);
                    }
                }

                if (ava.BodyEquipmentNoSkill != null)
                {
                    path = Utilities.GetBodyEquipmentPath(ava.BodyEquipmentNoSkill.Data.Id);
                    id = ava.BodyEquipmentNoSkill.Data.Id.ToString();
                    if (!dic.ContainsKey(path))
                    {
                        dic.Add(path, id);
                    }
                }

                if (ava.FootEquipmentNoSkill != null)
                {
                    path = Utilities.GetFootEquipmentPath(ava.FootEquipmentNoSkill.Data.Id);
                    id = ava.FootEquipmentNoSkill.Data.Id.ToString();
                    if (!dic.ContainsKey(path))
                    {
                        dic.Add(path, id);
                    }
                }

                // After loading, the atlases are passed to LiveTexture in the dictionary's key
                // order to rebuild the "user" avatar texture, and the flag Start waits on is
                // cleared.
                AvatarPartsLoader.Instance.Load(dic, () => {
                    List<UIAtlas> list = new List<UIAtlas>();
                    foreach (var key in dic.Keys)
                    {
                        list.Add(AvatarPartsLoader.Instance.GetAtlas(dic[key]));
                    }
                    LiveTexture.Instance.Create(list, "user");
                    LiveTexture.Instance.IsNeedUpdateAvatarAtlas = false;
                    m_ReloadAvatar = false;

                    Debug.LogWarning("Reload End.");
                });
        }
		#region "イベント"
		//チュートリアルなどを通知
		private void CheckEvent()
		{

			//おしらせがあるので準備しておく
			m_IsReady = false;

			// The popup chain is a series of callbacks: each step either shows a popup whose close
			// handler calls the next step, or calls the next step directly. Navigating away ends
			// the chain without calling Ready.
			if (!CheckAppealMark())
			{
				CheckCatalogue();
			}
		}

		private void AppealFinish()
		{
			CheckCatalogue();
		}

		private bool CheckAppealMark()
		{
			// Returns false when there are no appeal marks, so CheckEvent moves straight to the
			// catalogue step.
			m_AppealMark = m_Complete.GetAppealMark();
			if (m_AppealMark == null) return false;
			int markNum = m_AppealMark.Count;
			if (markNum == 0) return false;

            // Cleared and total beginner quest counts come from the catalogue result; without it,
            // the defaults are 0 and 6.
            int all = 0;
            int remaintask = 6;
            if (m_CatalogueComp != null)
            {
                all = m_CatalogueComp.number_of_quest.beginner_cleared;
            }
            if (m_CatalogueComp != null)
            {
                remaintask = m_CatalogueComp.number_of_quest.beginner_all;
            }
            m_Complete.BeginAppealMark(m_AppealMark, all, remaintask);

            // AppealFinish, called when the appeal display ends, continues the chain at
            // CheckCatalogue.
            m_Complete.OnAppealFinish = AppealFinish;

            return true;
		}

		private void CatalogueFinish()
		{
			CheckMonthlyPack();
		}

		private void CheckCatalogue()
		{
            // With no catalogue data or no rewards, the chain goes straight to the monthly pack
            // step.
            if (m_CatalogueComp == null || m_CatalogueComp.reward.Length < 1)
            {
                //新規
                CheckMonthlyPack();
            }
            else
            {
                m_Complete.BeginCatalogue(m_CatalogueComp);

                m_Complete.OnCatalogueFinish = CatalogueFinish;
            }

		}

		//1/2MONTHLY PACK GET
		private void MonthlyResult(int select)
		{
			// Choosing 0 opens the diamond shop and leaves the page; any other choice continues
			// with data migration.
			if (select == 0)
			{
				NavigationHelper.Instance.Navigate(typeof(ShopPage), ShopPage.ShopType.ShopDiamond.ToString(), true);
			}
			else
			{

				CheckDataMigration();
			}
		}

		private void CheckMonthlyPack()
		{
			// Start sets m_MonthlyPackDay to false before the chain, and when it is false this
			// step moves on to the data migration check.
			if (m_MonthlyPackDay)
			{
				PopUp.CreateNewCommonPopup(
					SR.TitleLoginBonusMonthlyPackTitle,
					SR.TitleLoginBonusMonthlyPackMsg,
                    MonthlyResult,
					null
				);

			}
			else
			{

				CheckDataMigration();
			}
		}

		//完了通知とあとで設定
		private void DataMigResult(int select)
		{
			// Saves the time the alert was answered, whichever button was chosen.
			string now = DateTime.Now.ToString();
			PlayerPrefs.SetString("DataMigAlertDate", now);
			PlayerPrefs.Save();

			// Choosing 0 opens data migration and leaves the page; any other choice continues to
			// the review check.
			if (select == 0)
			{
				NavigationHelper.Instance.Navigate(typeof(DataMigrationSceneController),null,true);
			}
			else
			{
				CheckReview();
			}

		}

		private void CheckDataMigration()
		{
			// The alert has a "now" button (result 0) and a "later" button, laid out vertically.
			if (m_DataMigAlert)
			{
                List<NewCommonPopupButton.ButtonInfo> blist = new List<NewCommonPopupButton.ButtonInfo>();
                NewCommonPopupButton.ButtonInfo enable = new NewCommonPopupButton.ButtonInfo(SR.BetaSerialNowButton, NewCommonPopupButton.BGType.Decide);
                blist.Add(enable);
                NewCommonPopupButton.ButtonInfo disable = new NewCommonPopupButton.ButtonInfo(SR.BetaSerialLaterButton, NewCommonPopupButton.BGType.Normal);
                blist.Add(disable);

                NewCommonPopupSettings set = new NewCommonPopupSettings { Title = SR.BetaSerialPopupAlertTitle, Content = SR.BetaSerialPopupAlertMsg1, Notes = SR.BetaSerialPopupAlertMsg2, Buttons = blist,
                    Layout = NewCommonPopupSettings.ButtonLayout.Vert };
                PopUp.CreateNewCommonPopup(set, null, DataMigResult);
            }
			else
			{
				CheckReview();
			}
		}

        //レビュー取得ポップアップ
        private void CreateReviewPopup(Action<int> callback)
		{
			// Button order fixes the result codes: the go button is 0 and the pass button is 1.
			List<NewCommonPopupButton.ButtonInfo> blist = new List<NewCommonPopupButton.ButtonInfo>();
			string title = SR.ReviewPopupTitle;
			string msg = SR.ReviewPopupMsg;
			NewCommonPopupButton.ButtonInfo gobut = new NewCommonPopupButton.ButtonInfo(SR.ReviewButtonGo, NewCommonPopupButton.BGType.Decide);
			blist.Add(gobut);
			NewCommonPopupButton.ButtonInfo passbut = new NewCommonPopupButton.ButtonInfo(SR.ReviewButtonPass, NewCommonPopupButton.BGType.Normal);
			blist.Add(passbut);

			NewCommonPopupSettings set = new NewCommonPopupSettings
			{
				Icon = NewCommonPopupIcons.IconType.ReviewBanner,
				Cost = 0,
				Title = title,
				Content = msg,
				Buttons = blist,
				Count = m_ReviewTexture.Count
			};

			// The popup shows the banner textures loaded in Start, and Count is set to how many
			// there are.
			PopUp.CreateNewCommonPopup(set, m_ReviewTexture, callback);
		}

		//リザルトチェック
		private void ReviewFinish(int select)
		{
			//バナーを消す
			if (m_ReviewTexture != null)
			{
				// Drops the banner references once the popup has closed.
				for (int i = 0; i < m_ReviewTexture.Count; i++)
				{
					m_ReviewTexture[i] = null;
				}
				m_ReviewTexture.Clear();
			}

			//レビュー状態を保存
			PlayerPrefs.SetInt("PlayerProfileIsReviwed", 0);
            PlayerPrefs.Save();

			// Choosing go reports the review to the server, opens the store page once that call
			// completes, and then calls Ready.
			if (select == 0)
			{
                //スキップOK レビューダイアログ表示
                ProfileModel.Instance.UpdateReview().OnCompleted(result => {
					string url = ForceUpdatePopup.GetShopURL();
					Application.OpenURL(url);
					//操作ブロック板ひっこめ
					Ready();
				});
			}
			else
			{
				Ready();
			}
		}

		//レビュー取得ポップアップ
		private void CheckReview()
		{
			if (m_Review)
			{
				//スキップOK レビューダイアログ表示
                CreateReviewPopup((result) => {
					//リザルトチェック
					ReviewFinish(result);
				});
			}
			else
			{
				Ready();
			}
		}
		#endregion

		private void Ready()
		{
			// End of the popup chain: turns the back key on and sets m_IsReady, which lets a
			// disconnect reload the page again.
			GlobalUIController.Instance.EnableBackKey = true;
			m_IsReady = true;
			// A chat requested through navigation opens here, once the popups are gone; otherwise
			// mini chat polling starts.
			if (IsOpenChat)
			{
				IsOpenChat = false;
                StartCoroutine(openChat());
			}
			else
			{
                MiniChatController.Instance.TakePolling();
			}
            // Starts the matching check, which CheckMatching polls every frame.
            m_Matching.Begin(true,false);

            m_PallingState = true;

            Debug.LogWarning("Topscene Ready!");
		}

		private void dummy(string input)
		{
			// Logs the input, or "--" when it is null, and then finishes like the last step of the
			// chain.
			Debug.LogWarning(input == null ? "--":input);
			Ready();
		}

        IEnumerator openChat()
        {
            // Waits a tenth of a second before opening chat, and skips opening it if chat is
            // already open.
            yield return new WaitForSeconds(0.1f);
            if (!ChatController.Instance.IsOpen)
            {
                ChatController.Instance.OnChatTap();
            }
        }

        //移動量データ
        private class MoveData
        {
            /// <summary>
            /// Decides which branch IMoveChara takes.
            /// </summary>
            public MoveType Type;
            /// <summary>
            /// Planned avatar offset in local units.
            /// </summary>
            public Vector2 CharaDelta;
            /// <summary>
            /// Planned background offset, moving opposite to the avatar's direction of travel.
            /// </summary>
            public Vector2 BGDelta;

            public MoveData()
            {
                Type = MoveType.BackgroundOnly;
                CharaDelta = Vector2.zero;
                BGDelta = Vector2.zero;
            }

            /// <summary>
            /// Restores the BackgroundOnly type and zero deltas without allocating a new object.
            /// </summary>
            public void Reset()
            {
                Type = MoveType.BackgroundOnly;
                CharaDelta.x = 0.0f;
                CharaDelta.y = 0.0f;
                BGDelta.x = 0.0f;
                BGDelta.y = 0.0f;
            }
        }

        //移動の種類
        private enum MoveType
        {
            /// <summary>
            /// Only the background scrolls while the avatar stays centred.
            /// </summary>
            BackgroundOnly,
            /// <summary>
            /// The background scrolls until it reaches a bound, then the avatar covers the rest.
            /// </summary>
            MixB2C,
            /// <summary>
            /// The avatar walks back to centre, then the background covers the rest.
            /// </summary>
            MixC2B,
            /// <summary>
            /// Only the avatar moves, limited by its anchors.
            /// </summary>
            CharaOnly,
        }
	}
}
