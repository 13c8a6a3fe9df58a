/*
 * Hosts the circle scene. It picks a root page from two things: whether the current player already
 * belongs to a circle, and the mode passed in on navigation. It then pushes and pops sub-pages on
 * one UINavigation stack. OnNavigatedTo stores the mode and search code, and Start waits for scene
 * navigation to end and for the tutorial popup's callback before Init builds the root. Other pages
 * reach the scene through the static Instance for CircleData, MyCircleId, the back-button lock and
 * title changes. CreateErrorCodePopup maps server status codes to prompts and may refresh the
 * player profile before running a close callback.
 */
using Beltelio;
using Beltelio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendeTra;
using Solnelix;
using Solnelix.Models;


public class CircleSceneController : TorlaNorPage
{
    /// <summary>
    /// Holds the GameObject that NavigatePage pushes for each eNavItem value; Init also
    /// instantiates CircleMemberNavItem as the root of the request list.
    /// </summary>
    [Serializable]
    private class NavItemClass
    {
        public GameObject CircleInputNavItem;
        public GameObject CircleRecommendNavItem;
        public GameObject CircleSearchNavItem;
        public GameObject CircleMemberNavItem;
        public GameObject CircleSettingNavItem;
        public GameObject CircleInviteNavItem;
        public GameObject CircleMenuNavItem;
    }

    [SerializeField]
    private NavItemClass m_NavItems;

    [SerializeField]
    private UINavigation m_NavgationMain;
    
    /// <summary>
    /// Root pages placed in the scene; Init and ReloadNavgation activate one of them and set it as
    /// the navigation root.
    /// </summary>
    [SerializeField]
    private UINavigationItem CircleMenuNavItem;
    [SerializeField]
    private UINavigationItem CircleInfoNavItem;
    [SerializeField]
    private UINavigationItem CircleInvitationNavItem;

    [SerializeField]
    private GameObject m_NavigateBackButton;

    /// <summary>
    /// Circle details that Init fetches in request-list mode; other pages read them, for example
    /// CircleSettingController compares the host id with the current player.
    /// </summary>
    public CircleModel.CircleCellInfoData CircleData;

    /// <summary>
    /// Casts the base page's Instance to this type; the explicit cast throws if a page of another
    /// type is current.
    /// </summary>
    public static CircleSceneController Instance
    {
        get { return (CircleSceneController)TorlaNorPage.Instance; }
    }

    /// <summary>
    /// -1 means no circle; Init and ReloadNavgation set it from the player's CircleId, and any
    /// CircleId of 0 or below also becomes -1.
    /// </summary>
    public int MyCircleId { get; private set; }

    public eCircleSceneMode m_SceneMode = eCircleSceneMode.Normal;

    /// <summary>
    /// True while ChangeTitle's 0.3-second window is open; TitleChangeDelay clears it.
    /// </summary>
    private bool m_TitleChangeFlag = false;

    public bool IsJoinCircle
    {
        get
        {
            return (MyCircleId != -1);
        }
    }



    /// <summary>
    /// Circle code taken from the navigation parameter; the automatic search started in
    /// SerchCodeCircle mode turns it into text.
    /// </summary>
    private int autoSerchCirlceCode = 0;

    public struct CircleCreateData
    {
        public string name;
        public string comment;
        public eCirclePolicyType Policy;
        public eCircleRequestType Request;
    }

    public struct CircleSearchData
    {
        public string keyword;
        public string id;
        public eCirclePolicyType Policy;
        public eCircleRequestType Request;
    }

    private UIButton _NavigateBackButton;
    /// <summary>
    /// Fetches the UIButton from m_NavigateBackButton on first use and caches it; Unity's bool
    /// check on the cached component also fetches again if that component was destroyed.
    /// </summary>
    private UIButton NavigateBackButton
    {
        get
        {
            if (_NavigateBackButton)
            {
                return _NavigateBackButton;
            }
            else
            {
                return _NavigateBackButton = m_NavigateBackButton.GetComponent<UIButton>();
            }
        }
    }

    private bool _usePageBackButton = true;
    /// <summary>
    /// False blocks NavigatePageBack and disables the back button; pages set it to false while a
    /// request runs and back to true when it ends or fails, and any path that skips the reset
    /// leaves back navigation locked.
    /// </summary>
    public bool UsePageBackButton
    {
        get { return _usePageBackButton; }
        set { _usePageBackButton = value; NavigateBackButton.isEnabled = value; }
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Reads the parameter only when one is given; it must be a CircleSceneParam or the cast
    /// throws, and with null the defaults (Normal mode, code 0) stay.
    /// </summary>
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        if (e.Parameter != null)
        {
            var data = (CircleSceneParam)e.Parameter;
            m_SceneMode = data.CirlceMode;
            autoSerchCirlceCode = data.SearchCircleCode;


        }
    }

