/*
 * Opens the game's popups from one static entry point and keeps track of which ones are open. Each
 * Create method packs its arguments into a setting object, a string-keyed dictionary or a single
 * value, then passes it, directly or through another Create method, to the private generic Show.
 * Show asks the UI navigation for a single-page window of the requested page type and, once it has
 * loaded, configures the popup and hands it the data through OnSet. Show refuses to open when no
 * NavigationHelper exists, during navigation unless forced, when a popup with the same non-zero
 * unique ID is already listed, or while another popup is still loading. Open popups form a static
 * stack: its size sets each new popup's depth, the footer is disabled while the stack is
 * non-empty, and Close, CloseTop and CloseAll take popups off it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Beltelio.Data;
using Solnelix;
using Solnelix.Models;


/// <summary>
/// Has only static members, so the popup stack and the loading flag are shared by every caller in
/// every scene; nothing here is per instance.
/// </summary>
public class PopUp
{
	/// <summary>
	/// Popups in the order they finished loading; the last element is the topmost, which CloseTop
	/// and CloseAll close first. A popup enters only in Show's Loaded handler and leaves only
	/// through Close, so a popup whose window is still loading is not in this list yet.
	/// </summary>
	static List<PopupBase> m_Popups = new List<PopupBase>();

    // 開いているときは、処理中扱い
    static bool m_Opening = false;

    //---------------------------------------------------------------------- 

    #region Default

    /// <summary>
    /// 共通ポップアップ（閉じるだけ）表示
    /// </summary>
    /// <param name="title"> Title of popup</param>
    /// <param name="content"> Content of popup</param>
    /// <param name="onYesTap"> return delegation </param>
    /// <param name="onNoTap"> cancel delegation </param>
    public static void CreateCommonPopup(string title, string content, Action onYesTap = null, Action onNoTap = null)
    {
        CommonPopupSetting setting = new CommonPopupSetting(false, title, content);
        // Callbacks are assigned only when non-null, so whatever defaults CommonPopupSetting gives
        // YesCallback and NoCallback stay in place when the caller passes none.
        if (onYesTap != null)
        {
            setting.YesCallback = onYesTap;
        }

        if (onNoTap != null)
        {
            setting.NoCallback = onNoTap;
        }

        // The unique ID is the hash of the joined title and content, so calling this again with
        // the same text while the first popup is open is dropped by Show's duplicate check.
        // Different text normally gives a different hash, so distinct messages can stack. A hash
        // of exactly 0 turns the duplicate check off for that call.
        int uniqueID = (title + content).GetHashCode();
        Show<CommonPopupController>(setting, uniqueID);
    }

    public static void CreateCommonPopup(CommonPopupSetting setting)
    {
        // Uses the same ID derivation as the string overload, so a popup built from a setting and
        // one built from the same title and content strings count as duplicates of each other.
        int uniqueID = (setting.Title + setting.Content).GetHashCode();
        Show<CommonPopupController>(setting, uniqueID);
    }


    /// <summary>
    /// 共通ポップアップ（このまま進める）表示
    /// </summary>
    /// <param name="title"> Title of popup</param>
    /// <param name="content"> Content of popup</param>
    /// <param name="onOkTap"> return delegation </param>
    /// <param name="yes"> yes button title </param>
    /// <param name="force"> show even while navigating </param>
    public static void CreateCommonPrompt(string title, string content, Action onOkTap = null, string yes = null, bool force = false)
    {
        // Unlike CreateCommonPopup there is no cancel callback; only the yes callback and the yes
        // button label can be changed, and each only when the argument is non-null, so null keeps
        // the setting's default label.
        CommonPopupSetting setting = new CommonPopupSetting(true, title, content);
        if (onOkTap != null)
        {
            setting.YesCallback = onOkTap;
        }

        if (yes != null)
        {
            setting.YesButtonTitle = yes;
        }

        int uniqueID = (title + content).GetHashCode();
        // force is passed through to Show: true opens the prompt even during navigation, false,
        // the default, drops it with a warning while navigating.
        Show<CommonPopupController>(setting, uniqueID, force);
    }

    #endregion Default

    //----------------------------------------------------------------------

    #region Retire Quit MinigameConfirm

    /// <summary>
    /// 40-8_ミニゲーム_寄り道放棄確認ポップアップ
    /// </summary>
    /// <param name="onGiveup"> giveup button clicked</param>
    /// <param name="onContinue"> continued clicked</param>
    public static void CreateRetirePopup(Action onGiveup, Action onContinue = null)
    {
        // Each callback is added only when it is non-null, so the popup can receive a dictionary
        // missing either key, or an empty one when both are null.
        Dictionary<string, object> data = new Dictionary<string, object>();

        if (onContinue != null)
        {
            data.Add("continue_callback", onContinue);
        }

        if (onGiveup != null)
        {
            data.Add("giveup_callback", onGiveup);
        }
        Show<ZendeTra.QuitMiniGamePopupController>(data);
    }

    #endregion Retire Quit MinigameConfirm

    //----------------------------------------------------------------------

    #region Task, Clover Bonus

    /// <summary>
    /// ポップアップ:デイリーミッション達成報酬 (40-12_デイリーミッション_報酬受け取り前ポップアップ)
    /// </summary>
    /// <param name="dailyMission"></param>
    /// <param name="clearNumber"></param>
    /// <param name="cloverName"></param>
    /// <param name="closeCallback"></param>
    public static void CreateMonthlyBonusPoup(
        List<DailyMission> dailyMission,
        int clearNumber,
        string cloverName,
        System.Action closeCallback)
    {

        // Stores all four values even when null, so the popup always finds every key.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("DailyMission", dailyMission);
        // The clear count goes in as its decimal text, for example 3 becomes "3", not as an int.
        data.Add("ClearNumber", clearNumber.ToString());
        data.Add("CloverName", cloverName);
        data.Add("CallBack", closeCallback);

        Show<ZendeTra.MonthlyBonusPopupController>(data);

    }

    /// <summary>
    /// ポップアップ：デイリーミッション所定数クリア完了時の報酬アイテム表示
    /// </summary>
    public static void CreateDailyTaskCompletedPopup(Solnelix.Models.DailyMissionClearReward data, System.Action callback = null)
    {
        // The callback is stored even when it is null, unlike CreateRetirePopup, which leaves out
        // absent callbacks.
        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("DailyMissionClearReward", data);
        arg.Add("Callback", callback);

        Show<ZendeTra.DailyTaskCompletedPopup>(arg);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Get Item Popup

    /// <summary>
    /// 40-12_デイリーミッション_報酬受け取り完了後ポップアップ(クローバーもらえるとき)
    /// </summary>
    /// <param name="data"></param>
    public static void CreateGetCloverPopup(object data)
    {
        // The data object is passed through unchanged; what shape it needs is decided by the
        // popup's OnSet, not here.
        Show<ZendeTra.GetCloverPopup>(data);
    }


    #endregion

    //----------------------------------------------------------------------

    #region Avatar infor popup

    /// <summary>
    /// AvatarInfoPopUp
    /// </summary>
    /// <param name="Profile"></param>
    /// <param name="IsMyPage"></param>
    public static void CreateAvatarInforPopup(MyPageProfile profile, bool isMyPage = true)
    {
        // Keys are fixed strings that the receiving popup looks up; a misspelled key here means
        // the popup finds nothing under the name it expects.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("MyPageProfile", profile);
        data.Add("IsMyPage", isMyPage);
        // This overload always stores a null return action, so callers of it have no way to supply
        // one.
        data.Add("ReturnAction", null);

        // Unique ID -1 is used by every overload that opens AvatarInforPopupController, so while
        // one avatar popup is open a further request for one is refused. -1 is non-zero, so the
        // duplicate check applies.
        Show<ZendeTra.AvatarInforPopupController>(data, -1);
    }

    /// <summary>
    /// AvatarInfoPopUp(プロフィール表示用)
    /// </summary>
    /// <param name="Profile"></param>
    public static void CreateAvatarInforPopup(BasicProfile profile)
    {
        // Splits the profile into its player info and appearance and goes through the
        // PlayerInfoSlim overload, so isMyPage is false and no return action is set.
        CreateAvatarInforPopup(profile.PlayerInfo, profile.Appearance);
    }

    /// <summary>
    /// AvatarInfoPopUp(
    /// </summary>
    /// <param name="Profile"></param>
    /// <param name="IsMyPage"></param>
    public static void CreateAvatarInforPopup(PlayerInfoSlim playerInfo,
                                                AvatarAppearance appearance,
                                                bool isMyPage = false,
                                                Action a_ReturnAction = null)
    {
        // Unlike the MyPageProfile overload, this one stores the profile under PlayerInfoSlim and
        // AvatarAppearance keys and passes the caller's return action, which may be null.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("PlayerInfoSlim", playerInfo);
        data.Add("AvatarAppearance", appearance);
        data.Add("IsMyPage", isMyPage);
        data.Add("ReturnAction", a_ReturnAction);

        Show<ZendeTra.AvatarInforPopupController>(data, -1);
    }

    /// <summary>
    /// AvatarInfoPopUp
    /// </summary>
    /// <param name="exData"></param>
    /// <param name="isMyPage"></param>
    public static void CreateAvatarInforPopup(AvatarInfoData exData, bool isMyPage = false)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Both keys are added as null so the dictionary has the same keys as the PlayerInfoSlim
        // overload, plus AvatarInfoData carrying the actual content.
        data.Add("PlayerInfoSlim", null);
        data.Add("AvatarAppearance", null);
        data.Add("IsMyPage", isMyPage);
        data.Add("AvatarInfoData", exData);
        data.Add("ReturnAction", null);
        Show<ZendeTra.AvatarInforPopupController>(data, -1);
    }

    #endregion

    //----------------------------------------------------------------------

    #region welcome popup

    /// <summary>
    /// ウェルカムポップアップ
    /// </summary>
    /// <param name="onOktap"></param>
    public static void CreateWelcomePopup(Action onOktap)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("callback", onOktap);
        // The OK callback is stored under a lower-case "callback" key, unlike the "Callback" key
        // most other popups here use; the receiving popup must read that exact spelling.
        Show<ZendeTra.WelcomePopupController>(data);
    }

    #endregion

    //----------------------------------------------------------------------

    #region percent popup

    /// <summary>
    /// 40-19-1_％表示説明_ガチャ
    /// </summary>
    /// <param name="data"></param>
    public static void CreatePercentPopup(Solnelix.Models.GachaOptionData data)
    {
        // The gacha option data is the popup's data object itself, with no dictionary wrapper and
        // unique ID 0, so repeated calls are not deduplicated.
        PopUp.Show<ZendeTra.PercentPopupController>(data);
    }

    #endregion

    //----------------------------------------------------------------------

    #region abutParameterPopUp

    /// <summary>
    /// 40-16-1_パーラメータ説明
    /// </summary>
    /// <param name="finish"></param>
    public static void CreateAboutParamPopup(Action finish)
    {
        // The Action itself is the data object, so AboutParameterPopupController receives the
        // delegate directly through OnSet.
        PopUp.Show<AboutParameterPopupController>(finish);
    }

    #endregion

    //----------------------------------------------------------------------

    #region YellComplete (40-51)

    public static void CreateYellCompletePopup(string playerName)
    {
        // playerName is substituted into SR.YellMessage's format placeholder. The unique ID stays
        // at its default 0, so two yell popups with the same name can both open.
        CommonPopupSetting setting = new CommonPopupSetting(true, SR.YellTitle, string.Format(SR.YellMessage, playerName));
        PopUp.Show<CommonPopupController>(setting);
    }

    #endregion

    //----------------------------------------------------------------------

    #region SimpleGetItem (40-31,40-35,40-54)

    public static void CreateSimpleGetItemPopup(MonthlyQuestPickUpRewardData reward, Action callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // ミッション達成報酬
        data.Add("Kind", 0);
        data.Add("MonthlyQuestPickUpRewardData", reward);
        data.Add("Callback", callback);

        // Both reward popups share SimpleGetItemPopup. The Kind value, 0 here and 1 in
        // CreateGetAppealMarkPopup, tells them apart, and the payload sits under a key named after
        // its type.
        PopUp.Show<ZendeTra.SimpleGetItemPopup>(data);
    }

    public static void CreateGetAppealMarkPopup(MarkData mark, Action callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // マーク獲得
        data.Add("Kind", 1);
        data.Add("MarkData", mark);
        data.Add("Callback", callback);

        // Same dictionary layout as CreateSimpleGetItemPopup, with Kind 1 and a MarkData entry in
        // place of the reward.
        PopUp.Show<ZendeTra.SimpleGetItemPopup>(data);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Shop change

    /// <summary>
    /// 50-1_ワビスポイント交換
    /// </summary>
    /// <param name="shopChangeInfo">ShowChangeInfo</param>
    /// <param name="onYesTap">交換ボタンの場合は空にする</param>
    /// <param name="onNoTap"></param>
    public static void CreateShopChangePopup(ShopChangeInfo shopChangeInfo, Action onYesTap = null, Action onNoTap = null)
    {
        // The caller's ShopChangeInfo is changed in place. Both actions are overwritten, with null
        // when the caller passes none, so actions set on it earlier are lost.
        shopChangeInfo.OKAction = onYesTap;
        shopChangeInfo.CancelAction = onNoTap;

        // The fixed unique ID 123 refuses a second exchange popup while one is open. Success and
        // limit popups use ID 0 and are not blocked by it.
        Show<ZendeTra.ShopChangePopupController>(shopChangeInfo, 123);
    }


    /// <summary>
    /// 50-1-1
    /// </summary>
    /// <param name="shopChangeInfo"></param>
    /// <param name="onYesTap"></param>
    public static void CreateShopChangeSuccessPopup(ShopChangeInfo shopChangeInfo, Action onYesTap = null)
    {
        shopChangeInfo.OKAction = onYesTap;
        // Clearing CancelAction keeps a cancel action left on the same info object by
        // CreateShopChangePopup from reaching the success popup.
        shopChangeInfo.CancelAction = null;

        Show<ZendeTra.ShopChangeSuccessPopupController>(shopChangeInfo);
    }

    /// <summary>
    /// 50-3-2_ポイント不足_ワビスバザー
    /// </summary>
    /// <param name="shopChangeInfo"></param>
    /// <param name="onYesTap"></param>
    public static void CreateShopChangeLimitPopup(ShopChangeInfo shopChangeInfo, Action onYesTap = null)
    {
        shopChangeInfo.OKAction = onYesTap;
        // Same in-place overwrite as the success popup: only OK is kept and any earlier cancel
        // action is removed.
        shopChangeInfo.CancelAction = null;
        Show<ZendeTra.ShopChangeLimitPopupController>(shopChangeInfo);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Shop ageconfirm

    /// <summary>
    /// 50-1-3 年齢確認
    /// </summary>
    /// <param name="onYesTap"></param>
    /// <param name="onNoTap"></param>
    public static void CreateShopAgeConfirmPopup(Action onYesTap = null, Action onNoTap = null)
    {
        // A Dictionary<string, Action> rather than the object-valued dictionaries used elsewhere;
        // both keys are added even when their actions are null.
        var dictionary = new Dictionary<string, Action>();
        dictionary.Add("OnYesTap", onYesTap);
        dictionary.Add("OnNoTap", onNoTap);

        // Forced with ID 0, so the age check opens even during navigation and is never refused as
        // a duplicate. It is still refused while another popup is loading.
        PopUp.Show<ZendeTra.NewShopAgeConfirmPopup>(dictionary, 0, true);
    }

    //----------------------------------------------------------------------

    #region ageconfirm modal

    /// <param name="type">Year or Month</param>
    /// <param name="yearOrMonth">int value</param>
    /// <param name="onYesTap"></param>
    public static void CreateYearMonthListPopup(YearMonthTableView.IntervalType type, int yearOrMonth, Action onYesTap = null)
    {
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("OnYesTap", onYesTap);
        // The interval type goes in as its enum name and the value as decimal text, for example
        // Month with 4 becomes "Month" and "4".
        dictionary.Add("YearMonthType", type.ToString());
        dictionary.Add("YearMonth", yearOrMonth.ToString());
        Show<ZendeTra.YearMonthListPopup>(dictionary);
    }

    /// <summary>
    /// 50-1-3_年齢確認-確認（セレクト）
    /// </summary>
    /// <param name="year"></param>
    /// <param name="month"></param>
    /// <param name="onYesTap"></param>
    /// <param name="onNoTap"></param>
    public static void CreateYearMonthConfirmPopup(int year, int month, Action onYesTap = null, Action onNoTap = null)
    {
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("OnYesTap", onYesTap);
        dictionary.Add("OnNoTap", onNoTap);
        // Year and month are passed as strings, so the confirm popup receives text rather than
        // numbers.
        dictionary.Add("Year", year.ToString());
        dictionary.Add("Month", month.ToString());

        Show<ZendeTra.YearMonthConfirmPopup>(dictionary);
    }
    #endregion

    #endregion

    //----------------------------------------------------------------------

    #region 法令表記

    public static void CreateCommonCompliancePopup(ZendeTra.CommonCompliancePopup.ComplianceType type, Action onFinish = null)
    {
        var dictionary = new Dictionary<string, object>();
        string title = string.Empty;
        string content = string.Empty;
        // Each type picks a title and puts a newline in front of its legal text. A type without a
        // case here leaves title and content as empty strings, and the popup still opens.
        switch (type)
        {
            case ZendeTra.CommonCompliancePopup.ComplianceType.Finance:
                title = SR.ShopFinancePopupTitle;
                content = "\n" + LegalInformations.PaymentServicesAct;
                break;
            case ZendeTra.CommonCompliancePopup.ComplianceType.SpecialGoods:
                title = SR.ShopSpecialGoodPopupTitle;
                content = "\n" + LegalInformations.SpecifiedCommercialTransactionsAct;
                break;
            case ZendeTra.CommonCompliancePopup.ComplianceType.CouponCaution:
                title = "注意事項";
                content = "\n" + LegalInformations.CouponAttention;
                break;
            case ZendeTra.CommonCompliancePopup.ComplianceType.CouponHelp:
                title = "使い方";
                content = "\n" + LegalInformations.CouponUse;
                break;
        }

        dictionary.Add("Title", title);
        dictionary.Add("Content", content);
        // onFinish is stored even when it is null.
        dictionary.Add("Callback", onFinish);

        Show<ZendeTra.CommonCompliancePopup>(dictionary);
    }

    #endregion

    public static void CreateAgreementDetailPopup(string title, string content, Action finished)
    {
        // Reuses CommonCompliancePopup with caller-supplied text, so agreement details and legal
        // notices share the same Title, Content and Callback keys.
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("Title", title);
        dictionary.Add("Content", content);
        dictionary.Add("Callback", finished);

        Show<ZendeTra.CommonCompliancePopup>(dictionary);
    }

    public static void CreateAgreementPopup(Action onYesTap)
    {
        // The Action is the data object itself, as with the parameter and rename popups.
        Show<ZendeTra.AgreementPopup>(onYesTap);
    }

    //----------------------------------------------------------------------

    #region Gift (32)

    public static void CreateSendGiftPopup(PlayerInfoSlim userInfo, AvatarAppearance avatarAppearance, Action callback)
    {

        Dictionary<string, object> data = new Dictionary<string, object>();
        // The close callback goes in with the recipient's player info and appearance; null values
        // are stored as they are.
        data.Add("OnCloseClick", callback);
        data.Add("PlayerInfoSlim", userInfo);
        data.Add("AvatarAppearance", avatarAppearance);
        Show<ZendeTra.SendGiftPage>(data);

    }

    public static void CreateSendGiftConfirmPopup(SendGiftInfo sendGiftInfo)
    {
        // The gift info object is the popup's data directly, with no dictionary wrapper.
        Show<ZendeTra.SendGiftPopupController>(sendGiftInfo);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Menu Popups (17-x)

    /// <summary>
    /// 17-3_Connect
    /// </summary>
    /// <param name="redeemOption"></param>
    /// <param name="onYesTap"></param>
    public static void CreateMenuBeforeLoginPopup(RedeemOption redeemOption, Action onYesTap)
    {
        // The redeem option and the yes callback travel together, so the popup gets both through
        // one OnSet call.
        Dictionary<string, object> options = new Dictionary<string, object>();
        options.Add("OnYesTap", onYesTap);
        options.Add("RedeemOption", redeemOption);

        Show<ZendeTra.MenuBeforeLoginPopup>(options);
    }

    /// <summary>
    /// 17-4_FriendInvite
    /// </summary>
    public static void CreateMenuFriendInvitePopup()
    {
        // Opens with no data, so Show passes null to the popup's OnSet.
        Show<ZendeTra.MenuFriendInvitePopup>();
    }

    /// <summary>
    /// 17-4_FriendInviteSuccess
    /// </summary>
    public static void CreateMenuFriendInviteSuccessPopup()
    {
        Show<ZendeTra.MenuFriendInviteSuccessPopup>();
    }

    /// <summary>
    /// 17-9_パスワードによる引き継ぎ
    /// </summary>
    public static void CreateMenuPwdPublishPopup()
    {
        Show<ZendeTra.MenuPwdPublishPopup>();
    }
    #endregion

    //----------------------------------------------------------------------

    #region 08-2_GiftBox

    public static void CreateGiftItemsReceivePopup(List<GiftBoxData> giftItems, Action onYesTap = null)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("onYesTap", onYesTap);
        dictionary.Add("giftItems", giftItems);
        // More than five items opens the bulk receive popup, five or fewer the single one: 6 items
        // go to MaintenanceReceiveAllPopup, 5 to MaintenanceReceiveSinglePopup. giftItems must be
        // non-null because Count is read.
        if (giftItems.Count > 5)
        {
            // 08-2_一括受け取りポップアップ
            Show<ZendeTra.MaintenanceReceiveAllPopup>(dictionary);
        }
        else
        {
            // 08-2_単体受け取りポップアップ
            Show<ZendeTra.MaintenanceReceiveSinglePopup>(dictionary);
        }
    }

    #endregion

    //----------------------------------------------------------------------

    #region 25-1 NotificationPopup

    public static void CreateNotificationPopup()
    {
        Show<ZendeTra.NotificationPopup>();
    }
    #endregion Notification

    #region 33

    public static void CreateEditPlaytimePopup(int[] type, Action<int[]> onFinish = null)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The int array is stored as the same instance, so edits the popup makes to it are visible
        // to the caller. The callback receives an int[].
        dictionary.Add("PlayTimes", type);
        dictionary.Add("Callback", onFinish);
        Show<ZendeTra.PlaytimeEditPopupController>(dictionary);
    }

    public static void CreateMemoEditPopup(object data = null)
    {
        // data defaults to null, which reaches the popup's OnSet unchanged.
        Show<ZendeTra.MemoEditPopupController>(data);
    }

    #endregion


    #region 40-1

    public static void CreateChangeNamePopup(Action OnOkTap)
    {
        // The rename callback is the data object itself.
        Show<ZendeTra.MenuChangeNamePopup>(OnOkTap);
    }

    #endregion Changenamae

    //----------------------------------------------------------------------

    #region galapoka (get item)

    public static void CreateGetItemPopup(
        GetItemPopupType bonusType,
        EquipmentData rewardItem)
    {
        // Every galapoka result goes through GetItemPopupController; which GetItemPopupSetting
        // constructor the argument types select decides the content.
        Show<GetItemPopupController>(
            new GetItemPopupSetting(bonusType, rewardItem));
    }

    public static void CreateAllDailyTaskCompletedPopup(
        GetItemPopupType bonusType,
        DailyMissionCompleteAllReward reward, Action callback = null)
    {
        // Passes the optional callback into the setting, unlike CreateGetItemPopup, which has
        // none.
        Show<GetItemPopupController>(
        new GetItemPopupSetting(bonusType, reward, callback));
    }

    public static void CreateMonthlyCloverCompletedPopup(
        GetItemPopupType bonusType,
        RewardData reward,
        int count)
    {
        // The count argument picks another setting constructor than the callback-taking overloads.
        Show<GetItemPopupController>(
        new GetItemPopupSetting(bonusType, reward, count));
    }

    public static void CreateLoginBonusCompletePopup(
        GetItemPopupType bonusType,
        LoginBonusCellController.LoginTotalBonusData rewardItem,
        Action callback)
    {
        // The callback here is required, not optional.
        Show<GetItemPopupController>(
        new GetItemPopupSetting(bonusType, rewardItem, callback));
    }

    #endregion galapoka

    #region Stamina

    /// <summary>
    /// 22-1 スタミナ回復ポップアップ
    /// </summary>
    public static void CreateStaminaNotEnoughPopup(Action refresh)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The refresh callback is stored under "callback" even when it is null.
        dictionary.Add("callback", refresh);
        Show<ZendeTra.StaminaRecoveryPopupController>(dictionary);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Questionnaire

    /// <summary>
    /// 43-4_売却確認ポップアップ（単体）
    /// </summary>
    /// <param name="equipmentID"></param>
    /// <param name="onYesTap"></param>
    /// <param name="onNoTap"></param>
    public static void CreateClosetSellSinglePopup(int equipmentID, Action onYesTap = null, Action onNoTap = null)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The ID is boxed as an int, while both callbacks may be null.
        dictionary.Add("equipmentID", equipmentID);
        dictionary.Add("callback", onYesTap);
        dictionary.Add("cancelcallback", onNoTap);

        Show<ZendeTra.ClosetSellSinglePopup>(dictionary);
    }

    /// <summary>
    /// 43-4_売却確認ポップアップ（一括）
    /// </summary>
    /// <param name="equipments"></param>
    /// <param name="onYesTap"></param>
    /// <param name="onNoTap"></param>
    public static void CreateClosetSellMultiPopup(List<Solnelix.Models.Equipment> equipments, Action onYesTap = null, Action onNoTap = null)
    {

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // Bulk sell and alert sell build the same three keys and differ only in the popup type
        // opened.
        dictionary.Add("equipments", equipments);
        dictionary.Add("callback", onYesTap);
        dictionary.Add("cancelcallback", onNoTap);

        Show<ZendeTra.ClosetSellMultiPopup>(dictionary);
    }

    /// <summary>
    /// 43-4_売却確認ポップアップ（注意書きあり）
    /// </summary>
    public static void CreateClosetSellAlertPopup(List<Solnelix.Models.Equipment> equipments, Action onYesTap = null, Action onNoTap = null)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("equipments", equipments);
        dictionary.Add("callback", onYesTap);
        dictionary.Add("cancelcallback", onNoTap);
        Show<ZendeTra.ClosetSellAlertPopup>(dictionary);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Friend Delete

    /// <summary>
    /// 34-1_フレンド削除確認ポップアップ
    /// </summary>
    public static void CreateFriendDeletePopup(List<FriendDataBasic> friends, bool isFriendDelete, Action onYesTap = null)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("friends", friends);
        dic.Add("callback", onYesTap);
        // The flag becomes the string "1" for true and "2" for false, not a bool.
        string friendDelete = isFriendDelete ? "1" : "2";
        dic.Add("isFriendDelete", friendDelete);

        Show<ZendeTra.FriendDeletePopup>(dic);
    }
    #endregion

    //----------------------------------------------------------------------

    #region Notification Detail Popup

    /// <summary>
    /// 25-2_お知らせ詳細ポップアップ
    /// </summary>
    public static void CreateNotificationDetailPopup(object notiData, NotificationTableView.NotificationType type)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("data", notiData);
        // The notification type goes in as its enum name string, next to the untyped data object.
        dic.Add("type", type.ToString());

        Show<ZendeTra.NotificationDetailPopup>(dic);
    }

    #endregion


    #region AppearanceMark Detail Popup

    /// <summary>
    /// 共通_マークポップアップ
    /// </summary>
    public static void CreateAppearanceMarkPopup(object data)
    {
        // The data object is passed straight through to AppearanceMarkPopup.
        Show<ZendeTra.AppearanceMarkPopup>(data);
    }

    #endregion

    #region WantedItem Detail Popup

    public static void CreateWantedItemPopup(object data)
    {
        // Passed straight through like the mark popup, with unique ID 0.
        Show<ZendeTra.WantedItemPopup>(data);
    }

    #endregion

    //----------------------------------------------------------------------

    #region Item Detail Popup

    public static void CreateFurnitureDetailPopup(FurnitureData data)
    {
        // Furniture, item, piece and both equipment detail popups all use unique ID 100. While any
        // one of them is open, a request for any other of these detail popups is refused as a
        // duplicate, not only a request for the same kind.
        Show<ZendeTra.FurnitureDetailPopupController>(data, 100);
    }

    public static void CreateItemDetailPopup(MyItemData data)
    {
        Show<ZendeTra.ItemDetailPopup>(data, 100);
    }
    public static void CreatePieceDetailPopup(MyItemData data)
    {
        Show<ZendeTra.PieceDetailPopup>(data, 100);
    }

    /// <summary>
    /// スキル・基本情報ポップアップ
    /// </summary>
    public static void CreateEquipmentDetailPopup(Equipment equipment, System.Action finish = null)
    {
        // Both equipment overloads use the same Equipment key, so the popup finds either an owned
        // Equipment or master EquipmentData under it.
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("Equipment", equipment);
        dictionary.Add("Callback", finish);

        Show<ZendeTra.EquipmentDetailPopup>(dictionary, 100);
    }

    public static void CreateEquipmentDetailPopup(EquipmentData equipment, System.Action finish = null)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("Equipment", equipment);
        dictionary.Add("Callback", finish);
        Show<ZendeTra.EquipmentDetailPopup>(dictionary, 100);
    }

    public static void CreateDetailPopup(
        GameItemType itemType,
        int itemID,
        UIAtlas atlas,
        bool isNeedNumber)
    {

        // Builds a MyItemData from a type and ID, then hands it to the MyItemData overload. Types
        // backed by master data are looked up in GameDb by itemID; an ID with no record leaves
        // myItemData null, and the other overload then returns without opening anything.
        MyItemData myItemData = null;
        switch (itemType)
        {
            case GameItemType.Equipment:
                // The Equipment and RoomItem cases ignore the atlas; only the material, recovery
                // item and paint piece cases set IconAtlas.
                var itemData = Beltelio.Data.GameDb.From<EquipmentData>().Get(itemID);
                if (itemData != null)
                {
                    myItemData = new MyItemData(itemData, GameItemType.Equipment, isNeedNumber);
                }
                break;
            case GameItemType.CraftMaterial:
                CraftMaterialData craftData = Beltelio.Data.GameDb.From<CraftMaterialData>().Get(itemID);
                if (craftData != null)
                {
                    myItemData = new MyItemData(craftData, GameItemType.CraftMaterial, isNeedNumber);
                    myItemData.IconAtlas = atlas;
                }
                break;
            case GameItemType.EvolutionMaterial:
                EvolutionMaterialData evolution = Beltelio.Data.GameDb.From<EvolutionMaterialData>().Get(itemID);
                if (evolution != null)
                {
                    myItemData = new MyItemData(evolution, GameItemType.EvolutionMaterial, isNeedNumber);
                    myItemData.IconAtlas = atlas;
                }
                break;
            case GameItemType.Coin:
                // Currency-like types have no master record, so they are wrapped with a null item
                // and only the type and the number flag.
                myItemData = new MyItemData(null, GameItemType.Coin, isNeedNumber);
                break;
            case GameItemType.Diamond:
                myItemData = new MyItemData(null, GameItemType.Diamond, isNeedNumber);
                break;
            case GameItemType.SkillRecovertyItem:
                myItemData = new MyItemData(null, GameItemType.SkillRecovertyItem, isNeedNumber);
                myItemData.IconAtlas = atlas;
                break;
            case GameItemType.StaminaRecoveryItem:
                myItemData = new MyItemData(null, GameItemType.StaminaRecoveryItem, isNeedNumber);
                myItemData.IconAtlas = atlas;
                break;
            case GameItemType.EquipmentCapacity:
                myItemData = new MyItemData(null, GameItemType.EquipmentCapacity, isNeedNumber);
                break;
            case GameItemType.FriendPoint:
                myItemData = new MyItemData(null, GameItemType.FriendPoint, isNeedNumber);
                break;
            case GameItemType.PaintPiece:
                PaintPieceData paintPieceData = Beltelio.Data.GameDb.From<PaintPieceData>().Get(itemID);
                if (paintPieceData != null)
                {
                    myItemData = new MyItemData(paintPieceData, GameItemType.PaintPiece, isNeedNumber);
                    myItemData.IconAtlas = atlas;
                }
                break;
            case GameItemType.GachaTicket:
                myItemData = new MyItemData(null, GameItemType.GachaTicket, isNeedNumber);
                break;
            case GameItemType.RoomItem:
                Solnelix.Models.FurnitureData furnitureData = Beltelio.Data.GameDb.From<Solnelix.Models.FurnitureData>().Get(itemID);
                if (furnitureData != null)
                {
                    myItemData = new MyItemData(furnitureData, GameItemType.RoomItem, isNeedNumber);
                }
                break;
            default:
                // Any type without its own case is wrapped with a null item. Types the MyItemData
                // overload does not handle, such as GachaTicket, end up showing nothing.
                myItemData = new MyItemData(null, itemType, isNeedNumber);
                break;
        }

        CreateDetailPopup(myItemData);
    }

    public static void CreateDetailPopup(MyItemData myItemData)
    {
        // Covers failed lookups from the type-and-ID overload, where myItemData stays null.
        if (myItemData == null)
        {
            return;
        }

        switch (myItemData.ItemType)
        {
            case GameItemType.Equipment:
                // An Equipment item may hold master EquipmentData or an owned Equipment;
                // EquipmentData is tried first. If Item is neither, the Equipment overload is
                // called with null.
                var equipData = myItemData.Item as EquipmentData;
                if (equipData == null)
                {
                    var myequip = myItemData.Item as Equipment;
                    CreateEquipmentDetailPopup(myequip);
                }
                else
                    CreateEquipmentDetailPopup(equipData);
                break;
            case GameItemType.CraftMaterial:
            case GameItemType.EvolutionMaterial:
            case GameItemType.SkillRecovertyItem:
            case GameItemType.StaminaRecoveryItem:
                CreateItemDetailPopup(myItemData);
                break;
            case GameItemType.PaintPiece:
                CreatePieceDetailPopup(myItemData);
                break;
            // These types have no detail popup, so the call ends without showing anything;
            // GachaTicket and types without a case fall out of the switch the same way.
            case GameItemType.EquipmentCapacity:
            case GameItemType.FriendPoint:
            case GameItemType.Coin:
            case GameItemType.Diamond:
                break;
            case GameItemType.RoomItem:
                // A RoomItem whose Item is not FurnitureData reaches CreateFurnitureDetailPopup as
                // null.
                var furnitureData = myItemData.Item as FurnitureData;
                CreateFurnitureDetailPopup(furnitureData);
                break;
        }
    }

    #endregion

    #region Data Transfer Popup

    /// <summary>
    /// 45-5 データ引き継ぎポップアップ
    /// </summary>
    public static void CreateDataTransferPopup()
    {
        // Opens with null data and ID 0.
        Show<ZendeTra.DataTransferPopup>();
    }

    #endregion

    //----------------------------------------------------------------------

    #region Mission Get Thank Popup (40-42)


    public static void CreateMissionGetThankPopup(int numOfThanks, int numOfPoint)
    {
        // A Dictionary<string, int>, unlike the object-valued dictionaries elsewhere; the indexer
        // replaces values rather than throwing on repeated keys.
        var dictionary = new Dictionary<string, int>();
        dictionary["ThanksNumber"] = numOfThanks;
        dictionary["FriendPoint"] = numOfPoint;
        Show<ZendeTra.ThankPopupController>(dictionary);
    }

    #endregion

    //----------------------------------------------------------------------

    #region 着せ替えスキル補填報酬ポップアップ(07-21, 07-21-1)
    /// <summary>
    /// 07-21
    /// </summary>
    /// <param name="onContinue"> 個人情報提供ページから戻った時に実行する処理 </param>
    public static void CreateSkillRecoveryFailedPopup(System.Action onContinue = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // The callback key is present only when a continuation is given.
        if (onContinue != null)
        {
            data.Add("callback", onContinue);
        }

        Show<ZendeTra.SkillRecoveryFailedPopup>(data);
    }

    /// <summary>
    /// 07-21-1
    /// </summary>
    /// <param name="a_RecoverSkill"> 特技、属性を回復するための関数 </param>
    /// <param name="onContinue"> 個人情報提供ページから戻った時に実行する処理 </param>
    public static void CreateSkillRecoveryPopup(System.Action a_RecoverSkill, System.Action onContinue = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Each key is added only when its action is non-null, so the popup may receive neither,
        // either or both.
        if (a_RecoverSkill != null)
        {
            data.Add("recoverSkill", a_RecoverSkill);
        }

        if (onContinue != null)
        {
            data.Add("callback", onContinue);
        }

        Show<ZendeTra.SkillRecoveryPopupController>(data);
    }

    #endregion

    //----------------------------------------------------------------------

    #region 03-9-2_強制アップデート画面

    /// <summary>
    /// ForceUpdate
    /// </summary>
    public static void CreateForceUpdatePopup()
    {
        // Forced with null data and ID 0, so it opens even during navigation. Like every Show
        // call, it is still refused while another popup is loading.
        Show<ZendeTra.ForceUpdatePopup>(null, 0, true);
    }


    #endregion

    //----------------------------------------------------------------------

    #region パワーアップ進化確認(41-6-2), 04-1
    /// <summary>
    /// 41-6-2, 04-1
    /// </summary>
    /// <param name="equipment"></param>
    /// <param name="coin"></param>
    /// <param name="upType"></param>
    /// <param name="callback"></param>
    /// <param name="cancel"></param>
    public static void CreatePowerUpEvolutionConfirmPopup(Solnelix.Models.Equipment equipment, string coin, ZendeTra.EvolutionConfirmPopup.UpType upType,
                                    System.Action callback, System.Action cancel)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Equipment", equipment);
        // The coin cost is passed as text, while the up type stays an enum value.
        data.Add("Coin", coin);
        data.Add("UpType", upType);
        data.Add("Callback", callback);
        data.Add("Cancel", cancel);

        Show<ZendeTra.EvolutionConfirmPopup>(data);
    }
    #endregion

    //----------------------------------------------------------------------

    #region Stamp Popups

    public static void CreateImageStampPopup()
    {
        // No data; the image and text stamp popups open with null.
        Show<ImageStampPopupController>();
    }

    public static void CreateTextStampPopup()
    {
        Show<TextStampPopupController>();
    }

    public static void CreateActionStampPopup()
    {
        // The 1 here is the data argument, not a unique ID: TextStampPopupController receives a
        // boxed int 1 through OnSet, while CreateTextStampPopup gives it null.
        Show<TextStampPopupController>(1);
    }

    #endregion

    //----------------------------------------------------------------------

    #region 共通スクロールリストポップアップ

    public static void CreatePartnerPopup(List<PartnerData> partner, Action<PartnerData> callback,
        Action<bool> finish)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "会話相手の選択");
        // CommonScrollListPopupSceneController is driven by Type: 0 partners here, 1 coupon and
        // campaign logs, 2 title menu, 3 circle news, 4 nice history, 5 gacha list. The List value
        // must hold the element type that matches.
        data.Add("Type", 0);
        data.Add("List", partner);
        data.Add("Callback", callback);
        data.Add("Finished", finish);

        Show<CommonScrollListPopupSceneController>(data);
    }

    public static void CreateCouponLogPopup(List<CouponData> coupon, Action<PartnerData> callback,
    Action<bool> onFinish = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "交換履歴");
        data.Add("Type", 1);
        data.Add("List", coupon);
        data.Add("Callback", callback);
        data.Add("Finished", onFinish);

        Show<CommonScrollListPopupSceneController>(data);
    }

    public static void CreateCampaignLogPopup(List<CampaignData> campaign, Action<PartnerData> callback,
    Action<bool> onFinish = null)
    {
        // Campaign entries are copied into CouponData so the campaign log can use the coupon log's
        // Type 1 list; the source list is left as it is. An empty campaign list gives an empty
        // coupon list.
        List<CouponData> coupon = new List<CouponData>();
        for (int i = 0; i < campaign.Count; ++i)
        {
            CouponData copy = new CouponData(campaign[i]);
            coupon.Add(copy);
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "応募履歴");
        data.Add("Type", 1);
        data.Add("List", coupon);
        data.Add("Callback", callback);
        data.Add("Finished", onFinish);

        Show<CommonScrollListPopupSceneController>(data);
    }

    public static void CreateTitleMenuPopup(List<string> menu, Action<int> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", SR.TitlePopupMenuTitle);
        data.Add("Type", 2);
        data.Add("List", menu);
        data.Add("Callback", callback);
        // Finished is explicitly null, so the title menu has no finish callback.
        data.Add("Finished", null);

        Show<CommonScrollListPopupSceneController>(data);
    }

    public static void CreateMyRoomNicePopup(List<FurnitureModel.NiceHistoryResult> menu, Action<int> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "いいね！をくれた人");
        data.Add("Type", 4);
        data.Add("List", menu);
        data.Add("Callback", callback);
        data.Add("Finished", null);

        Show<CommonScrollListPopupSceneController>(data);
    }
    public static void CreateGachaChasissListPopup(List<GachaTypeItemController> menu, Action<int> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "開催中ガチャ一覧");
        data.Add("Type", 5);
        data.Add("List", menu);
        data.Add("Callback", callback);
        data.Add("Finished", null);

        // The only scroll list call that passes force, so the gacha list opens even during
        // navigation.
        Show<CommonScrollListPopupSceneController>(data, 0, true);
    }

    #endregion

    #region 40-6-2_ゲームレベルアップ通知

    public static void CreateGameLevelPopup(ClassData classData, List<FriendData> thanksList, string rank)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("class", classData);
        data.Add("thanks", thanksList);
        data.Add("Rank", rank);
        // The rank is passed as a string next to the class data and thanks list.
        Show<GameLevelPopupController>(data);
    }

    #endregion

    #region Alert Sort Popup

    public static void CreateAlertSortPopup(Action<int> sort)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The sort callback receives the chosen value as an int.
        data.Add("SortResult", sort);
        Show<AlertSortPopupController>(data);
    }

    #endregion


    #region Policy & Request select popup

    public static void CreateCirclePolicySelectPopup(eCirclePolicyType start_select, bool UseNone, Action<eCirclePolicyType> result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Select", start_select);
        data.Add("Result", result);
        // Both circle selectors open the same controller. Mode chooses policy or request, and the
        // Result callback is typed to the matching enum.
        data.Add("Mode", CirclePolicySelectPopupController.eSelectMode.CirclePolicy);
        data.Add("UseNone", UseNone);

        Show<CirclePolicySelectPopupController>(data);
    }

    public static void CreateCircleRequestSelectPopup(eCircleRequestType start_select, bool UseNoSelect, bool UseNone, Action<eCircleRequestType> result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Select", start_select);
        data.Add("Result", result);
        data.Add("Mode", CirclePolicySelectPopupController.eSelectMode.CircleRequest);
        // Only the request variant adds UseNoSelect; the policy variant has no such key.
        data.Add("UseNoSelect", UseNoSelect);
        data.Add("UseNone", UseNone);

        Show<CirclePolicySelectPopupController>(data);
    }

    #endregion

    #region New CommonPopup

    public static void CreateNewCommonPopup(string title, string content, Action<int> onFinished = null,
        Action<int> onSelected = null, List<NewCommonPopupButton.ButtonInfo> buttons = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Settings is null, so the popup gets its text and icon only from the explicit keys.
        data.Add("Settings", null);
        data.Add("Title", title);
        data.Add("Content", content);
        // Stored as an int here, while the settings-based overloads store settings.Icon as the
        // enum value itself.
        data.Add("Type", (int)NewCommonPopupIcons.IconType.Warning);
        data.Add("List", null);

        // Callback is a two-entry list with onFinished at index 0 and onSelected at index 1;
        // either entry may be null.
        List<Action<int>> callbacks = new List<Action<int>>();
        callbacks.Add(onFinished);
        callbacks.Add(onSelected);
        data.Add("Callback", callbacks);

        data.Add("Button", buttons);

        Show<NewCommonPopupController>(data);
    }

    public static void CreateNewCommonPopup(NewCommonPopupSettings settings, object list = null,
        Action<int> onFinished = null, Action<int> onSelected = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Settings", settings);
        data.Add("Title", settings.Title);
        data.Add("Content", settings.Content);
        data.Add("Type", settings.Icon);
        data.Add("List", list);

        List<Action<int>> callbacks = new List<Action<int>>();
        callbacks.Add(onFinished);
        callbacks.Add(onSelected);
        data.Add("Callback", callbacks);

        data.Add("Button", null);

        // Unique ID and force come from the settings, so whoever builds the settings decides about
        // deduplication and navigation bypass.
        Show<NewCommonPopupController>(data, settings.UniqueID, settings.Force);
    }

    public static void CreateNewCommonPrompt(string title, string content, Action<int> onFinished = null, NewCommonPopupButton.ButtonInfo button = null, bool force = false)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Settings", null);
        data.Add("Title", title);
        data.Add("Content", content);
        data.Add("Type", (int)NewCommonPopupIcons.IconType.Warning);
        data.Add("List", null);

        // A prompt's callback list has a single entry, onFinished at index 0, with no selection
        // callback.
        List<Action<int>> callbacks = new List<Action<int>>();
        callbacks.Add(onFinished);
        data.Add("Callback", callbacks);

        // A single button is wrapped in a one-item list; with none, Button is null and the popup
        // falls back to its own buttons.
        if (button != null)
        {
            List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
            buttons.Add(button);

            data.Add("Button", buttons);
        }
        else
        {
            data.Add("Button", null);
        }

        // ID 0, so identical prompts are not deduplicated; force is the caller's choice.
        Show<NewCommonPopupController>(data, 0, force);
    }

    public static void CreateNewCommonPrompt(NewCommonPopupSettings settings, object list, Action<int> onFinished = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Settings", settings);
        data.Add("Title", settings.Title);
        data.Add("Content", settings.Content);
        data.Add("Type", settings.Icon);
        data.Add("List", list);

        List<Action<int>> callbacks = new List<Action<int>>();
        callbacks.Add(onFinished);
        data.Add("Callback", callbacks);

        data.Add("Button", null);

        // Like the settings-based popup, but with only the finish callback in the list.
        Show<NewCommonPopupController>(data, settings.UniqueID, settings.Force);
    }


    #endregion

    #region 40-10_チュートリアル

    public static void CreateTutorialPopup(object data)
    {
        // Tutorial data is passed straight through.
        Show<TutorialPopupController>(data);
    }

    #endregion

    #region Campaign Announce Popup 

    public static void CreateCampaignAnnouncePopup(
        CampaignAnnouncePopupSettings settings,
        object dic, Action<int> onFinished = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Settings", settings);
        data.Add("Dic", dic);
        // onFinished is stored directly, not wrapped in a list as the NewCommonPopup overloads do.
        data.Add("Callback", onFinished);
        Show<CampaignAnnouncePopupController>(data);
    }

    public static void CreateCampaignAlertPopup(Action<int> onFinished = null)
    {
        // Builds the same dictionary layout as CreateNewCommonPrompt with fixed text and the Cloud
        // icon, ID 0 and no force.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Settings", null);
        data.Add("Title", "未手続きのキャンペーン");
        data.Add("Content", "手続きが保留になっている\nキャンペーンがあります。\n\n抽選所の獲得商品から\nご確認ください。");
        data.Add("Type", (int)NewCommonPopupIcons.IconType.Cloud);
        data.Add("List", null);

        List<Action<int>> callbacks = new List<Action<int>>();
        callbacks.Add(onFinished);
        data.Add("Callback", callbacks);

        data.Add("Button", null);
        PopUp.Show<NewCommonPopupController>(data);
    }

    #endregion

    #region Code input

    public static void CreateCodeInputPopup(Action<string> onFinished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Callback", onFinished);
        // The callback receives the entered code as a string.
        Show<CodeInputPopupController>(data);
    }

    #endregion

    #region Catalogue QuestComplete

    public static void CreateCatalogueQuestCompletePopup(object data)
    {
        // The explicit 0 is the same as the default ID.
        PopUp.Show<CatalogQuestCompletedPopupController>(data, 0);
    }

    #endregion

    #region Tweet popup

    public static void CreateTweetPopup(string form, Action<string> onFinished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Form", form);
        data.Add("Callback", onFinished);
        // The form string and the callback are bundled together; the callback receives a string.
        PopUp.Show<TweetPopupController>(data);
    }

    #endregion

    #region Migration Popup

    public static void CreateDataMigEntryPopup(object data)
    {
        // Entry and confirm migration popups take their data unchanged.
        Show<DataMigrationEntryPopupController>(data);
    }

    public static void CreateDataMigConfirmPopup(object data)
    {
        Show<DataMigrationConfirmPopupController>(data);
    }

    #endregion

    #region Tutorial Appeal

    public static void CreateTutorialAppealPopup(UnityEngine.Texture2D tex, string msg, System.Action<int> finished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The texture, message and callback go to the appeal popup in one dictionary.
        data.Add("Texture", tex);
        data.Add("Message", msg);
        data.Add("Callback", finished);
        Show<TutorialAppealPopupController>(data);
    }

    #endregion

    #region 01-5, 01-9-2 タイトル画面引き継ぎ, サインアップ

    public static void CreateTomorrowPopup(Action callback)
    {
        string title = SR.TomorrowPopupTitle;
        string msg = SR.TomorrowPopupMsg;
        // A forced common prompt: the null button title keeps the default label, and it opens even
        // during navigation.
        CreateCommonPrompt(title, msg, callback, null, true);
    }

    #endregion

    #region Circle Policy (82)
    public static void CreateCircleNewsPopup(System.Collections.Generic.List<Solnelix.Models.CircleModel.CircleNewsContentData> newsList, Action<bool> finish = null)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Title", "ニュース");
        // Type 3 news list with no per-item callback, only an optional finish callback.
        data.Add("Type", 3);
        data.Add("List", newsList);
        data.Add("Callback", null);
        data.Add("Finished", finish);

        Show<CommonScrollListPopupSceneController>(data);
    }
    #endregion

    #region バナー類

    public static void CreateBannerPopup(string title, string content, UnityEngine.Texture banner, Action<int> onFinished = null)
    {
        // The banner is a one-texture list passed as the popup's List, with a single OK button of
        // Decide background, Count 1 and Cost 0. UniqueID and Force are left at what the
        // NewCommonPopupSettings constructor gives them.
        List<UnityEngine.Texture> textures = new List<UnityEngine.Texture>();
        textures.Add(banner);
        NewCommonPopupButton.ButtonInfo ok = new NewCommonPopupButton.ButtonInfo("OK", NewCommonPopupButton.BGType.Decide);
        List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>() { ok };
        NewCommonPopupSettings settings = new NewCommonPopupSettings();
        settings.Icon = NewCommonPopupIcons.IconType.ReviewBanner;
        settings.Count = 1;
        settings.Cost = 0;
        settings.Title = title;
        settings.Content = content;
        settings.Buttons = buttons;
        PopUp.CreateNewCommonPopup(settings, textures, onFinished, null);
    }

    #endregion

    #region equipment Capacity

    public static void CreateEquipmentCapacityOverPopup(System.Action<ShopItemMaxPopupController.MaxPopupCloseType> onClose = null)
    {
        // Avatar overflow: the close callback is used and OnCloseSendItem is null.
        var dic = new System.Collections.Generic.Dictionary<string, object>
        {
            { "OverItemType", ShopItemMaxPopupController.OverItemType.Avater },
            { "OnCloseSendItem", null },
            { "OnClose", onClose }
        };
        PopUp.Show<ShopItemMaxPopupController>(dic);
    }

    public static void CreateFurnitureCapacityOverPopup(object sendObject = null)
    {
        // Room-item overflow with an object to send on close and no callback. A bare null argument
        // binds to the Action overload instead, since Action converts to object.
        var dic = new System.Collections.Generic.Dictionary<string, object>
        {
            { "OverItemType", ShopItemMaxPopupController.OverItemType.RoomItem },
            { "OnCloseSendItem", sendObject },
            { "OnClose", null }
        };
        PopUp.Show<ShopItemMaxPopupController>(dic);
    }

    public static void CreateFurnitureCapacityOverPopup(System.Action<ShopItemMaxPopupController.MaxPopupCloseType> onClose = null)
    {
        // Room-item overflow with a close callback and nothing to send.
        var dic = new System.Collections.Generic.Dictionary<string, object>
        {
            { "OverItemType", ShopItemMaxPopupController.OverItemType.RoomItem },
            { "OnCloseSendItem", null },
            { "OnClose", onClose }
        };
        PopUp.Show<ShopItemMaxPopupController>(dic);
    }

    #endregion

    #region プレミアム特典ポップアップ
    public static void CreatePremiumPrivilegePopup(object obj, Action<int> finished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The data object and callback travel together under Data and Callback.
        data.Add("Data", obj);
        data.Add("Callback", finished);
        PopUp.Show<PremiumPrivilegePopupController>(data);
    }

    #endregion
    #region プレミアムログインポップアップ
    public static void CreatePremiumLoginPopup( Action<int> finished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
       
        // Only the callback is passed; the popup gets no other data.
        data.Add("Callback", finished);
        PopUp.Show<PremiumLoginPopupController>(data);
    }


    #endregion

    //----------------------------------------------------------------------

    public static bool IsAnyPopup()
    {
        // Counts a popup that is still loading as open, so callers see true from the moment Show
        // commits until the last popup closes.
        if (m_Opening)
        {
            return true;
        }
        if (m_Popups.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定ポップアップを閉じる
    /// </summary>
    /// <param name="popup">閉じるポップアップ</param>
    public static void Close(PopupBase popup)
    {
        // popup must be non-null, since its type is read for the log.
        Debug.Log("Popup.Close(" + popup.GetType().ToString() + ")");
        // Removing a popup that is not in the list does nothing. The footer comes back only when
        // the last listed popup closes; with two open, closing one keeps it disabled.
        m_Popups.Remove(popup);

        if (m_Popups.Count < 1 && GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.SetFooterEnable(true);
        }
    }

    /// <summary>
    /// Backキー用
    /// </summary>
    public static void CloseTop()
    {
        if (m_Popups.Count > 0)
        {
            // Closes only the topmost popup with CloseType.Cancel, as a cancel on it would; with
            // none open it does nothing.
            m_Popups[m_Popups.Count - 1].Close(Beltelio.UI.CloseType.Cancel);
        }
    }

    /// <summary>
    /// HTTPエラー時などＰｏｐｕｐ全消し用
    /// </summary>
    public static void CloseAll()
    {
        while (m_Popups.Count > 0)
        {
            // The loop ends only because each popup's Close removes it from m_Popups through
            // PopUp.Close. Popups go top first, each as a cancel.
            m_Popups[m_Popups.Count - 1].Close(Beltelio.UI.CloseType.Cancel);
        }
    }

    //----------------------------------------------------------------------

    /// <summary>
    /// Popupを表示
    /// </summary>
    private static void Show<T>(object data = null, int uniqueID = 0, bool force = false) where T : Beltelio.UI.Page
    {
        // シーン変更時はPopup抑制
        if (NavigationHelper.Instance == null)
            return;
        // During navigation only forced popups go on, with a warning; others are dropped, not
        // queued.
        if (NavigationHelper.Instance.IsNavigating)
        {
            if (force)
            {   // 強制表示時は許可
                Debug.LogWarning("Popup but Navigating... [" + typeof(T) + "]");
            }
            else
            {
                Debug.LogWarning("Can't Popup Navigating... [" + typeof(T) + "]");
                return;
            }
        }

        // シングル実行チェック
        if (uniqueID != 0 && m_Popups.Any(p => p.UniqueID == uniqueID))
        {
            // Only popups already in m_Popups are compared. A popup still loading is not listed
            // yet, but the loading check below refuses any second Show meanwhile.
            Debug.LogWarning("Same Popup alive. [" + typeof(T) + ":" + uniqueID + "]");
            return;
        }

        // 生成中チェック
        if (m_Opening)
        {
            // A popup requested while another is loading is dropped, not queued, so callers must
            // ask again later.
            Debug.LogWarning("Popup Opening...");
            return;
        }

        Debug.Log("PopUp.Show(" + typeof(T) + ") uniqueID = " + uniqueID);

        // ページ遷移できないように。
        if (GlobalUIController.Instance != null)
        {
            // The footer is disabled before the window is created, so no page change can start
            // while the popup opens.
            GlobalUIController.Instance.SetFooterEnable(false);
        }

        // Set before the window is requested and cleared only in the Loaded handler, so exactly
        // one popup can be loading at a time.
        m_Opening = true;

        // ポップアップ表示
        var win = Beltelio.UI.Navigation.GetSinglePageWindow(typeof(T));
        // The handler runs once the window has loaded; data, uniqueID and win are captured from
        // this call.
        win.Loaded += (s, ea) =>
        {
            // 設置と同時に表示開始
            var p = win.Content as PopupBase;
            // The ID is stored on the popup so later duplicate checks can compare against it.
            p.UniqueID = uniqueID;

            // Depth comes from how many popups are already open: with two listed, the new one gets
            // dept 3, Config(300, (0, 3000, 0)) and a touch-effect depth of 300.
            int dept = m_Popups.Count + 1;
            p.Config(dept * 100, new Vector3(0, dept * 1000, 0));
            // OnSet gets the caller's data after Config and before the popup joins the list, so
            // while it runs the popup does not yet count in m_Popups.
            p.OnSet(data);
            m_Popups.Add(p);

            // TouchEffectの深度設定。
            if (TouchEffect.Instance != null)
            {
                // Keeps touch effects above the newest popup by matching its depth.
                TouchEffect.Instance.AddDepth = dept * 100;
            }

            // 生成完了
            m_Opening = false;
        };
        // Shown after the Loaded handler is attached, so the handler is in place before loading
        // finishes.
        win.ShowPopup();
    }

    public static List<PopupBase> GetPopupList()
    {
        // Returns the live list rather than a copy, so callers who change it change the popup
        // stack itself.
        return m_Popups;
    }
}
