/*
 * Runs the first-time registration screen, where the player enters a name, sets up an avatar and
 * then signs up. Start preloads the default body, foot, face and hair parts through LoadWear, then
 * hides the loading screen, plays the BGM and restores a name kept in the static userName.
 * OnNavigatedTo sets up the screen according to the page the player came from, and Update enables
 * the OK button each frame from the name label. OnOkTap checks the name and switches to the
 * confirmation view; OnRegTap then starts SignUp, which on success releases the preloaded atlases
 * and moves on to the login bonus scene. isRegisting both blocks repeated taps and tells SignUp
 * whether the request succeeded.
 */
using ExitGames.Client.Photon;
using Beltelio;
using Beltelio.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix.Models;

namespace ZendeTra
{
    internal class RegistrationScene : TorlaNorPage
    {
        /// <summary>
        /// NGワードを文字毎に区切る前の文字列
        /// </summary>
        private string ngWord =     ",)]｝、〕〉》」』】〟’”‐＝--([｛〔〈《「『【〝‘“";
        /// <summary>
        /// Filled by Initialize with one single-character string per character of ngWord, and read
        /// by CheckProhibitedCharacter, so Initialize must run before any name is checked.
        /// </summary>
        private string[] ngWordArray;

        /// <summary>
        /// Balloon lines, indexed by the int value of the isRegisitResponse passed to
        /// ChangePageContainer; those values must stay within the two entries here.
        /// </summary>
        private string[] chraText = new string[]{
                                                "そこにキミの名前を書いてくれ。\n" +
                                                "証明写真の撮影も忘れずにな。",
                                                "これで登録するぞ。\n" +
                                                "間違いは無いかね？"
        };

        [SerializeField]
        private UILabel m_NameInputLabel;
        [SerializeField]
        private GameObject m_ErrorText;

        [SerializeField]
        private GameObject m_ResultContainer;
        [SerializeField]
        private GameObject m_InputContainer;
        [SerializeField]
        private UILabel m_InputResultName;
        [SerializeField]
        private UILabel m_BalloonMessage;
        [SerializeField]
        private AvatarController m_AvatarController;
        [SerializeField]
        private GameObject m_AvatarNotSet;
        [SerializeField]
        private GameObject m_OKButton;
        [SerializeField]
        private TweenScale m_Tween;

        [SerializeField]
        private GameObject m_Cover;

        [SerializeField]
        private GameObject m_AvatarCursor;

        [SerializeField]
        private GameObject m_NameCursor;

        [SerializeField]
        private GameObject m_OKCursor;

        /// <summary>
        /// Set by OnRegTap and cleared only when sign-up fails, so after the request SignUp reads
        /// it as the success flag.
        /// </summary>
        private bool isRegisting = false;
        /// <summary>
        /// Passed to the avatar creation scene when navigating there; becomes true after a random
        /// avatar is made or after returning from that scene.
        /// </summary>
        private bool isLoadAvatar = false;
        /// <summary>
        /// Static, so the typed name survives the trip to the avatar scene and back: OnAvatarTap
        /// stores it before leaving and Start writes it back into the label if it is not empty.
        /// </summary>
        private static string userName = string.Empty;

        /// <summary>
        /// Id strings of every part that LoadWear queued for loading; Release frees the atlas for
        /// each of them.
        /// </summary>
        private List<string> m_AtlasKey;

        /// <summary>
        /// Polled by Start, which holds back the rest of its setup until LoadWear sets this at the
        /// end.
        /// </summary>
        private bool m_IsLoaded;

        [SerializeField]
        private GameObject[] m_HideObj;
        private bool m_IsPopup = false;
        private SLoadObj m_Loader;

        /// <summary>
        /// Cached at the end of OnNavigatedTo; Update does nothing until both components are found.
        /// </summary>
        private UIButton m_OK;
        private UISprite m_OKSprite;

        #region 継承メソッド