    /// <summary>
    /// Hides the global UI and waits one frame at a time until scene navigation ends. The page is
    /// built only in the tutorial popup's callback, which brings the global UI back with the top
    /// group hidden and the back key off.
    /// </summary>
    IEnumerator Start()
    {
        GlobalUIController.Instance.Show(false);

        while (NavigationHelper.Instance.IsNavigating)
        {
            yield return 0;
        }
        CatalogueComp.CreateTutorialPopup(this,() => {
            if (GlobalUIController.Instance != null)
            {
                ChatController.Instance.Show(false);
                GlobalUIController.Instance.SetTopSceneMode(false);
                GlobalUIController.Instance.HideTopGroup(true);

                GlobalUIController.Instance.HideMarquee();
                GlobalUIController.Instance.Show(true);
                GlobalUIController.Instance.EnableBackKey = false;
            }
                
            Init();
        });
    }

    public enum eNavItem
    {
        Input = 0,
        Recommend,
        Search,
        Member,
        Setting,
        Invite,
        Menu,
    }

    public class CircleSceneParam
    {
        public eCircleSceneMode CirlceMode = eCircleSceneMode.Normal;
        public int SearchCircleCode = 0;
    }
    

    /// <summary>
    /// Pushes the page for item onto the navigation stack; only Input, Search and Member hand data
    /// to the typed push, so data passed with any other item is dropped.
    /// </summary>
    public void NavigatePage(eNavItem item, object data = null)
    {
        switch (item)
        {
            case eNavItem.Input:
                m_NavgationMain.PushNavigationItem<CircleInputController>(m_NavItems.CircleInputNavItem, data);
                break;
            case eNavItem.Recommend:
                m_NavgationMain.PushNavigationItem(m_NavItems.CircleRecommendNavItem);
                break;
            case eNavItem.Search:
                m_NavgationMain.PushNavigationItem<CircleSearchController>(m_NavItems.CircleSearchNavItem, data);
                break;
            case eNavItem.Member:
                m_NavgationMain.PushNavigationItem<CircleMemberController>(m_NavItems.CircleMemberNavItem, data);
                break;
            case eNavItem.Setting:
                m_NavgationMain.PushNavigationItem(m_NavItems.CircleSettingNavItem);
                break;
            case eNavItem.Invite:
                m_NavgationMain.PushNavigationItem(m_NavItems.CircleInviteNavItem);
                break;
            case eNavItem.Menu:
                m_NavgationMain.PushNavigationItem(m_NavItems.CircleMenuNavItem);
                break;

        }
    }
    
