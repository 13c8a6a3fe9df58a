/*
 * Runs the persistent global UI overlay: the header with title, back button and coin banner, the
 * footer buttons with their popups, a scrolling marquee, input shields, a touch effect, and a
 * cache of UI atlases keyed by the Atlas enum. Start publishes the static Instance, hides
 * everything, finds the popup indices for the commu and shortcut controllers, and records the
 * resting positions of the top and bottom groups, which every later show or hide slide is offset
 * from. Tap handlers play a sound, then either open a popup through ShowPopup or go through
 * ChangeScene, whose coroutine closes open popups and waits out their animation before
 * NavigationHelper navigates. LoadAtlas starts the Load coroutine, which requests six atlases from
 * ResourceManager, waits for each, moves them into the atlas cache and then sets IsAtlasLoaded,
 * which IsInitLoadEnd polls together with the avatar part loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using ZendeTra;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// 全局UI管理
/// </summary>
public class GlobalUIController : MonoBehaviour
{
    /// <summary>
    /// UIグループ
    /// </summary>
    [SerializeField]
    private GameObject m_UIGroup = null;
    /// <summary>
    /// トップグループ
    /// </summary>
    [SerializeField]
    private Transform m_TopGroup = null;
    /// <summary>
    /// ポップアップボタングループ
    /// </summary>
    [SerializeField]
    private Transform m_BottomGroup = null;
    /// <summary>
    /// コインと戻りボタン
    /// </summary>
    [SerializeField]
    private Transform m_LeftGroup = null;
    /// <summary>
    /// フッターボタングループ
    /// </summary>
    [SerializeField]
    private Transform m_FooterGroup = null;
    /// <summary>
    /// 戻りボタン
    /// </summary>
    [SerializeField]
    private Transform m_BackBtn = null;
    /// <summary>
    /// コインBanner
    /// </summary>
    [SerializeField]
    private Transform m_CoinBanner = null;
    /// <summary>
    /// ホームボタン
    /// </summary>
    [SerializeField]
    private GameObject m_HomeBtn = null;
    /// <summary>
    /// マーキーオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_MarqueeObj = null;
    /// <summary>
    /// ボタンオブジェクト
    /// </summary>
    [SerializeField]
    protected GameObject[] m_Buttons = null;
    /// <summary>
    /// ポップアップ
    /// </summary>
    [SerializeField]
    private GlobalUIPopupBaseController[] m_Popups = null;
    /// <summary>
    /// ポップアップの遮蔽物
    /// </summary>
    [SerializeField]
    private GameObject m_PopupShield = null;
    /// <summary>
    /// タイトルスプライト
    /// </summary>
    [SerializeField]
    private UISprite m_TitleSprite = null;
    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField]
    private UILabel m_TitleLabel = null;
    /// <summary>
    /// タイトルオブジェクト
    /// </summary>
    [SerializeField]
    private Transform m_TitleObj = null;
    /// <summary>
    /// マーキー
    /// </summary>
    [SerializeField]
    private UILabel m_Marquee = null;
    /// <summary>
    /// コインラベル
    /// </summary>
    [SerializeField]
    private UILabel m_Coin = null;
    /// <summary>
    /// コイン+の遮蔽物
    /// </summary>
    [SerializeField]
    private UIButton m_CoinPlus = null;
    /// <summary>
    /// ナビゲーション遮蔽物
    /// </summary>
    [SerializeField]
    private GameObject m_NaviShield;
    /// <summary>
    /// タッチエフェクト
    /// </summary>
    [SerializeField]
    private TouchEffect m_TouchEffect = null;

    /// <summary>
    /// Each value is also the index of its path in the array built in Load, so a value added or
    /// reordered here must be matched there.
    /// </summary>
    public enum Atlas
    {
        AppealMark = 0,
        AppealMark_L = 1,
        ChatImage = 2,
        GameItem = 3,
        Emotion = 4,
        PaintPiece = 5,
    }

    /// <summary>
    /// Result of ToNextScene: SCENE when it reaches the navigation step, WEB when the transfer code
    /// asks for a web page, and NONE when the target is already the current scene or the code has
    /// no case.
    /// </summary>
    public enum NaviResult
    {
        NONE = 0,
        SCENE = 1,
        WEB = 2,
    }

    /// <summary>
    /// Resting local positions captured once in Start; the show methods slide back to them and the
    /// hide methods slide 200 units up or 300 units down from them.
    /// </summary>
    private Vector3 m_TopPosition;
    private Vector3 m_BottomPosition;

    /// <summary>
    /// Serialized so the Inspector can set a value, but Start overwrites it with true; OnBackBtnTap
    /// returns early while it is false.
    /// </summary>
    [SerializeField]
    private bool m_BackKey;

    /// <summary>
    /// Both indices start at 0 and are reassigned in Start to the last popup of the matching type;
    /// if no popup of a type is present, the index stays 0 and refers to the first popup.
    /// </summary>
    private int COMU_POPUP_INDEX = 0;
    private int SHORTCUT_POPUP_INDEX = 0;

    /// <summary>
    /// Pending atlas requests, filled by loader and LoadAtlas(Atlas, string) and emptied once their
    /// atlases are moved into m_Atlas.
    /// </summary>
    private Dictionary<Atlas, SLoadObj> m_Loader;
    /// <summary>
    /// Finished atlases; both dictionaries are null until Load first runs, and each Load replaces
    /// them with new empty ones.
    /// </summary>
    private Dictionary<Atlas, UIAtlas> m_Atlas;

    /// <summary>アトラス読み込みが終わってるか</summary>
	public bool IsAtlasLoaded { private set; get; }

    public bool EnableBackKey
    {
        get { return this.m_BackKey; }
        set { this.m_BackKey = value; }
    }

    /// <summary>
    /// Assigned in Start, so it stays null for any code that reads it before this component's Start
    /// has run.
    /// </summary>
    public static GlobalUIController Instance { private set; get; }

    /// <summary>
    /// Substrings matched against button GameObject names by SetEnable, the shortcut popup and
    /// IsLimitBtn; Show disables every match while the catalogue tutorial is running.
    /// </summary>
    private string[] limitBtn
        = { "MyChara", "Gacha", "Shop", "Shortcut", "Mission", "Museum", "Friend", "Coupon", "MyRoom", "Circle", "GBBoard" };

    #region Slide

    /// <summary>
    /// Show(false) runs before the popup loop; on false it does not read SHORTCUT_POPUP_INDEX, so
    /// the index not yet being set is harmless here.
    /// </summary>
    private void Start()
    {
        Instance = this;
        this.IsAtlasLoaded = false;
        EnableBackKey = true;

        this.Show(false);
        // Each popup is hidden with Hide(true), and the commu popup also gets SetData at startup,
        // before any tap can open it.
        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            this.m_Popups[i].Hide(true);
            if (this.m_Popups[i] is GlobalUICommuPopupController)
            {
                this.COMU_POPUP_INDEX = i;
                (this.m_Popups[i] as GlobalUICommuPopupController).SetData();

            }
            else if (this.m_Popups[i] is GlobalUIShortcutPopupController)
            {
                this.SHORTCUT_POPUP_INDEX = i;
            }
        }
        this.m_PopupShield.SetActive(false);
        EnableNaviShield(false);

        // Taken from the scene layout at startup, before any tween has moved the groups.
        this.m_TopPosition = this.m_TopGroup.transform.localPosition;
        this.m_BottomPosition = this.m_BottomGroup.transform.localPosition;

        // The touch effect's GameObject starts inactive; ShowTouchEffect turns it on.
        this.m_TouchEffect.gameObject.SetActive(false);
    }

    #endregion

    #region Private Method

    /// <summary>
    /// シーン移動遅延
    /// </summary>
    private void ChangeScene(Type type)
    {
        // Goes through a coroutine so that IChangeScene can wait out popup close animations across
        // frames before navigating.
        this.StartCoroutine(this.IChangeScene(type));
    }

    /// <summary>
    /// タイトルアニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator IShowTitle()
    {
        // Show places the title 100 units above its rest point; after a 0.3 s pause this slides it
        // to zero in 0.3 s, and EaseOutBack makes it overshoot slightly before it settles.
        yield return new WaitForSeconds(0.3f);
        HOTween.To(this.m_TitleObj, 0.3f, new TweenParms()
        .Prop("localPosition", Vector3.zero)
        .Ease(EaseType.EaseOutBack));
    }
    /// <summary>
    /// シーン移動
    /// </summary>
    private IEnumerator IChangeScene(Type type)
    {
        // Open popups close one after another, each waiting its own AnimTime; for example, two
        // open popups with an AnimTime of 0.2 s delay navigation by 0.4 s.
        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            if (this.m_Popups[i].IsActive)
            {
                this.m_Popups[i].Hide(false);
                yield return new WaitForSeconds(this.m_Popups[i].AnimTime);
            }
        }
        // PopUp tracks dialogs separately from m_Popups; if any of them is still open, the scene
        // change is dropped and only a log line is written.
        if (PopUp.IsAnyPopup())
        {
            Debug.Log("Popup alive...");
            yield break;
        }
        NavigationHelper.Instance.Navigate(type);
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="popupIndex"></param>
    private void ShowPopup(int popupIndex)
    {
        // The popups that are not chosen are hidden with Hide(true) and the chosen one is shown
        // with Show(false), so two footer popups are never open together.
        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            if (i != popupIndex)
            {
                this.m_Popups[i].Hide(true);
            }
            else
            {
                this.m_Popups[i].Show(false);
            }
        }
        // The shield catches taps outside the popup and sends them to OnPopupShieldTap, which
        // closes the popup again.
        this.m_PopupShield.SetActive(true);
    }

    private void loader(Atlas at, string path)
    {
        // A null or empty path adds no entry, so Load then has nothing to wait on for that key.
        if (path == null || path.Length < 1) return;
        string nm = Utilities.GetAtlasName(path);
        SLoadObj obj = ResourceManager.Instance.LoadRequestStr(path, nm, EResDataType.UIATLAS);
        // Dictionary.Add throws on a duplicate key; Load avoids that because it builds a new
        // dictionary before calling this method once per key.
        this.m_Loader.Add(at, obj);
    }

    private IEnumerator Load()
    {
        this.m_Loader = new Dictionary<Atlas, SLoadObj>();
        this.m_Atlas = new Dictionary<Atlas, UIAtlas>();

        // The position in this array is the Atlas enum value: index 0 is AppealMark, index 5 is
        // PaintPiece.
        string[] atlas = {
            "Textures/AppealMark/AppealMarkAtlas",
            "Textures/AppealMark/AppealMarkAtlas_L",
            "Textures/Chat/StampAtlas",
            "GameItems/Items/GameItemAtlas",
            "Chara/NewAtlas_s/Emotion_s/CharaEmotionAtlas",
            "GameItems/Pieces/PieceAtlas"
        };
        for (int i = 0; i < atlas.Length; i++)
        {
            loader((Atlas)i, atlas[i]);
        }

        // Polls one request at a time, once per frame, so the total wait is set by the slowest
        // request and not by the sum of all of them.
        foreach (Atlas key in this.m_Loader.Keys)
        {
            while (!this.m_Loader[key].isLoaded)
            {
                yield return null;
            }

            if (!this.m_Atlas.ContainsKey(key))
            {
                this.m_Atlas.Add(key, this.m_Loader[key].getUIAtlas());
            }
        }
        // Clearing m_Loader after the transfer means ReleaseAtlas(Atlas) and IsLoadAtlas later
        // find no pending request for these six keys and make no Release call for them.
        this.m_Loader.Clear();
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Set last, so IsInitLoadEnd sees true only once all six atlases are in m_Atlas.
        this.IsAtlasLoaded = true;
    }

    public void ReleaseAtlas()
    {
        if (null != this.m_Atlas)
        {
            // The keys are copied first because assigning through the indexer while iterating Keys
            // changes the dictionary and invalidates its enumerator.
            List<Atlas> key = new List<Atlas>(this.m_Atlas.Keys);
            foreach (Atlas atlas in key)
            {
                this.m_Atlas[atlas] = null;
            }
            this.m_Atlas.Clear();
        }
        if (null != this.m_Loader)
        {
            List<Atlas> key = new List<Atlas>(this.m_Loader.Keys);
            foreach (Atlas atlas in key)
            {
                // Pending requests are handed back to ResourceManager through their resourceId
                // before the map is emptied.
                ResourceManager.Instance.Release(this.m_Loader[atlas].resourceId);
            }
            this.m_Loader.Clear();
        }
    }

    /// <summary>
    /// The flag is reset before the coroutine starts, so anyone polling IsInitLoadEnd waits for the
    /// new load. Starting it by name means it can also be stopped by name.
    /// </summary>
    public void LoadAtlas()
    {
        this.IsAtlasLoaded = false;
        StartCoroutine("Load");
    }

    /// <summary>
    /// Returns the cached atlas at once if it has one; otherwise it starts a request the first time
    /// and returns null, and callers poll IsLoadAtlas and then read the atlas with GetAtlas. Both
    /// maps must already exist, which means Load must have run.
    /// </summary>
    public UIAtlas LoadAtlas(Atlas at, string path)
    {
        string nm = Utilities.GetAtlasName(path);

        if (this.m_Atlas.ContainsKey(at))
        {
            return this.m_Atlas[at];
        }
        if (!this.m_Loader.ContainsKey(at))
        {
            SLoadObj obj = ResourceManager.Instance.LoadRequestStr(path, nm, EResDataType.UIATLAS);
            this.m_Loader.Add(at, obj);
        }
        return null;
    }

    /// <summary>
    /// Returns true when no request is pending for the key, including a key that was never
    /// requested. When a pending request has finished, this moves its atlas into m_Atlas, releases
    /// the request and removes it, so the move happens during the first poll that returns true.
    /// </summary>
    public bool IsLoadAtlas(Atlas at)
    {
        bool ret = true;
        if (null != this.m_Loader && this.m_Loader.ContainsKey(at))
        {
            ret = this.m_Loader[at].isLoaded;
            if (ret)
            {
                if (!this.m_Atlas.ContainsKey(at))
                {
                    this.m_Atlas.Add(at, this.m_Loader[at].getUIAtlas());
                    ResourceManager.Instance.Release(this.m_Loader[at].resourceId);
                    this.m_Loader.Remove(at);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Removing a key that is not present has no effect on either dictionary, so this can be called
    /// for any key.
    /// </summary>
    public void ReleaseAtlas(Atlas at)
    {
        if (null != this.m_Atlas)
        {
            this.m_Atlas.Remove(at);
        }
        if (null != this.m_Loader)
        {
            if (this.m_Loader.ContainsKey(at))
            {
                ResourceManager.Instance.Release(this.m_Loader[at].resourceId);
            }
            this.m_Loader.Remove(at);
        }
    }

    /// <summary>
    /// Does a linear search that compares each cached atlas's object name with the name Utilities
    /// derives from the path, and returns the first match or null.
    /// </summary>
    public UIAtlas GetAtlas(string path)
    {
        if (null == this.m_Atlas)
        {
            return null;
        }
        foreach (Atlas key in this.m_Atlas.Keys)
        {
            string nm = Utilities.GetAtlasName(path);
            if (this.m_Atlas[key].name.Equals(nm))
            {
                return this.m_Atlas[key];
            }
        }
        return null;
    }

    public UIAtlas GetAtlas(Atlas key)
    {
        if (null != this.m_Atlas && this.m_Atlas.ContainsKey(key))
        {
            return this.m_Atlas[key];
        }
        return null;
    }

    public UIAtlas GetAppealMarkAtlas()
    {
        return this.GetAtlas(Atlas.AppealMark);
    }



    #endregion
    #region Public Method

    /// <summary>
    /// メニュータイトルの設定
    /// </summary>
    /// <param name="titleName">Title name.<</param>
    public void SetMenuTitle(string titleName)
    {
        // With no title sprite assigned, the sprite key is turned into label text. An unknown key
        // gives an empty string, which blanks the label, and a null titleName throws at the first
        // Equals call.
        if (null == this.m_TitleSprite)
        {
            string label = string.Empty;
            if (titleName.Equals("crt_title_mychara"))
            {
                label = Solnelix.SR.SceneMyChara;
            }
            else if (titleName.Equals("txt_baseselect"))
            {
                label = Solnelix.SR.ScenePowerUpBase;
            }
            else if (titleName.Equals("txt_closet"))
            {
                label = Solnelix.SR.SceneCloset;
            }
            else if (titleName.Equals("title_talk"))
            {
                // This key and txt_giftitem are shown as the raw key text instead of being looked
                // up in SR.
                label = "title_talk";
            }
            else if (titleName.Equals("txt_frinendlist"))
            {
                label = Solnelix.SR.SceneFriendPage;
            }
            else if (titleName.Equals("title_msn_class"))
            {
                label = Solnelix.SR.SceneMission;
            }
            else if (titleName.Equals("txt_shop"))
            {
                label = Solnelix.SR.SceneShop;
            }
            else if (titleName.Equals("label_menu"))
            {
                label = Solnelix.SR.SceneMenu;
            }
            else if (titleName.Equals("gift_txt_giftbox"))
            {
                label = Solnelix.SR.SceneGiftBox;
            }
            else if (titleName.Equals("txt_museum"))
            {
                label = Solnelix.SR.SceneMuseum;
            }
            else if (titleName.Equals("crt_title_editprofile"))
            {
                label = Solnelix.SR.SceneProfile;
            }
            else if (titleName.Equals("txt_news"))
            {
                label = Solnelix.SR.SceneNotification;
            }
            else if (titleName.Equals("txt_item"))
            {
                label = Solnelix.SR.SceneItem;
            }
            else if (titleName.Equals("txt_powerup"))
            {
                label = Solnelix.SR.ScenePowerUp;
            }
            else if (titleName.Equals("txt_evolution"))
            {
                label = Solnelix.SR.SceneEvolution;
            }
            else if (titleName.Equals("txt_gamelevel"))
            {
                label = Solnelix.SR.SceneGameLevel;
            }
            else if (titleName.Equals("txt_gamelevel_detail"))
            {
                label = Solnelix.SR.SceneGameLevelDetail;
            }
            else if (titleName.Equals("txt_roomselect"))
            {
                label = Solnelix.SR.SceneRoomSelect;
            }
            else if (titleName.Equals("txt_ranking"))
            {
                label = Solnelix.SR.SceneRanking;
            }
            else if (titleName.Equals("txt_coupon"))
            {
                label = Solnelix.SR.SceneCoupon;
            }
            else if (titleName.Equals("txt_catalog_quest"))
            {
                label = Solnelix.SR.SceneCatalogueQuest;
            }
            else if (titleName.Equals("txt_myroom"))
            {
                label = Solnelix.SR.SceneMyRoom;
            }
            else if (titleName.Equals("txt_detamigration"))
            {
                label = Solnelix.SR.SceneMenuDataMig;
            }
            else if (titleName.Equals("txt_powerup_select"))
            {
                // txt_baseselect and txt_powerup_select both resolve to the same ScenePowerUpBase
                // text.
                label = Solnelix.SR.ScenePowerUpBase;
            }
            else if (titleName.Equals("txt_evolution_select"))
            {
                label = Solnelix.SR.SceneEvolutionBase;
            }
            else if (titleName.Equals("txt_help"))
            {
                label = Solnelix.SR.SceneMenuHelp;
            }
            else if (titleName.Equals("txt_about"))
            {
                label = Solnelix.SR.SceneMenuDataTransferExplain;
            }
            else if (titleName.Equals("txt_campaigncoad"))
            {
                label = Solnelix.SR.SceneMenuCampaignCode;
            }
            else if (titleName.Equals("txt_commonquestion"))
            {
                label = Solnelix.SR.SceneMenuQA;
            }
            else if (titleName.Equals("txt_copyright"))
            {
                label = Solnelix.SR.SceneMenuCopyright;
            }
            else if (titleName.Equals("txt_copyright_notation"))
            {
                label = Solnelix.SR.SceneMenuLicense;
            }
            else if (titleName.Equals("txt_credit"))
            {
                label = Solnelix.SR.SceneMenuCredit;
            }
            else if (titleName.Equals("txt_datamigration_entry"))
            {
                label = Solnelix.SR.SceneMenuDataTransferConfirm;
            }
            else if (titleName.Equals("txt_datamigration_list"))
            {
                label = Solnelix.SR.SceneMenuDataTransfer;
            }
            else if (titleName.Equals("txt_friendinvite"))
            {
                label = Solnelix.SR.SceneMenuFriendInvite;
            }
            else if (titleName.Equals("txt_giftitem"))
            {
                label = "txt_giftitem";
            }
            else if (titleName.Equals("txt_havedia"))
            {
                label = Solnelix.SR.SceneMenuHaveDiamond;
            }
            else if (titleName.Equals("txt_nglist"))
            {
                label = Solnelix.SR.SceneMenuNGList;
            }
            else if (titleName.Equals("txt_option"))
            {
                label = Solnelix.SR.SceneMenuOption;
            }
            else if (titleName.Equals("txt_other"))
            {
                label = Solnelix.SR.SceneMenuOthers;
            }
            else if (titleName.Equals("txt_password"))
            {
                label = Solnelix.SR.SceneMenuPasswordCreate;
            }
            else if (titleName.Equals("txt_rename"))
            {
                label = Solnelix.SR.SceneMenuNickname;
            }
            else if (titleName.Equals("txt_tos"))
            {
                label = Solnelix.SR.SceneMenuAgreement;
            }
            else if (titleName.Equals("txt_magical"))
            {
                label = Solnelix.SR.SceneMissionMagical;
            }
            else if (titleName.Equals("txt_slot"))
            {
                label = Solnelix.SR.SceneMissionSlot;
            }
            else if (titleName.Equals("txt_truck"))
            {
                label = Solnelix.SR.SceneMissionTruck;
            }
            else if (titleName.Equals("txt_daifugo"))
            {
                label = Solnelix.SR.SceneMissionDaifugo;
            }
            else if (titleName.Equals("txt_bingo"))
            {
                label = Solnelix.SR.SceneMissionBingo;
            }
            else if (titleName.Equals("txt_pacman"))
            {
                label = Solnelix.SR.SceneMissionPacman;
            }
            else if (titleName.Equals("txt_ypremium"))
            {
                label = Solnelix.SR.ScenePremium;
            }
            SetMenuTitleLabel(label);
            return;
        }
        // With a sprite assigned, the key is used as the sprite name directly, and
        // MakePixelPerfect resizes the widget to that sprite's native size.
        this.m_TitleSprite.spriteName = titleName;
        this.m_TitleSprite.MakePixelPerfect();
    }

    /// <summary>
    /// メニュータイトルラベルの設定
    /// </summary>
    /// <param name="title"></param>
    public void SetMenuTitleLabel(string title)
    {
        // Does nothing if no title label is assigned, which is the case for layouts that use the
        // title sprite instead.
        if (null == this.m_TitleLabel)
        {
            return;
        }
        this.m_TitleLabel.text = title;
    }

    /// <summary>
    /// タイトルを設定する
    /// </summary>
    /// <param name="page"></param>
    public void SetTitle(ZendeTra.TorlaNorPage page)
    {
        // The type tests are checked in order and the first match wins. Pages whose branch does
        // not call SetMarquee keep the previous marquee text, and the Gacha branch changes neither
        // the title nor the marquee.
        if (page is ZendeTra.MyCharaScene)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.MyChara));
            SetMenuTitleLabel(Solnelix.SR.SceneMyChara);
        }
        else if (page is BaseSelectSceneController)
        {
            SetMenuTitleLabel(Solnelix.SR.ScenePowerUpBase);
        }
        else if (page is ZendeTra.CharaClosetSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Closet));
            SetMenuTitleLabel(Solnelix.SR.SceneCloset);
        }
        else if (page is ZendeTra.TalkListSceneController)
        {
            // Goes through SetMenuTitle, which maps this key to the raw text title_talk when only
            // a label is assigned.
            this.SetMenuTitle("title_talk");
        }
        else if (page is ZendeTra.FriendListPage)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Friend));
            SetMenuTitleLabel(Solnelix.SR.SceneFriendPage);
        }
        else if (page is ZendeTra.MissionSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Mission));
            SetMenuTitleLabel(Solnelix.SR.SceneMission);
        }
        else if (page is ZendeTra.ShopPage)
        {
            SetMenuTitleLabel(Solnelix.SR.SceneShop);
        }
        else if (page is ZendeTra.MenuPage)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Menu));
            SetMenuTitleLabel(Solnelix.SR.SceneMenu);
        }
        else if (page is ZendeTra.GiftBoxPage)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Gift));
            SetMenuTitleLabel(Solnelix.SR.SceneGiftBox);
        }
        else if (page is ZendeTra.MuseumSceneController)
        {
            SetMenuTitleLabel(Solnelix.SR.SceneMuseum);
        }
        else if (page is ZendeTra.ProfileEditSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Profile));
            SetMenuTitleLabel(Solnelix.SR.SceneProfile);
        }
        else if (page is ZendeTra.NotificationPage)
        {
            SetMenuTitleLabel(Solnelix.SR.SceneNotification);
        }
        else if (page is ZendeTra.MyItemAndPiecePage)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Inventory));
            SetMenuTitleLabel(Solnelix.SR.SceneItem);
        }
        else if (page is ZendeTra.PowerUpSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.PowerUp));
            SetMenuTitleLabel(Solnelix.SR.ScenePowerUp);
        }
        else if (page is ZendeTra.EvolutionSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Evolution));
            SetMenuTitleLabel(Solnelix.SR.SceneEvolution);
        }
        else if (page is ZendeTra.GachaSceneController)
        {
        }
        else if (page is GameLevelSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.GameLevel));
            SetMenuTitleLabel(Solnelix.SR.SceneGameLevel);
        }
        else if (page is RoomSelectSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.RoomSelect));
            SetMenuTitleLabel(Solnelix.SR.SceneRoomSelect);
        }
        else if (page is RankingSceneController)
        {
            SetMenuTitleLabel(Solnelix.SR.SceneRanking);
        }
        else if (page is CouponSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Coupon));
            SetMenuTitleLabel(Solnelix.SR.SceneCoupon);
        }
        else if (page is CampaignSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Campaign));
            SetMenuTitleLabel(Solnelix.SR.SceneCampaign);
        }
        else if (page is CatalogQuestSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Catalogue));
            SetMenuTitleLabel(Solnelix.SR.SceneCatalogueQuest);
        }
        else if (page is MyRoomSceneController)
        {
            SetMenuTitleLabel(Solnelix.SR.SceneMyRoom);
        }
        else if (page is DataMigrationSceneController)
        {
            this.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.DataMig));
            SetMenuTitleLabel(Solnelix.SR.SceneMenuDataMig);
        }
        //デフォルト表示
        ShowTopGroup(true);
        // Every page, matched or not, ends with the top and bottom groups snapped into place.
        // SetTopSceneMode(false) then shows the home button, top group and marquee again and
        // closes all popups.
        ShowBottomGroup(true);
        SetTopSceneMode(false);
    }

    /// <summary>
    /// マーキーのテキストを設定する
    /// </summary>
    /// <param name="text"></param>
    public void SetMarquee(string text)
    {
        // The width read below is taken after the new text is assigned.
        this.m_Marquee.text = text;

        Transform marquee = this.m_Marquee.transform;
        // The label starts just off the right edge and moves to the mirrored point on the left;
        // for a width of 300, x runs from 730 to -730 over 10 seconds and then restarts, because
        // Loops(-1) repeats it without end.
        marquee.localPosition = new Vector3(430 + this.m_Marquee.width, 0, 0);
        // Stops the previous scroll tween so that it does not keep writing localPosition alongside
        // the new one.
        HOTween.Kill(marquee);

        Vector3 move = new Vector3(-430 - this.m_Marquee.width, 0, 0);
        HOTween.To(marquee, 10, new TweenParms()
            .Prop("localPosition", move)
            .Loops(-1)
            .Ease(EaseType.Linear));
    }

    /// <summary>
    /// TopSceneや、PartySceneのモードを設定
    /// </summary>
    /// <param name="isSet"></param>
    public void SetTopSceneMode(bool isSet)
    {
        // With isSet true, the home button, top group and marquee are hidden; with false, they are
        // shown. Both cases reset the bottom group and close popups and the popup shield.
        ShowBottomGroup(true);
        this.m_PopupShield.SetActive(false);
        this.m_HomeBtn.SetActive(!isSet);
        this.m_TopGroup.gameObject.SetActive(!isSet);
        this.m_MarqueeObj.SetActive(!isSet);
    }

    /// <summary>
    /// コインの表示を更新する
    /// </summary>
    public void UpdateCoin()
    {
        // If BasicInfo is null, the label keeps whatever coin text it last had.
        if (ProfileModel.Instance.CurrentPlayer.BasicInfo != null)
            this.m_Coin.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin.ToString();
    }
    public void HideBackBtn()
    {
        this.m_BackBtn.gameObject.SetActive(false);
    }

    public void HideRightGroupButBackBtn()
    {
        // The left group stays active; the back button is shown only when CatalogueComp.QuestLevel
        // is NO_TUTORIAL, and the coin banner is hidden.
        this.m_LeftGroup.gameObject.SetActive(true);

        if (CatalogueComp.QuestLevel == CatalogueComp.Level.NO_TUTORIAL)
        {
            this.m_BackBtn.gameObject.SetActive(true);
        }
        else
        {
            this.m_BackBtn.gameObject.SetActive(false);
        }

        this.m_CoinBanner.gameObject.SetActive(false);

    }


    /// <summary>
    /// コインを表示する
    /// </summary>
    public void ShowCoin()
    {
        // Outside the tutorial, the plus button is shown and enabled; during it, the button is
        // hidden. The banner is shown in both cases.
        if (CatalogueComp.QuestLevel == CatalogueComp.Level.NO_TUTORIAL)
        {
            if (this.m_CoinPlus != null)
            {
                this.m_CoinPlus.gameObject.SetActive(true);
                this.SetCoinEnable(true);
            }
        }
        else
        {
            if (this.m_CoinPlus != null)
                this.m_CoinPlus.gameObject.SetActive(false);
        }

        this.m_CoinBanner.gameObject.SetActive(true);
    }
    /// <summary>
    /// コインボタンが有効かどうかの制御
    /// </summary>
    /// <param name="enable"></param>
    public void SetCoinEnable(bool enable)
    {
        // Reads m_CoinPlus without a null check, so it needs the field assigned in the Inspector.
        this.m_CoinPlus.isEnabled = enable;
    }
    /// <summary>
    /// トップグループを非表示
    /// </summary>
    /// <param name="immediate"></param>
    public void HideTopGroup(bool immediate = false)
    {
        this.m_TitleObj.gameObject.SetActive(true);
        this.m_LeftGroup.gameObject.SetActive(true);
        // An immediate hide happens only when no HOTween tween is attached to the group; if one is
        // running, the group slides out instead. For example, a rest y of 500 slides to 700 over
        // 0.3 s and is then deactivated.
        if (immediate && !HOTween.IsLinkedTo(this.m_TopGroup))
        {
            this.m_TopGroup.gameObject.SetActive(false);
        }
        else
        {
            Vector3 pos = this.m_TopPosition;
            pos.y += 200;
            HOTween.To(this.m_TopGroup, 0.3f, new TweenParms()
                .Prop("localPosition", pos)
                .OnComplete(delegate () { this.m_TopGroup.gameObject.SetActive(false); }));
        }
    }
    /// <summary>
    /// トップグループを表示
    /// </summary>
    /// <param name="immediate"></param>
    public void ShowTopGroup(bool immediate = false)
    {
        this.m_TitleObj.gameObject.SetActive(true);
        this.m_LeftGroup.gameObject.SetActive(true);
        // An immediate show restores the rest position, because an earlier animated hide leaves
        // the group 200 units up.
        if (immediate)
        {
            this.m_TopGroup.transform.localPosition = this.m_TopPosition;
            this.m_TopGroup.gameObject.SetActive(true);
        }
        else
        {
            Vector3 pos = this.m_TopPosition;
            pos.y += 200;
            // The group is placed 200 units above its rest point and activated before the tween so
            // that it visibly slides down into place.
            this.m_TopGroup.localPosition = pos;
            this.m_TopGroup.gameObject.SetActive(true);
            HOTween.To(this.m_TopGroup, 0.3f, new TweenParms()
                .Prop("localPosition", (this.m_TopPosition))
            );
        }
    }
    /// <summary>
    /// ボトムグループを非表示
    /// </summary>
    /// <param name="immediate"></param>
    public void HideBottomGroup(bool immediate = false)
    {
        // Moves 300 units below the rest point and deactivates at the end; the immediate path
        // deactivates without moving the group.
        if (immediate)
        {
            this.m_BottomGroup.gameObject.SetActive(false);
        }
        else
        {
            Vector3 pos = this.m_BottomPosition;
            pos.y -= 300;
            HOTween.To(this.m_BottomGroup, 0.3f, new TweenParms()
                .Prop("localPosition", pos)
                .OnComplete(delegate () { this.m_BottomGroup.gameObject.SetActive(false); }));
        }
    }
    /// <summary>
    /// ボトムグループを表示
    /// </summary>
    /// <param name="immediate"></param>
    public void ShowBottomGroup(bool immediate = false)
    {
        // Closing popups first means that no popup stays open over the footer as it returns.
        this.HideAllPopup();
        this.m_FooterGroup.gameObject.SetActive(true);
        if (immediate)
        {
            this.m_BottomGroup.transform.localPosition = this.m_BottomPosition;
            this.m_BottomGroup.gameObject.SetActive(true);
        }
        else
        {
            Vector3 pos = this.m_BottomPosition;
            pos.y -= 300;
            // The group starts 300 units below its rest position and slides up into place over 0.3
            // s.
            this.m_BottomGroup.localPosition = pos;
            this.m_BottomGroup.gameObject.SetActive(true);
            HOTween.To(this.m_BottomGroup, 0.3f, new TweenParms()
                .Prop("localPosition", (this.m_BottomPosition))
            );
        }
    }

    /// <summary>
    /// The left group is activated and then, in the immediate case, deactivated again. The animated
    /// path moves and deactivates m_TopGroup in the same way as HideTopGroup's animated path.
    /// </summary>
    public void HideLeftGroup(bool immediate = false)
    {
        this.m_TitleObj.gameObject.SetActive(true);
        this.m_LeftGroup.gameObject.SetActive(true);
        if (immediate)
        {
            this.m_LeftGroup.gameObject.SetActive(false);
        }
        else
        {
            Vector3 pos = this.m_TopPosition;
            pos.y += 200;
            HOTween.To(this.m_TopGroup, 0.3f, new TweenParms()
                .Prop("localPosition", pos)
                .OnComplete(delegate () { this.m_TopGroup.gameObject.SetActive(false); }));
        }
    }
    /// <summary>
    /// Hides the title but keeps the left group, then brings the top group back using the same
    /// immediate or sliding steps as ShowTopGroup.
    /// </summary>
    public void ShowLeftGroup(bool immediate = false)
    {
        this.m_TitleObj.gameObject.SetActive(false);
        this.m_LeftGroup.gameObject.SetActive(true);
        if (immediate)
        {
            this.m_TopGroup.transform.localPosition = this.m_TopPosition;
            this.m_TopGroup.gameObject.SetActive(true);
        }
        else
        {
            Vector3 pos = this.m_TopPosition;
            pos.y += 200;
            this.m_TopGroup.localPosition = pos;
            this.m_TopGroup.gameObject.SetActive(true);
            HOTween.To(this.m_TopGroup, 0.3f, new TweenParms()
                .Prop("localPosition", (this.m_TopPosition))
            );
        }
    }

    /// <summary>
    /// マーキーの非表示
    /// </summary>
    public void HideMarquee()
    {
        this.m_MarqueeObj.SetActive(false);
    }
    /// <summary>
    /// ボトムの非表示
    /// </summary>
    public void HideFooter()
    {
        // Popups are closed before the footer goes away so that none is left open with its buttons
        // hidden.
        this.HideAllPopup();
        this.m_FooterGroup.gameObject.SetActive(false);
    }

    public void SetFooterPosition(Vector3 position)
    {
        // Sets the position directly with no tween; ShowBottomGroup does not reset the footer's
        // position.
        this.m_FooterGroup.localPosition = position;
    }

    /// <summary>
    /// ボトムのボタンを有効化
    /// </summary>
    /// <param name="enable"></param>
    public void SetFooterEnable(bool enable)
    {
        // Toggles the UIButton component itself rather than its isEnabled state, and it reads
        // every entry, so each m_Buttons element must be non-null. The same flag is then passed to
        // each popup's own buttons.
        for (int i = 0; i < this.m_Buttons.Length; i++)
        {
            UIButton btn = this.m_Buttons[i].GetComponent<UIButton>();
            if (btn != null)
            {
                btn.enabled = enable;
            }
        }
        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            this.m_Popups[i].SetEnableButton(enable);
        }
    }

    /// <summary>
    /// 特定のスプライト名のボタンを有効化
    /// </summary>
    /// <param name="name"></param>
    /// <param name="enable"></param>
    public void SetEnable(string name, bool enable)
    {
        // Uses a case-sensitive substring match on the GameObject name, so every button whose name
        // contains the given text is changed, and null slots are skipped.
        for (int i = 0; i < this.m_Buttons.Length; i++)
        {
            if (this.m_Buttons[i] == null)
                continue;

            if (this.m_Buttons[i].name.Contains(name))
            {
                UIButton btn = this.m_Buttons[i].GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.isEnabled = enable;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same substring rule; for example, a name of BtnGachaTop contains Gacha and returns
    /// true. A null name throws.
    /// </summary>
    public bool IsLimitBtn(string name)
    {
        foreach (string s in limitBtn)
        {
            if (name.Contains(s))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 表示非表示
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        // The popup shield is turned off whether the UI is being shown or hidden.
        this.m_PopupShield.SetActive(false);
        this.m_UIGroup.SetActive(isShow);
        if (isShow)
        {
            bool enable = true;
            // Limited buttons are enabled in every quest level except TUTORIAL_RUNNING.
            if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
            {
                enable = false;
            }

            foreach (string s in limitBtn)
            {
                this.SetEnable(s, enable);
            }

            foreach (string s in limitBtn)
            {
                // The same limit list is applied inside the shortcut popup, which relies on
                // SHORTCUT_POPUP_INDEX having been set in Start.
                this.m_Popups[SHORTCUT_POPUP_INDEX].SetEnable(s, enable);
            }

            this.UpdateCoin();
            // Puts the title 100 units above its rest point so that IShowTitle can slide it down.
            m_TitleObj.localPosition = new Vector3(0, 100, 0);
            this.StartCoroutine(this.IShowTitle());
        }
    }

    /// <summary>
    /// ロックしていなければ遮蔽物を切り替え
    /// </summary>
    /// <param name="isEnable"></param>
    public void EnableNaviShield(bool isEnable)
    {
        // While locked, every call is ignored, including calls that turn the shield off, so the
        // shield keeps the state it had when the lock was set.
        if (_naviShieldLock)
        {
            return;
        }
        this.m_NaviShield.SetActive(isEnable);
    }

    /// <summary>
    /// Starts unlocked, which lets Start's EnableNaviShield(false) take effect.
    /// </summary>
    bool _naviShieldLock = false;
    /// <summary>
    /// ナビゲーションをロックする
    /// リサイズなどで使われる
    /// </summary>
    /// <param name="value"></param>
    public void SetNaviShieldLock(bool value)
    {
        _naviShieldLock = value;
    }

    /// <summary>
    /// 全てのポップアップを閉じる
    /// </summary>
    public void HideAllPopup()
    {
        // Each popup is hidden with Hide(true), the same call Start and ShowPopup make for popups
        // that should not be shown.
        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            this.m_Popups[i].Hide(true);
        }
    }

    #endregion

    #region Tap Handler

    public void OnBackBtnTap()
    {
        Debug.Log("OnBackBtnTap");
        // The checks run in order: the back-key flag, then the back button's UIButton component
        // being enabled, then any open PopUp dialog. Only after all three pass does it play the
        // cancel sound and go back.
        if (!EnableBackKey)
        {
            Debug.Log("EnableBackKey");
            return;
        }
        if (null != this.m_BackBtn)
        {
            UIButton btn = this.m_BackBtn.GetComponent<UIButton>();
            if (null != btn && !btn.enabled)
            {
                Debug.Log("Disable BackBtn");
                return;
            }
        }
        //ポップアップ表示時は戻れない
        if (PopUp.IsAnyPopup())
        {
            Debug.Log("Popup alive...");
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
        NavigationHelper.Instance.GoBack();
    }
    /// <summary>
    /// ホームボタンのタップ時
    /// </summary>
    public void OnHomeBtnTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        // The shared texture is cleaned and a collection is forced before the top scene is
        // requested.
        ShareTexture.Instance.Clean();
        GC.Collect();
        ChangeScene(typeof(ZendeTra.TopSceneController));
    }
    /// <summary>
    /// 掲示板ボタンのタップ時
    /// </summary>
    public void OnComuButtonTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        // Opens the popup that Start identified as the GlobalUICommuPopupController.
        this.ShowPopup(COMU_POPUP_INDEX);
    }
    /// <summary>
    /// マイキャラボタンのタップ時
    /// </summary>
    public void OnMyCharaButtonTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        ChangeScene(typeof(ZendeTra.MyCharaScene));
    }
    /// <summary>
    /// ショートカットボタンのタップ時
    /// </summary>
    public void OnShortcutButtonTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        // Opens the popup that Start identified as the GlobalUIShortcutPopupController.
        this.ShowPopup(SHORTCUT_POPUP_INDEX);
    }
    /// <summary>
    /// メニューボタンのタップ時
    /// </summary>
    public void OnMenuButtonTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        ChangeScene(typeof(ZendeTra.MenuPage));
    }

    /// <summary>
    /// キャタログクエストボタンのタップ時
    /// </summary>
    public void OnCatalogueTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        this.ChangeScene(typeof(CatalogQuestSceneController));
    }

    /// <summary>
    /// 「＋」のタップ時
    /// </summary>
    public void OnAddCoinTap()
    {
    }

    /// <summary>
    /// Maps a transfer code to a scene type and returns null for any code without a case, such as
    /// 1000. Codes 1 and 2 both map to BaseSelectSceneController, and 8 and 14 both map to
    /// CouponSceneController; ToNextScene tells each pair apart by the option it passes.
    /// </summary>
    public Type ConvertTranferToScene(int transfer)
    {
        Type type = null;
        switch (transfer)
        {
            case 0:
                type = typeof(ZendeTra.MissionSceneController);
                break;
            case 1:
                type = typeof(BaseSelectSceneController);
                break;
            case 2:
                type = typeof(BaseSelectSceneController);
                break;
            case 3:
                type = typeof(ZendeTra.FriendListPage);
                break;
            case 4:
                type = typeof(ZendeTra.GiftBoxPage);
                break;
            case 5:
                type = typeof(ZendeTra.MyItemAndPiecePage);
                break;
            case 6:
                type = typeof(ZendeTra.GachaSceneController);
                break;
            case 7:
                type = typeof(ZendeTra.ShopPage);
                break;
            case 8:
                type = typeof(CouponSceneController);
                break;
            case 9:
                type = typeof(ZendeTra.MenuPage);
                break;
            case 10:
                type = typeof(ZendeTra.NotificationPage);
                break;
            case 11:
                type = typeof(ZendeTra.CharaClosetSceneController);
                break;
            case 12:
                type = typeof(ZendeTra.MuseumSceneController);
                break;
            case 13:
                type = typeof(CatalogQuestSceneController);
                break;

            case 14:
                type = typeof(CouponSceneController);
                break;
            case 15:
                type = typeof(CampaignSceneController);
                break;
            case 16:
                type = typeof(MyRoomSceneController);
                break;
            case 17:
                type = typeof(CircleSceneController);
                break;

            case 98:
                type = typeof(LoginBonusSceneController);
                break;

            case 100:
                type = typeof(ZendeTra.TopSceneController);
                break;
        }
        return type;
    }

    public NaviResult ToNextScene(int transfer, string url)
    {
        NaviResult naviResult = NaviResult.SCENE;
        Type type = null;
        object sceneOption = null;
        float delay = 0f;

        // The tap sound plays before any check, so it sounds even when nothing ends up navigating.
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");

        type = ConvertTranferToScene(transfer);
        switch (transfer)
        {
            case 0: //ミッション
                delay = 0.5f;
                break;
            case 1: //パワーアップ
                // Codes 1 and 2 pass the final scene type as the option to the shared base-select
                // scene: PowerUp for 1 and Evolution for 2.
                sceneOption = typeof(ZendeTra.PowerUpSceneController);
                break;
            case 2: //進化
                sceneOption = typeof(ZendeTra.EvolutionSceneController);
                break;
            case 3: //フレンド
                delay = 0.5f;
                break;
            case 4: //GIFTBOX
                // Codes 4 and 14 pass the integer 1 as the scene option.
                sceneOption = 1;
                delay = 0.5f;
                break;
            case 14:
                sceneOption = 1;
                break;
            case 16: // MyRoom
                // Builds the move data from the current profile's BasicInfo; the other two
                // arguments are null.
                sceneOption = new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo, null, null);
                break;
            case 100: //top画面
                break;
            case 1000: //webページ表示

                // An empty or null URL opens nothing, but the method still returns WEB.
                if (url != null && url.Length > 0)
                {
                    Application.OpenURL(url);
                }
                naviResult = NaviResult.WEB;
                return naviResult;
            default:
                naviResult = NaviResult.NONE;
                break;
        }

        if (type != null)
        {
            // Asking for the scene that is already showing does nothing and returns NONE.
            if(NavigationHelper.Instance.isCurrentType(type))
            {
                return NaviResult.NONE;
            }
            // A scene option takes priority over a delay; only when there is no option is a
            // non-zero delay used. For example, code 0 has no option, so it navigates with a 0.5 s
            // delay.
            if (sceneOption != null)
            {
                NavigationHelper.Instance.Navigate(type, sceneOption);
            }
            else if (delay != 0f)
            {
                NavigationHelper.Instance.Navigate(type, null, null, delay);
            }
            else
            {
                NavigationHelper.Instance.Navigate(type);
            }
        }
        return naviResult;
    }

    /// <summary>
    /// ポップアップ遮蔽物のタップ時
    /// </summary>
    public void OnPopupShieldTap()
    {
        // Taps are ignored while a navigation is in progress.
        if (NavigationHelper.Instance.IsNavigating) return;

        for (int i = 0; i < this.m_Popups.Length; i++)
        {
            // Unlike ShowPopup, which hides with Hide(true), this closes only the active popups
            // and calls Hide(false) on them.
            if (this.m_Popups[i].IsActive)
            {
                this.m_Popups[i].Hide(false);
            }
        }
        this.m_PopupShield.SetActive(false);
    }

    #endregion

    #region InitLoad

    public void InitLoad()
    {
        // Goes through the static Instance, so it requires Start to have run. It starts the atlas
        // load and both avatar part loads without waiting for them.
        Instance.LoadAtlas();

        AvatarPartsLoader.Instance.BaseLoad();
        AvatarPartsLoader.Instance.FaceLoad();
    }

    public bool IsInitLoadEnd()
    {
        // The three checks run in order, and the first load that has not finished makes this
        // return false; callers poll it until all three are done.
        if (!GlobalUIController.Instance.IsAtlasLoaded) return false;
        if (!AvatarPartsLoader.Instance.IsBaseLoaded()) return false;
        if (!AvatarPartsLoader.Instance.IsFaceLoaded()) return false;

        return true;
    }

    #endregion

    #region TouchEffect
    /// <summary>
    /// タッチエフェクト有効フラグ
    /// </summary>
    /// <param name="enable"></param>
    public void EnableTouchEffect(bool enable)
    {
        // IsActive is a separate flag from whether the effect's GameObject is active, which
        // ShowTouchEffect controls.
        this.m_TouchEffect.IsActive = enable;
    }
    /// <summary>
    /// タッチエフェクト表示フラグ
    /// </summary>
    /// <param name="show"></param>
    public void ShowTouchEffect(bool show)
    {
        this.m_TouchEffect.gameObject.SetActive(show);
    }
    /// <summary>
    /// タッチエフェクト再生
    /// </summary>
    public void PlayTouchEffect()
    {
        this.m_TouchEffect.Play();
    }
    /// <summary>
    /// タッチエフェクト停止
    /// </summary>
    public void StopTouchEffect()
    {
        this.m_TouchEffect.Stop();
    }
    #endregion

    public void ToTitle(bool immediate = true)
    {
        // Hides the UI first and shows the big loading screen before the delayed navigation, so
        // the old screen is covered while the title scene loads 0.5 s later.
        HideAll(immediate);
        LoadingController.Instance.ShowBigLoading();
        NavigationHelper.Instance.Navigate(typeof(ZendeTra.TitleSceneController), null, null, 0.5f, true);
    }
    public void HideAll(bool immediate = true)
    {
        // The chat is closed and hidden first, then popups, then the top and bottom groups, each
        // using the same immediate flag.
        ChatController.Instance.CloseChat();
        ChatController.Instance.Show(false);
        this.HideAllPopup();
        this.HideTopGroup(immediate);
        this.HideBottomGroup(immediate);
    }
}
