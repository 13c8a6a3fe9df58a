/*
 * Runs the title page. Its Start coroutine runs the one-time setup, guarded by _isInitialize: it
 * waits for the host and app info, loads the background texture from an asset bundle, initializes
 * data, tweening and the sign-in and analytics plugins, and fills the labels. Tapping start runs
 * AppStartProcess, which boots the app and may prompt for an update. It then either sends an
 * unregistered player through the agreement popup to DataDownloadSceneController with
 * RegistrationScene as the next scene, or signs in and goes through the download scene to
 * LoginBonusSceneController. The menu offers data repair, which deletes downloaded data and
 * returns here through the download scene, along with data transfer, contact and website. Update
 * polls the prompt and sign-in flags set by OnNavigatedTo and the tap handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Beltelio.UI;
using Holoville.HOTween;
using Solnelix;

namespace ZendeTra
{
    internal class TitleSceneController : Page {

        public UILabel Version;
        public GameObject SignInBtn;
        public GameObject LeaderBoardBtn;
        public GameObject OptimizeBtn;
        public GameObject ServerSelect;
        public GameObject DeleteBtn;
        public GameObject iOSInfomation;

        private enum TitleMenu {
            Repair,
            Transfer,
            Information,
            Website,
        }


        [SerializeField]
        private UILabel _userCodeLabel;

        [SerializeField]
        private UILabel _currentServerLabel;

        [SerializeField]
        private UITexture _backGroundTex;

        [SerializeField]
        private UISprite _backGround;

        private SLoadObj _Loader;
        /// <summary>
        /// Blocks repeated start taps. It is cleared again only when sign-in fails.
        /// </summary>
        private bool _isClicked;
        /// <summary>
        /// Set when this page is reached with a parameter. Update shows the data repair prompt once
        /// navigation has finished.
        /// </summary>
        private bool _isConfirm;
        private bool _isInitialize;
        /// <summary>
        /// Set by OnYahooSignInTap and polled by Update until YConnectController's check stops
        /// returning 2.
        /// </summary>
        private bool _isYConnected;
        private bool _isSign;
        private bool _isGrowthToken;

        /// <summary>
        /// Unity runs this Start as a coroutine. Yielding null or 1 both wait one frame.
        /// </summary>
        private System.Collections.IEnumerator Start() {
            LoadingController.Instance.ShowBigLoading();
            if (!_isInitialize) {
                var op = Solnelix.Models.AppModel.Instance.ApiGetHost();
                while (!op.IsCompleted)
                {
                    yield return null;
                }

                var op2 = Solnelix.Models.AppModel.Instance.GetAppInfo();
                while (!op2.IsCompleted)
                {
                    yield return 1;
                }

                _Loader = ResourceManager.Instance.LoadRequestStr("Textures/BGTitle/BGTitle000_T", "", EResDataType.ASSET_BUNDLE);
                // When the load request returns null, the background is left as it is, and
                // OnDestroy returns early because there is nothing to release.
                if (_Loader != null) {
                    while (!_Loader.isLoaded) {
                        yield return null;
                    }
                    _backGroundTex.mainTexture = _Loader.getTexture2D();
                }
                // The big loading indicator is hidden only after the rest of the frame has been
                // drawn.
                yield return new WaitForEndOfFrame();

                LoadingController.Instance.HideBigLoading();
                DataManager.Init();

                HOTween.Init();


                #region シーン移行直後に全てのポップアップと、popupを閉じさせる
                PopUp.CloseAll();

                ServerSelect.SetActive(false);
                DeleteBtn.SetActive(false);
                #endregion

                #region  メタップス
                MetapsAnalyticsScript.Offerwall _offerwall = new MetapsAnalyticsScript.Offerwall("YOUR_METAPS_APP_ID");
                _offerwall.Initialize();
                MetapsAnalyticsScript.Offerwall.ConfirmRewards();
                //ログ表示
                MetapsAnalyticsScript.SetLogEnabled(true);
                #endregion

                this.SignInBtn.SetActive(true);
                this.UpdateGPGSIcon();
                Prime31.TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

                SoundManager.Instance.PlayBGM("Sound/BGM/jgl_title", 0.5f);

                var ver = VersionContext.Current.ClientVersion;
                Version.text = "ver " + ver.ToString(3);

                int userCode;
                // The user code is written only for a registered user, and the label is hidden in
                // either case.
                if (Solnelix.Models.ProfileModel.TryGetRegisteredUserCode(out userCode)) {
                    _userCodeLabel.text = "UserCode\n\n" + userCode.ToString();
                }
                _userCodeLabel.gameObject.SetActive(false);

                UpdateServerLabel();

                _isInitialize = true;
            }
		}

        public void Update() {

			if (_isInitialize)
			{
				// Waiting until navigation ends keeps the prompt from opening during a page
				// transition.
				if (_isConfirm && !NavigationHelper.Instance.IsNavigating)
				{
					_isConfirm = false;
					//最初のSigninとData修復のダイアログ表示
					PopUp.CreateNewCommonPrompt(SR.TitlePopupDataRepairTitle,SR.TitlePopupDataRepairConfirm);
				}
			}

			//認証ステータスをみて、signInが終わったら、意図的に描画を終了する
			if (this._isYConnected) {
				// While the check returns 2, Update leaves and polls again the next frame. Any
				// other value clears the flag and, the first time only, calls SignIn.
				if (YConnectController.Instance.CheckSignUp() == 2) {
					return;
				}

				_isYConnected = false;

				if (this._isSign == false) {
					_isSign = true;
					YConnectController.Instance.SignIn();//再SignInさせるイベントを入れる
                }
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (e.Parameter != null)
            {
                _isConfirm = true;
            }
        }

        void OnDestroy()
        {
            // Only a page that requested the background owns a resource to release. The atlas and
            // texture references are cleared before the resource is released.
            if (_Loader == null) return;

            if (_backGround != null)
            {
                _backGround.atlas = null;
            }

            if (_backGroundTex != null)
            {
                _backGroundTex.mainTexture = null;
            }

            ResourceManager.Instance.Release(_Loader.resourceId);

            Debug.Log("OnDestroy(" + name + ")");
            OnDestory();
        }

        private void UpdateServerLabel()
        {
            _currentServerLabel.text = "サーバー選択";
        }


        public void onOptimize()
        {
            (new YSmartOptimizerPlugin ()).startGrayModeAnimationOn ();
        }


        public void onClickButton()
        {
            if (_isClicked)
            {
                return;
            }

            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
            _isClicked = true;

            if(LoadingController.Instance!=null){
                LoadingController.Instance.ShowBigLoading();    
            }

            // The loading indicator stays visible until the sign-in flow navigates away or hides
            // it.
            StartCoroutine(AppStartProcess());
        }

        private IEnumerator AppStartProcess()
        {
            Debug.Log("Starting...");

            var appinfo = Solnelix.Models.AppModel.Instance.GetAppInfo();
            while (!appinfo.IsCompleted) { yield return 1; }

            // After booting: a required update shows a prompt with no callback, so the flow stops
            // there. An optional update continues to CheckSignUp when its prompt closes, and no
            // update continues right away.
            yield return SystemManager.Instance.App.BootAsync()
                .ContinueWith(_ =>
                {
                    if (SystemManager.Instance.App.HasNewVersion)
                    {
                        if (SystemManager.Instance.App.NeedUpdate)
                        {
                            PopUp.CreateCommonPrompt(SR.UpdatePopupTitle, SR.BigUpdateMessage);
                        }
                        else
                        {
                            PopUp.CreateCommonPrompt(SR.UpdatePopupTitle, SR.SmallUpdateMessage, () => { CheckSignUp(); });
                        }
                    }
                    else
                    {
                        CheckSignUp();
                    }
                });
        }

        private void CheckSignUp()
        {
            if (!SystemManager.Instance.Model.IsRegistered)
            {
                Debug.Log("[BOOT:g]Not Registered");
                JumpToSceneAfterAgreement(() =>
                {
                    // Because the parameter is a bare Type, DataDownloadSceneController takes it
                    // as the next scene with m_IsConfirm false.
                    NavigationHelper.Instance.Navigate(
                        typeof(DataDownloadSceneController),
                        typeof(RegistrationScene), false);
                });
            }
            else
            {
                StartCoroutine(SignIn());
            }
        }

        private void UpdateAvatarAtlasAfterDataTranfer() {
            // The flag is cleared before the rebuild, so the atlas is rebuilt once per request. A
            // missing head item is passed as id 0.
            if (!LiveTexture.Instance.IsNeedUpdateAvatarAtlas) {
                return;
            }
            LiveTexture.Instance.IsNeedUpdateAvatarAtlas = false;

            var avatar = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.Avatar;
            var atlas_list = Utilities.CreateAvatarAtlasList(
                avatar.Face.Id,
                avatar.Haircut.Id,
                avatar.BodyEquipmentNoSkill.Data.Id,
                avatar.FootEquipmentNoSkill.Data.Id,
                avatar.HeadEquipmentNoSKill == null ? 0 : avatar.HeadEquipmentNoSKill.Data.Id
            );
            LiveTexture.Instance.Create(atlas_list, "user");
        }

        private IEnumerator VesionCheck()
        {
            VersionChecker checker = new VersionChecker();
            // Polls the checker each frame until Check returns true.
            while (true)
            {
                if (checker.Check())
                {
                    break;
                }

                yield return 1;
            }
        }

        private IEnumerator SignIn()
        {
            // Once sign-in completes, this requests the lobby room, rebuilds the avatar atlas if
            // needed, and moves on through the agreement to the login bonus scene. The OnCompleted
            // handler hides loading and re-enables the start button when the result is not a
            // success.
            yield return SystemManager.Instance.Model.SignInAsync().ContinueWith(o =>
            {
                Solnelix.Models.MessageModel.Instance.GetLobbyRoom();

                UpdateAvatarAtlasAfterDataTranfer();

                // The rookie check sets the tutorial level whenever its result arrives; navigation
                // does not wait for it.
                Solnelix.Models.GachaModel.Instance.Get_IsRookie().ContinueWith(res =>
                {
                    if(res.Result == true){
                        CatalogueComp.QuestLevel = CatalogueComp.Level.TUTORIAL_RUNNING;
                    }else{
                        CatalogueComp.QuestLevel = CatalogueComp.Level.TUTORIAL_NONE;
                    }
                });

                JumpToSceneAfterAgreement(() =>
                {
                    ChatController.Instance.CreateNGList();
                    NavigationHelper.Instance.Navigate(typeof(DataDownloadSceneController), typeof(LoginBonusSceneController), true);
                 });
            }).OnCompleted(result => {
                if (!result.Success)
                {
                    LoadingController.Instance.HideBigLoading();
                    _isClicked = false;
                }
            }).AsCoroutine();
        }

        //データ削除
        public void OnDeleteTap()
        {
                PlayerPrefs.DeleteKey("AssetBundleVersion");
                // Every PlayerPrefs key is deleted, and DebugFull is then written back as 0 and
                // saved. After that the user, the app data cache and the social login are reset.
                PlayerPrefs.DeleteAll();
                DataManager.Reset();

                PlayerPrefs.SetInt("DebugFull", 0);
                PlayerPrefs.Save();

                Solnelix.Models.AuthenticationModel.Instance.ResetUser();         //GetTh側のログインIDを削除
                Solnelix.Models.AppModel.Instance.ClearDataCache();
                Prime31.TwitterCombo.logout();      //Twitter認証をログアウト

                Debug.LogWarning("【DEBUG】Delete Data!");
        }

        public void OnServerTap() {
            Navigation.GetSinglePageWindow(typeof(ServerSwitchSceneController)).ShowPopup();
        }

        public void OnGoogleSignInTap() {
            GPG.ChangeSignState();
            // Toggles the sign-in state, then polls GPG.is_done each frame before refreshing the
            // button sprite.
            StartCoroutine(ProcessGoogleSignIn());
        }

        System.Collections.IEnumerator ProcessGoogleSignIn() {
            while(!GPG.is_done) {
                // ログイン処理が完了するまで回す.
                yield return 1;
            }

            this.UpdateGPGSIcon();
        }

        public void OnYahooSignInTap() {
            // Taps before initialization are ignored. Otherwise the flag is set, and Update does
            // the polling.
            if (!_isInitialize) return;
            _isYConnected = true;
        }

        public void OnFaceBookTap() {
        }

        public void OnLeaderBoardTap() {
            GPG.ShowLeaderBoard();
        }

        #region データ引き継ぎ画面
        public void OnDataTransferClick()
        {
            PopUp.CreateDataTransferPopup();
        }
        #endregion

        private void JumpToSceneAfterAgreement(System.Action callback)
        {
            // When a new agreement exists, loading is hidden while the popup is open and shown
            // again just before the callback runs on acceptance.
            if (Solnelix.Models.AppModel.Instance.HasNewAgreement) {
                LoadingController.Instance.HideBigLoading();
                PopUp.CreateAgreementPopup(() =>
                {
                    LoadingController.Instance.ShowBigLoading();
                    callback();
                });
            } else {
                callback();
            }
        }

        private void Repair(int select) {
            // Index 0 confirms the repair; other choices do nothing.
            if (select == 0) {
                Debug.Log("Repair start.");
                LoadingController.Instance.ShowBigLoading();

                SystemManager.Instance.App.BootAsync()
                .ContinueWith(_ =>
                {
                    GlobalUIController.Instance.ReleaseAtlas();
                    AvatarPartsLoader.Instance.ReleaseAll();
                    // Releases atlases and avatar parts and deletes the downloaded files and the
                    // stored AssetBundleVersion key before the download scene runs again.
                    ResourceManager.Instance.DeleteDirectory();
                    PlayerPrefs.DeleteKey("AssetBundleVersion");
                    var param = new Dictionary<string, object>();
                    // With Type set to this page and Confirm set to 1, DataDownloadSceneController
                    // comes back here with the argument 1 after downloading.
                    param.Add("Type", typeof(TitleSceneController));
                    param.Add("Confirm", 1);
                    NavigationHelper.Instance.Navigate(typeof(DataDownloadSceneController), param, false);
                });
            }
        }

        private void DeleteCache(int select) {
            if (select == 0) {
            }
        }

        private void DoMenu(int index) {
            // The index is cast to TitleMenu, so the enum order must match the names built in
            // OnMenuTap. An index outside the enum does nothing.
            switch ((TitleMenu)index) {
                case TitleMenu.Repair:
                    PopUp.CreateNewCommonPopup(SR.TitlePopupDataRepairTitle, SR.TitlePopupDataRepairMsg, Repair);
                break;
                case TitleMenu.Transfer:
                    this.OnDataTransferClick();
                break;
                case TitleMenu.Information:
                    PopUp.CreateCommonPopup(SR.ContactTitle, SR.ContactMsg, MainMenuTableViewController.ContactUs);
                break;
                case TitleMenu.Website:
                    MainMenuTableViewController.JumpToWeb();
                break;
            }
        }

        public void OnMenuTap() {
            // The order of these entries must follow TitleMenu: repair, transfer, contact,
            // website.
            List<string> names = new List<string>();
            names.Add(SR.TitlePopupDataRepairTitle);
            names.Add(SR.TitlePopupDataTransferTitle);
            names.Add("お問い合わせ");
            names.Add("公式サイト");
            Debug.LogWarning("Solnelix.SessionContext.Current.is_ios_invitation = " + Solnelix.SessionContext.Current.is_ios_invitation);

            PopUp.CreateTitleMenuPopup(names, DoMenu);
        }

        public void UpdateGPGSIcon() {
            var button = this.SignInBtn.GetComponent<UIButton>();
            // The sprite shows the sign-out image while signed in and the sign-in image otherwise.
            if (GPG.isSignIn()) {
                button.normalSprite = "g_signout";
            }
            else {
                button.normalSprite = "g_signin";
            }
        }
    }
}