    /// <summary>
    /// Does nothing while UsePageBackButton is false, so a back request made during a locked
    /// operation is dropped, not queued.
    /// </summary>
    public void NavigatePageBack()
    {
        if (!UsePageBackButton)
        {
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        // モードによって戻り方が違う
        if (m_SceneMode == eCircleSceneMode.Normal)
        {// さーくる一覧からの場合、内部で戻す
            m_NavgationMain.PopNavigationItem();
        }
        else
        {// 申請と招待のリストだった場合はシーンを戻る
            NavigationHelper.Instance.GoBack();
        }
    }




    /// <summary>
    /// Chooses the root page. Without a circle, InviteList mode roots at the invitation page with
    /// the back button and back key on. Every other mode without a circle uses the menu page, and
    /// in SerchCodeCircle mode it also starts the automatic code search. With a circle, RequestList
    /// mode fetches the circle first; other modes root at the info page.
    /// </summary>
    void Init()
    {
        // 自分のサークルIDを確認する
        MyCircleId = -1;
        if (ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId > 0)
        {
            MyCircleId = ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId;
        }


        // 現在の所属サークルの状態で、表示を変える
        if (!IsJoinCircle)
        {
            if (m_SceneMode == eCircleSceneMode.InviteList)
            {
                CircleInvitationNavItem.gameObject.SetActive(true);
                m_NavgationMain.RootNavigationItem = CircleInvitationNavItem;
                m_NavigateBackButton.SetActive(true);
                GlobalUIController.Instance.EnableBackKey = true;
            }
            else
            {
                CircleMenuNavItem.gameObject.SetActive(true);
                m_NavgationMain.RootNavigationItem = CircleMenuNavItem;
                CircleMenuNavItem.GetComponent<CircleMenuController>().Init();
                if (m_SceneMode == eCircleSceneMode.SerchCodeCircle)
                {
                    // Switched to Normal before the search starts, so that backing out of the
                    // search pops inside the scene instead of leaving it.
                    m_SceneMode = eCircleSceneMode.Normal;
                    StartCoroutine(SerchCodeCircleAsCoroutine());
                }
            }
        }
        else
        {
            if (m_SceneMode == eCircleSceneMode.RequestList)
            {// 申請リストを見ます
                // The member page is built only after CircleData is stored. A non-success status
                // shows the error popup and leaves the scene when the popup closes, because the
                // mode is still RequestList; a failed request leaves at once.
                CircleModel.Instance.FindCircleById(Instance.MyCircleId).ContinueWith((op) =>
                {
                    if (op.Success)
                    {
                        if (op.Result.Status != CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
                        {
                            CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, ()=>
                            {
                                NavigatePageBack();
                            });
                            return;
                        }
                        CircleData = op.Result;

                        // Instantiates the member prefab under the invitation item's parent and
                        // adds a UINavigationItem so it can act as the root, then puts it into
                        // request mode.
                        GameObject navgationItem = NGUITools.AddChild(CircleInvitationNavItem.parent.gameObject, m_NavItems.CircleMemberNavItem);
                        m_NavgationMain.RootNavigationItem = navgationItem.AddComponent<UINavigationItem>();
                        m_NavigateBackButton.SetActive(true);
                        GlobalUIController.Instance.EnableBackKey = true;
                        // 初期化
                        navgationItem.GetComponent<CircleMemberController>().SetData(CircleMemberController.eMemberMode.Request);
                    }
                    else
                    {
                        NavigatePageBack();
                    }
                });

                
            }
            else
            {

                CircleInfoNavItem.gameObject.SetActive(true);
                m_NavgationMain.RootNavigationItem = CircleInfoNavItem;
                CircleInfoNavItem.GetComponent<CircleInfoController>().Init();
            }
        }
    }


    /// <summary>
    /// Rebuilds the root after the player's circle changes, for example after leaving one. It
    /// rereads MyCircleId, unlocks the back button and clears the navigation down to the menu or
    /// info page. That page's IsInit flag is cleared before its Init is called again.
    /// </summary>
    public void ReloadNavgation()
    {
        // 自分のサークルIDを確認する
        MyCircleId = -1;
        if (ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId > 0)
        {
            MyCircleId = ProfileModel.Instance.CurrentPlayer.BasicInfo.CircleId;
        }
        Instance.UsePageBackButton = true;
        // 現在の所属サークルの状態で、表示を変える
        if (!IsJoinCircle)
        {
            CircleMenuController menu = CircleMenuNavItem.GetComponent<CircleMenuController>();
            menu.IsInit = false;
            CircleMenuNavItem.gameObject.SetActive(true);
            m_NavgationMain.ClearNavigation(CircleMenuNavItem);
            menu.Init();
        }
        else
        {
            CircleInfoController circle = CircleInfoNavItem.GetComponent<CircleInfoController>();
            circle.IsInit = false;
            CircleInfoNavItem.gameObject.SetActive(true);
            m_NavgationMain.ClearNavigation(CircleInfoNavItem);
            circle.Init();
        }
    }

    /// <summary>
    /// Carries the caller's close callback and whether the player profile must be refreshed before
    /// that callback runs.
    /// </summary>
    private class CircleErrorCloseAction
    {
        public Action EndAction = null;
        public bool IsPlayerRefresh = false;

        public CircleErrorCloseAction(Action action, bool PlayerRefresh)
        {
            EndAction = action;
            IsPlayerRefresh = PlayerRefresh;
        }
    }


    /// <summary>
    /// Static, so other pages call it directly. Codes that leave the title or text empty show
    /// nothing and run CloseAction at once: NOT_FOUND, INVITATION NOT_FOUND and any code not
    /// listed. All other codes show a prompt, and closing it runs ErrorPopupCloseAction.
    /// </summary>
    public static void CreateErrorCodePopup(CircleModel.eCircleStatusCode errorCode, long LimitDate, Action CloseAction = null)
    {
        // 正常の場合はなにもせずに戻す
        if (errorCode == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
        {
            return;
        }

        Debug.LogWarning("CircleError:" + errorCode);
        string title = string.Empty;
        string content = string.Empty;
        bool PlayerRefresh = false;
        switch (errorCode)
        {
            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_NOT_FOUND:
            default:
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_DISSOLUTION:// 解散
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorRequestBreakup;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_JOIN_TYPE_MISMATCH:// 入会条件が変わっていたため、リストを再表示してください。
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorRequestProhibition;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_JOIN_ALREADY:// 既に所属している
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorRequestJoined;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_MAX_MEMBER:// 満員
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorRequestMemberFull;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_LEFT_ALREADY:
            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_CHAT_NG_STATUS_LEFT_ALREADY:// 既に脱退している
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorPersuadeLeft;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_GRADE_DENIED:
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorOptionChangeNotPower;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_REQUEST_NG_STATUS_NOT_WAITING:// 保留状態ではないため、処理できません。
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorOptionChangeNotPower;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_REQUEST_NG_STATUS_SEND_ALREADY:// もう申請してるよ！
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorRequestSent;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_INVITATION_NG_STATUS_SEND_ALREADY:// 既に勧誘済です
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorPersuaded;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_WAITING:
                title = Solnelix.SR.CircleErrorTitle;
                content = Solnelix.SR.CircleErrorApplicantJoined;
                PlayerRefresh = true;
                break;

            case CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_FOUND:// 申請がだされていない
                break;
        }

        // The two cooldown codes are handled after the switch. The time left is LimitDate, read as
        // Unix time, minus the current server time, shown as hours and minutes; for example, 1 h
        // 45 min left gives the arguments 1 and 45.
        if (errorCode == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_JOIN_NOT_YET ||
            errorCode == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_ACCEPT_NOT_YET)
        {
            DateTime now = ServerTime.FromUnixTime(Convert.ToInt64(LimitDate));
            DateTime limit = SessionContext.Current.ServerTime.Now;
            TimeSpan t = now - limit;

            title = Solnelix.SR.CircleErrorTitle;
            if (errorCode == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_JOIN_NOT_YET)
            {
                content = Solnelix.SR.CircleErrorRequestCooltime(t.Hours, t.Minutes);
            }
            else if (errorCode == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_NG_STATUS_ACCEPT_NOT_YET)
            {
                content = Solnelix.SR.CircleErrorApplicantCooltime(t.Hours, t.Minutes);
            }
        }

       

        // No popup without both texts, but the caller's close action still runs so that a flow
        // waiting on it goes on.
        if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content))
        {
            if(CloseAction != null)
            {
                CloseAction.Invoke();
            }
            return;
        }
        CircleErrorCloseAction action = new CircleErrorCloseAction(CloseAction, PlayerRefresh);

        PopUp.CreateCommonPrompt(title, content, () =>
        {
            ErrorPopupCloseAction(action);
        });
    }