        protected override void Initialize()
        {
            base.Initialize();

            // Splits ngWord into single characters, so a string of N characters gives N entries,
            // e.g. "、" becomes its own entry.
            ngWordArray = new string[ngWord.Length];
            for (int i = 0; i < ngWord.Length; i++)
            {
                ngWordArray[i] = ngWord.Substring(i, 1);
            }

            // The screen always opens on the name input view, with the error message and the
            // confirmation view hidden.
            m_ErrorText.SetActive(false);
            m_InputContainer.SetActive(true);
            m_ResultContainer.SetActive(false);
        }

        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
        {
            // Coming from the title there is no avatar yet: the OK button is hidden, the
            // placeholder is shown and cursors point the player to the avatar and the name.
            if (e.PageType == typeof(TitleSceneController))
                {
                    m_OKButton.SetActive(false);
                    m_AvatarNotSet.SetActive(true);
                    m_AvatarController.gameObject.SetActive(false);
                    m_Cover.SetActive(false);
                    if (m_AvatarCursor != null)
                    {
                        m_AvatarCursor.SetActive(true);
                    }
                    if (m_NameCursor != null)
                    {
                        m_NameCursor.SetActive(true);
                    }

                    if (m_OKCursor != null)
                    {
                        m_OKCursor.SetActive(false);
                    }
                
                }
            else if (e.PageType == typeof(CreateAvatarSceneController))
            {
                // Coming back from avatar creation, the saved avatar is loaded from local storage
                // and shown, and the tween is stopped with scale reset to one so the avatar sits
                // at its normal size.
                m_Cover.SetActive(false);
                m_OKButton.SetActive(true);
                m_AvatarNotSet.SetActive(false);
                m_AvatarController.LoadAvatarFromLocal();
                isLoadAvatar = true;
                m_AvatarController.gameObject.SetActive(true);
                m_Tween.enabled = false;
                m_Tween.transform.localScale = Vector3.one;
                if (m_AvatarCursor != null)
                {
                    m_AvatarCursor.SetActive(false);
                }
            }

            // Runs for any page type, including those matching neither branch above.
            m_OK = m_OKButton.GetComponent<UIButton>();
            m_OKSprite = m_OKButton.GetComponent<UISprite>();
        }

        private void Update()
        {

            if(m_OK == null)
            {
                return;
            }

            if(m_OKSprite == null)
            {
                return;
            }


            // An exactly empty label disables the OK button and greys it; any text, even spaces,
            // enables it. The name cursor is shown only while the name is empty.
            if (m_NameInputLabel.text == string.Empty)
            {
                m_OK.isEnabled = false;
                m_OKSprite.color = Color.gray;
                if (m_NameCursor != null)
                {
                    m_NameCursor.SetActive(true);
                }
            }
            else
            {
                m_OK.isEnabled = true;
                m_OKSprite.color = Color.white;
                if (m_NameCursor != null)
                {
                    m_NameCursor.SetActive(false);
                }
            }

            // The OK cursor is shown exactly when the OK button is enabled.
            if (m_OKCursor != null)
            {
                m_OKCursor.SetActive(m_OK.isEnabled);
            }

           
        }

        #endregion

        #region unity-inspector 設定メソッド

        /// <summary>
        /// Unity runs this Start as a coroutine, so the waiting loop below lets frames pass until
        /// the parts have loaded.
        /// </summary>
        private IEnumerator Start()
        {
            StartCoroutine("LoadWear");

            while (!m_IsLoaded)
            {
                yield return null;
            }

            LoadingController.Instance.HideBigLoading();

            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);

            // Restores the name typed before the player left for the avatar scene.
            if (userName.Length > 0)
            {
                m_NameInputLabel.text = userName; 
            }
        }

        /// <summary>
        /// The default argument makes a call with no argument return to the input view; values
        /// other than the two cases do nothing.
        /// </summary>
        private void ChangePageContainer(int pageNum = (int)isRegisitResponse.UNREGIST)
        {
            switch (pageNum)
            {
                case ((int)isRegisitResponse.UNREGIST):
                    UpdateFukidasiText(pageNum);
                    m_InputContainer.SetActive(true);
                    m_ResultContainer.SetActive(false);
                    break;
                case ((int)isRegisitResponse.REGIST):
                    m_ErrorText.SetActive(false);
                    // Copies the typed name into the confirmation view so the player can check it
                    // before registering.
                    m_InputResultName.text = m_NameInputLabel.text;
                    UpdateFukidasiText(pageNum);
                    m_InputContainer.SetActive(false);
                    m_ResultContainer.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        private void UpdateFukidasiText(int num)
        {
            // The balloon object is switched off and back on around the text change, so it goes
            // through being enabled again.
            m_BalloonMessage.gameObject.SetActive(false);
            m_BalloonMessage.text = chraText[num];
            m_BalloonMessage.gameObject.SetActive(true);
        }

        /// <summary>
        /// NGワードを含まれているなら false、 含まれて入なければ true
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool CheckProhibitedCharacter(string text)
        {
            // Returns false on the first listed character found, e.g. "テスト」" fails on 「」」; text
            // holding none of them returns true.
            for (int i = 0; i < ngWordArray.Length; i++)
            {
                if (text.IndexOf(ngWordArray[i]) != -1)
                {
                    return false;
                }
            }

            return true;
        }


        //画面中央にある吹き出しのボタンを押した時
        public void OnAvatarTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1);
            // Keeps the current name in the static field so Start can restore it when the player
            // comes back.
            userName = m_NameInputLabel.text;

            NavigationHelper.Instance.Navigate(typeof(CreateAvatarSceneController), isLoadAvatar);
        }