    /// <summary>
    /// When a refresh is requested, the close callback waits until the profile refresh completes,
    /// so it runs against the refreshed player data; otherwise it runs at once.
    /// </summary>
    private static void ErrorPopupCloseAction(CircleErrorCloseAction actionData)
    {
        if (actionData.IsPlayerRefresh)
        {
            ProfileModel.Instance.RefreshAsync().OnCompleted(_ =>
            {
                if (actionData.EndAction != null)
                {
                    actionData.EndAction();
                }
            });
        }
        else
        {
            if (actionData.EndAction != null)
            {
                actionData.EndAction.Invoke();
            }
        }
    }

    /// <summary>
    /// Within 0.3 seconds of the previous change, only the label text is replaced. Outside that
    /// window it also hides and shows the top group around the label change and hides the left
    /// group, then starts the 0.3-second timer.
    /// </summary>
    public void ChangeTitle(string label)
    {
        if(m_TitleChangeFlag)
        {
            GlobalUIController.Instance.SetMenuTitleLabel(label);
            return;
        }

        m_TitleChangeFlag = true;
        GlobalUIController.Instance.HideTopGroup(true);
        GlobalUIController.Instance.SetMenuTitleLabel(label);
        GlobalUIController.Instance.ShowTopGroup(false);
        GlobalUIController.Instance.HideLeftGroup(true);

        StartCoroutine(TitleChangeDelay());
    }

    IEnumerator TitleChangeDelay()
    {
        yield return new WaitForSeconds(0.3f);
        m_TitleChangeFlag = false;
    }

    /// <summary>
    /// Forwards the navigation's IsAnimating flag; NavigateWait polls it each frame.
    /// </summary>
    public bool IsNativeAnimation
    {
        get
        {
            return m_NavgationMain.IsAnimating;
        }
    }

    private IEnumerator NavigateWait()
    {
        while(IsNativeAnimation)
        {
            yield return 0;
        }
        yield break;
    }

    /// <summary>
    /// Waits until no navigation animation is running, then pushes the input page in search mode
    /// with AutoSearch on and the stored code as text, so code 1234 becomes "1234".
    /// </summary>
    private IEnumerator SerchCodeCircleAsCoroutine()
    {
        yield return StartCoroutine(NavigateWait());

        int controller = (int)eNavItem.Input;
        CircleInputController.InputParam data = new CircleInputController.InputParam();
        data.InputMode = CircleInputController.eInputMode.Search;
        data.AutoSearch = true;
        data.InputCircleCode = autoSerchCirlceCode.ToString();

        NavigatePage((eNavItem)controller, data);
        yield return 0;
    }
}