        //OK.ボタンを押した時
        public void OnOkTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1);

            //全角で９文字以上だめと言われるので
            if (m_NameInputLabel.text.Length > 9)
            {
				PopUp.CreateCommonPrompt(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Solnelix.SR.MenuChangeNameBeyondLimitPopupMsg);
				return;
            }

            // A valid name covers the input and switches to the confirmation view; otherwise the
            // error text is shown and the input view stays.
            if (CheckProhibitedCharacter(m_NameInputLabel.text))
            {
                //エラーがない場合は画面遷移
                m_Cover.SetActive(true);
                ChangePageContainer((int)isRegisitResponse.REGIST);
            }
            else
            {
                m_ErrorText.SetActive(true);
                return;
            }
        }

        //名前入り直す！ボタン
        public void OnResetTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1);
            // No argument, so the default brings the player back to the name input view.
            ChangePageContainer();
        }

        public void OnRandomTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1);
            isLoadAvatar = true;
            // The default name goes into the label only if it is empty, but the static userName is
            // overwritten in both cases.
            userName = "わいわい学生";
            if (m_NameInputLabel.text == string.Empty)
            {
                m_NameInputLabel.text = userName;
            }
            m_AvatarController.Random();
            // Saving locally lets LoadAvatarFromLocal show the same random avatar after a trip to
            // the avatar scene.
            m_AvatarController.SaveAvatarToLocal();
            m_Tween.enabled = false;
            m_AvatarNotSet.SetActive(false);
            m_AvatarController.gameObject.SetActive(true);
            m_Tween.transform.localScale = Vector3.one;
            m_OKButton.SetActive(true);
            if (m_AvatarCursor != null)
            {
                m_AvatarCursor.SetActive(false);
            }

        }

        public void OnRegTap()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1);
            // Taps are ignored while a sign-up is already running.
            if (isRegisting)
            {
                return;
            }

            isRegisting = true;
            // プレイヤー名登録
            StartCoroutine(SignUp());
        }

        #endregion

        #region コルーチンメソッド

        private IEnumerator SignUp()
        {
            Debug.Log ("[REG:g]Sign Up");

            // プレイヤー名登録
            string name = m_NameInputLabel.text;

            // An empty name becomes "user_" plus a number from 0 to 9999, e.g. "user_4821", since
            // the int Random.Range leaves out its upper bound.
            if (name.Length == 0)
            {
                name = "user_" + UnityEngine.Random.Range(0, 10000);
            }

            // The name is stored in PlayerPrefs before the request is sent, whatever the result.
            PlayerPrefs.SetString("user_name", name);
            PlayerPrefs.Save();

            LoadingController.Instance.ShowBigLoading();
            var done = false;

            // Sends the name with the avatar's hair, face, body and foot ids; the second callback
            // handles the result.
            yield return SystemManager.Instance.Model.SignUpAsync(
                                                                     name,
                                                                     m_AvatarController.HairID,
                                                                     m_AvatarController.FaceID,
                                                                     m_AvatarController.BodyEquipmentID,
                                                                     m_AvatarController.FootEquipmentID)
				.OnCompleted(_ =>
				{
				})
                .OnCompleted(result =>
                {
                    // On failure the guard is cleared so the player can try again, the input view
                    // returns and the loading screen is hidden.
                    if (!result.Success)
                    {
                        isRegisting = false;
                        ChangePageContainer((int)isRegisitResponse.UNREGIST);
                        LoadingController.Instance.HideBigLoading();
                    }

                    // Set on success and on failure alike, so the wait below always ends once the
                    // request completes.
                    done = true;
                })
		        .AsCoroutine();

                while (!done)
                {
                    yield return null;
                }

                // Still true only when the request succeeded, because the failure path cleared it.
                if (isRegisting)
                {
					LoadingController.Instance.ShowBigLoading();

					// Frees the parts preloaded for this screen before leaving it.
					Release();
					MessageModel.Instance.GetLobbyRoom ();

                    NavigationHelper.Instance.Navigate(typeof(LoginBonusSceneController));
                }
            }


        private IEnumerator LoadWear()
        {
            var set = new Dictionary<string, string>();

            m_AtlasKey = new List<string>();

            m_IsLoaded = false;

            var done = false;

            // Takes the default body equipment ids, skipping multiples of 1000: 2000 is skipped,
            // 2001 is kept.
            var tops = GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Body)
                .Select(s => s.Id)
                .Where(s => s % 1000 != 0)
                .ToList();

            for (int i = 0; i < tops.Count; i++)
            {
                var topId = tops[i].ToString();
                var path = Utilities.GetBodyEquipmentPath(tops[i]);
                // Keyed by asset path, so two ids sharing a path keep only the last id.
                set[path] = topId;

                m_AtlasKey.Add(topId);
                done = true; // 最後の処理のあとにtrueにする
            }

            while (!done)
            {
                yield return null;
            }

            done = false;

            var bottoms = GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Foot)
                .Select(s => s.Id)
                .Where(s => s % 1000 != 0)
                .ToList();

            for (int i = 0; i < bottoms.Count; i++)
            {
                var bottomId = bottoms[i].ToString();
                var path = Utilities.GetFootEquipmentPath(bottoms[i]);
                set[path] = bottomId;

                m_AtlasKey.Add(bottomId);
                done = true; // 最後の処理のあとにtrueにする
            }

            while (!done)
            {
                yield return null;
            }

            done = false;

            var faces = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Face)
                .Select(s => s.Id)
                .Where(s => s % 1000 != 0)
                .ToList();

            for (int i = 0; i < faces.Count; i++)
            {
                var faceId = faces[i].ToString();
                var path = Utilities.GetFacePath(faces[i]);
                set[path] = faceId;

                m_AtlasKey.Add(faceId);
                done = true; // 最後の処理のあとにtrueにする
            }

            while (!done)
            {
                yield return null;
            }

            done = false;

            var hairs = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Haircut)
                .Select(s => s.Id)
                .Where(s => s % 1000 != 0)
                .ToList();

            for (int i = 0; i < hairs.Count; i++)
            {
                var hairId = hairs[i].ToString();
                var path = Utilities.GetHairPath(hairs[i]);
                set[path] = hairId;

                m_AtlasKey.Add(hairId);
                done = true; // 最後の処理のあとにtrueにする
            }

            while (!done)
            {
                yield return null;
            }
            
            done = false;

            // Every collected path is loaded in one call, and its callback ends the wait below.
            AvatarPartsLoader.Instance.Load(set, () =>
            {
                done = true;
            });

            while (!done)
            {
                yield return null;
            }

            // Waits until the end of one more frame before Start is told the parts are ready.
            yield return new WaitForEndOfFrame(); // 念のため絵がセットされるまで待つ

            m_IsLoaded = true;
        }

        private void Release()
        {
            // Each id collected by LoadWear is released and its atlas removed.
            foreach (var key in m_AtlasKey)
            {
                
                AvatarPartsLoader.Instance.Release(key);
                AvatarPartsLoader.Instance.RemoveReleaseAtlas(key);
            }
        }

        private void CreateFirstPopup()
        {
            // Hides each non-null object in m_HideObj before the popup opens.
            if (m_HideObj != null)
            {
                for (int i = 0; i < m_HideObj.Length; i++)
                {

                    if (m_HideObj[i] != null)
                    {
                        m_HideObj[i].SetActive(false);
                    }
                }
            }

            m_IsPopup = true;

            // The close callback passes the player's choice to ClosePopup, which only clears
            // m_IsPopup.
            PopUp.CreateTutorialAppealPopup(m_Loader.getTexture2D(), string.Empty,
            (select) =>
            {
                ClosePopup(select);
            });
        }

        private void ClosePopup(int select)
        {
            m_IsPopup = false;
        }

        #endregion
    }
}
