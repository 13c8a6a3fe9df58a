/*
 * Runs the campaign coupon page: it fetches the campaign lineup, the player's won results and the
 * campaign history side by side, then builds the event list and the player's own list once all
 * three replies and the icon atlas loads are in. OnNavigatedTo starts the three fetches and the
 * atlas load, and Start then polls the m_IsReady flags. Each flag goes true twice: first when a
 * fetch's completion callback fires, then, after Start resets it, when the matching Create
 * coroutine finishes. Selecting the player's list refetches results and rebuilds it, and popups
 * are guarded per active list through IsPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendeTra;
using Beltelio.UI;
using LitJson;
using Solnelix.Models;
using YJRestrictionLib;

public class CampaignSceneController : TorlaNorPage
{
    [SerializeField]
    UILabel m_PointLabel;
    [SerializeField]
    CampaignDisplayList m_EventList;
    /// <summary>
    /// Event-side display rows, one per lineup entry, rebuilt by InitEvent and handed to
    /// m_EventList in Start.
    /// </summary>
    List<CampaignData> m_EventCoupon;
    /// <summary>
    /// Banner bundle loads, kept index-aligned with m_EventBanner so that loader i belongs to
    /// banner i.
    /// </summary>
    protected List<SLoadObj> m_EventLoader;
    /// <summary>
    /// Picture loads keyed by picture name; an entry may share the banner's own loader when the
    /// names match.
    /// </summary>
    Dictionary<string, SLoadObj> m_EventPictures;
    List<BannerCoupon> m_EventBanner;
    CampaignLineupContentList m_DisplayList;
    [SerializeField]
    CampaignList m_MyList;
    List<CampaignData> m_MyCoupon;
    List<CamaignResultContents> m_OwnList;
    List<CampaignData> m_MyHistory;
    List<CampaignHistory> m_HistoryList;
    CampaignList m_List;

    /// <summary>
    /// One-shot hook run at the end of CreateMine; UpdateMyList sets it and AfterUpdate clears it.
    /// </summary>
    System.Action m_Updated;
    [SerializeField]
    UIToggle m_searchButton;
    CampaignList m_SearchList;
    [SerializeField]
    GameObject m_searchBarGameObject;
    [SerializeField]
    UIInput m_searchInput;
    [SerializeField]
    UILabel m_searchInputLabel;

    public int MyPoint = 0;

    /// <summary>
    /// Handshake flags polled by Start; the Update methods set them on fetch completion and the
    /// Create coroutines set them again when building ends.
    /// </summary>
    bool m_IsReadyDisplay;
    bool m_IsReadyMine;
    bool m_IsReadyHistory;
    /// <summary>
    /// Set when any lineup entry or won result has a campaign_id longer than two characters; Start
    /// then queues a second atlas load under the key "Coupon".
    /// </summary>
    bool m_HasCoupon = false;

    /// <summary>
    /// Atlas loads keyed by name; Start waits for every entry and OnDestroy releases each one's
    /// resourceId.
    /// </summary>
    protected Dictionary<string, SLoadObj> m_Loader;
    protected Dictionary<string, UIAtlas> m_CouponAtlas;

    public static CampaignSceneController Instance
    {
        get
        {
            return (CampaignSceneController)TorlaNorPage.Instance;
        }
    }

    protected override void Initialize()
    {
        // Seed MyPoint from the profile before the base page initialization runs.
        MyPoint = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint;
        base.Initialize();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        // The three fetches run concurrently; Start waits for all of them.
        UpdateDisplay();
        UpdateMine(0, null);
        UpdateHistory();

        string path = "Coupon/CouponIconAtlas";
        string name = Utilities.GetAtlasName(path);
        m_Loader = new Dictionary<string, SLoadObj>();
        // Registered under "Campaign"; Start waits on this and on any "Coupon" entry before
        // building the lists.
        SLoadObj load = ResourceManager.Instance.LoadRequestStr(path, name, EResDataType.UIATLAS, false);
        m_Loader.Add("Campaign", load);
    }

    void OnDestroy()
    {
        // Release the list atlases and every resource loaded through m_Loader before the page's
        // own teardown.
        m_EventList.ReleaseAtlas();
        m_MyList.ReleaseAtlas();
        m_CouponAtlas.Clear();
        m_CouponAtlas = null;

        foreach (string key in m_Loader.Keys)
        {
            ResourceManager.Instance.Release(m_Loader[key].resourceId);
        }
        OnDestroyImple();
    }

    /// <summary>
    /// Coordinates page setup as a chain of polling loops, one yield per frame, under the big
    /// loading indicator. It depends on OnNavigatedTo having created m_Loader and started the
    /// fetches; each ready flag is reset after the fetch phase so the later Create coroutine can
    /// signal completion through the same flag.
    /// </summary>
    IEnumerator Start()
    {
        LoadingController.Instance.ShowBigLoading();
        while (m_IsReadyDisplay == false)
        {
            yield return null;
        }
        m_IsReadyDisplay = false;

        while (m_IsReadyMine == false)
        {
            yield return null;
        }
        m_IsReadyMine = false;

        while (m_IsReadyHistory == false)
        {
            yield return null;
        }
        m_IsReadyHistory = false;

        // The coupon atlas is added only when a fetched entry carried a campaign_id; otherwise
        // only the "Campaign" atlas is waited for.
        if (m_HasCoupon)
        {
            string path = "Coupon/CouponIconAtlas";
            string name = Utilities.GetAtlasName(path);
            SLoadObj load = ResourceManager.Instance.LoadRequestStr(path, name, EResDataType.UIATLAS, false);
            m_Loader.Add("Coupon", load);
        }

        // Block until every queued atlas reports loaded; a load that never completes keeps the
        // page on the loading screen.
        foreach (string key in m_Loader.Keys)
        {
            while (m_Loader[key].isLoaded == false)
            {
                yield return null;
            }
        }

        // The Create steps run one after another, each waited on before the next one starts.
        StartCoroutine("CreateDisplay");
        while (m_IsReadyDisplay == false)
        {
            yield return null;
        }

        StartCoroutine("CreateMine");
        while (m_IsReadyMine == false)
        {
            yield return null;
        }

        StartCoroutine("CreateHistory");
        while (m_IsReadyHistory == false)
        {
            yield return null;
        }

        // Keys match m_Loader, so the lists look up atlases by "Campaign" or "Coupon".
        m_CouponAtlas = new Dictionary<string, UIAtlas>();
        foreach (string key in m_Loader.Keys)
        {
            m_CouponAtlas.Add(key, m_Loader[key].getUIAtlas());
        }

        // The tweet flag is on only when a lineup was received and its twitterFlg equals 1; both
        // lists get the same value.
        bool tweet = false;
        if (null != m_DisplayList)
        {
            if (1 == m_DisplayList.twitterFlg)
            {
                tweet = true;
            }
        }
        m_MyList.InitList(m_MyCoupon, m_CouponAtlas, false, tweet);
        m_MyList.onEnable = OnSelected;
        m_EventList.InitList(m_EventCoupon, m_CouponAtlas, true, tweet);
        m_EventList.onEnable = OnSelected;

        // Open on the event list's first page; Selected does not refetch here because m_EventList
        // is not m_MyList.
        m_EventList.SetPage(0);
        Selected(m_EventList);

        // Global UI setup and the point label refresh are skipped when no ChatController instance
        // exists.
        if (ChatController.Instance != null)
        {
            ChatController.Instance.Show(false);
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.HideLeftGroup(true);
            GlobalUIController.Instance.Show(true);

            int point = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint;
            UpdatePoint(point);
        }
        LoadingController.Instance.HideBigLoading();
    }

    /// <summary>
    /// Builds the event side: turns the lineup into display rows, fetches banner coupons, loads
    /// their bundles and pictures, then hands them to m_EventList. With no lineup it only signals
    /// ready.
    /// </summary>
    IEnumerator CreateDisplay()
    {
        if (m_DisplayList == null)
        {
            m_IsReadyDisplay = true;
            yield break;
        }

        InitEvent(m_DisplayList.lineup);

        bool done = false;
        // The continuation rebuilds the three banner collections from scratch, reusing the
        // instances when they already exist.
        CouponModel.Instance.GetBannerCouponList().ContinueWith(result =>
            {
                BannerCouponList a = result.Result;

                if (m_EventLoader == null)
                {
                    m_EventLoader = new List<SLoadObj>();
                }
                else
                {
                    m_EventLoader.Clear();
                }

                if (m_EventBanner == null)
                {
                    m_EventBanner = new List<BannerCoupon>();
                }
                else
                {
                    m_EventBanner.Clear();
                }

                if (m_EventPictures == null)
                {
                    m_EventPictures = new Dictionary<string, SLoadObj>();
                }
                else
                {
                    m_EventPictures.Clear();
                }

                for (int i = 0; i < a.banners.Count; i++)
                {
                    // During the tutorial only the banner with id 1 is kept; e.g. banners with ids
                    // 1, 2 and 3 yield one loader and one banner entry.
                    if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING &&
                        a.banners[i].id != 1)
                    {
                        continue;
                    }

                    string path = "Textures/BannerCoupon/" + a.banners[i].assetbundle_name;
                    SLoadObj load = new SLoadObj();
                    load = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);
                    m_EventLoader.Add(load);
                    m_EventBanner.Add(a.banners[i]);

                    string picture = a.banners[i].picture;
                    // Pictures that are null, at most two characters long or already keyed are
                    // skipped; a picture named like the banner's bundle reuses that bundle's
                    // loader instead of loading it twice.
                    if (picture != null && picture.Length > 2 && !m_EventPictures.ContainsKey(picture))
                    {
                        if (picture.Equals(a.banners[i].assetbundle_name))
                        {
                            m_EventPictures.Add(picture, load);
                        }
                        else
                        {
                            path = "Textures/BannerCoupon/" + picture;
                            SLoadObj load2 = new SLoadObj();
                            load2 = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);
                            m_EventPictures.Add(picture, load2);
                        }
                    }
                }
            }).OnCompleted(result =>
                {
                    // Completion sets done whether or not the request succeeded, so the coroutine
                    // carries on with whatever the continuation filled in.
                    if (!result.Success)
                    {
                    }
                    Debug.Log("GetBannerCouponList done.");
                    done = true;
                });

        // リソースでロック
        while (!done)
        {
            yield return null;
        }

        // Wait for each banner bundle in order; the loads run in parallel, so this ends only when
        // all of them are loaded.
        int cnt = 0;
        while (m_EventLoader != null && cnt < m_EventLoader.Count)
        {
            while (m_EventLoader[cnt].isLoaded == false)
            {
                yield return null;
            }
            cnt++;
        }

        cnt = 0;
        // One pass of the foreach waits on every picture and adds one per key, so afterwards cnt
        // equals the count and the outer loop ends.
        while (m_EventPictures != null && cnt < m_EventPictures.Count)
        {
            foreach (string key in m_EventPictures.Keys)
            {
                while (m_EventPictures[key].isLoaded == false)
                {
                    yield return null;
                }
                cnt++;
            }
        }

        m_EventList.SetBanner(m_EventLoader, m_EventBanner, m_EventPictures);
        // Ready is signaled only after the end of the frame in which SetBanner ran.
        yield return new WaitForEndOfFrame();

        m_IsReadyDisplay = true;
        Debug.Log("CreateDisplay done.");
    }

    /// <summary>
    /// Fetches the campaign lineup into m_DisplayList; the completion callback sets
    /// m_IsReadyDisplay, which Start waits on before running CreateDisplay.
    /// </summary>
    void UpdateDisplay()
    {
        m_IsReadyDisplay = false;

        CampaignModel.Instance.GetCampaignLineupList().ContinueWith(result =>
            {
                m_DisplayList = result.Result;
                CampaignLineupContent find = m_DisplayList.lineup.Find(delegate(CampaignLineupContent obj)
                {
                    return obj.campaign_id != null && obj.campaign_id.Length > 2;
                });
                if (find != null)
                {
                    m_HasCoupon = true;
                }
            }).OnCompleted(result =>
            {
                if (!result.Success)
                {
                }
                Debug.Log("GetCampaignLineupList done.");

                m_IsReadyDisplay = true;
            });
    }

    /// <summary>
    /// Rebuilds m_MyCoupon from the last fetched results, runs the m_Updated hook if set, lifts the
    /// navigation shield raised by UpdateMine and signals ready. If no results were received it
    /// only signals ready and leaves the shield as it is.
    /// </summary>
    IEnumerator CreateMine()
    {
        if (m_OwnList == null)
        {
            m_IsReadyMine = true;
            yield break;
        }

        InitMine(m_OwnList);

        if (m_Updated != null)
        {
            m_Updated();
        }

        Debug.Log("CreateMine done.");
        GlobalUIController.Instance.EnableNaviShield(false);
        m_IsReadyMine = true;
    }

    /// <summary>
    /// Used as UpdateMine's callback, so it runs inside the fetch continuation right after
    /// m_OwnList is replaced.
    /// </summary>
    void UpdateMyList()
    {
        m_Updated = AfterUpdate;
        StartCoroutine("CreateMine");
    }

    void AfterUpdate()
    {
        m_MyList.ChangePage(0);
        m_Updated = null;
    }

    /// <summary>
    /// Fetches the player's won campaigns into m_OwnList with the navigation shield up; the
    /// callback runs after m_OwnList and m_HasCoupon are updated.
    /// </summary>
    void UpdateMine(int page, System.Action callback)
    {
        m_IsReadyMine = false;
        GlobalUIController.Instance.EnableNaviShield(true);
        CampaignModel.Instance.GetCampaignResult().ContinueWith(result =>
            {
                // LineMax keeps its old value when nothing was won; e.g. 4 wins set it to 4.
                if (result.Result.win.Count != 0)
                {
                    m_MyList.LineMax = result.Result.win.Count;
                }
                m_OwnList = result.Result.win;

                CamaignResultContents find = m_OwnList.Find(delegate(CamaignResultContents obj)
                {
                    return obj.detail.campaign_id != null && obj.detail.campaign_id.Length > 2;
                });
                if (find != null)
                {
                    m_HasCoupon = true;
                }

                if (callback != null)
                {
                    callback();
                }
            }).OnCompleted(result =>
                {
                    if (!result.Success)
                    {
                    }
                    Debug.Log("GetCampaignResult done.");

                    m_IsReadyMine = true;
                });
    }

    /// <summary>
    /// Rebuilds m_MyHistory from the fetched history, lifts the navigation shield raised by
    /// UpdateHistory and signals ready; with no history received it only signals ready.
    /// </summary>
    IEnumerator CreateHistory()
    {
        if (m_HistoryList == null)
        {
            m_IsReadyHistory = true;
            yield break;
        }

        InitHistory(m_HistoryList);

        Debug.Log("CreateHistory done.");
        GlobalUIController.Instance.EnableNaviShield(false);
        m_IsReadyHistory = true;
    }

    void UpdateHistory()
    {
        m_IsReadyHistory = false;
        GlobalUIController.Instance.EnableNaviShield(true);
        CampaignModel.Instance.GetCampaignHistory().ContinueWith(result =>
            {
                m_HistoryList = result.Result.list;
            }).OnCompleted(result =>
                {
                    if (!result.Success)
                    {
                    }
                    Debug.Log("GetCampaignHistory done.");

                    m_IsReadyHistory = true;
                });
    }

    /// <summary>
    /// Tap handler wired to both lists' onEnable in Start; plays the select sound, then selects.
    /// </summary>
    void OnSelected(CampaignList list)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);

        Selected(list);
    }

    /// <summary>
    /// Records the active list for the top, popup and search handlers; choosing m_MyList refetches
    /// results and, through UpdateMyList, rebuilds the list and returns it to page 0.
    /// </summary>
    void Selected(CampaignList list)
    {
        m_List = list;
        if (m_List.Equals(m_MyList))
        {
            UpdateMine(0, UpdateMyList);
        }
    }

    public void OnBackTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);
        NavigationHelper.Instance.Navigate(typeof(CouponSceneController), null);
    }

    public void OnTopTap()
    {
        m_List.ToTop();
    }

    /// <summary>
    /// Allows one popup at a time per active list: returns false when one is open, otherwise marks
    /// it open. The close callbacks clear the flag again.
    /// </summary>
    private bool CanPopup()
    {
        if (m_List.IsPopup == true)
        {
            Debug.LogWarning("Popup alive.");
            return false;
        }
        m_List.IsPopup = true;
        return true;
    }

    /// <summary>
    /// Adapter for popup callbacks that pass a bool; the value is ignored.
    /// </summary>
    private void ClosePopup(bool result)
    {
        ClosePopup();
    }

    private void ClosePopup()
    {
        m_List.IsPopup = false;
    }

    public void OnHelpTap()
    {
        if (CanPopup() == true)
        {
            PopUp.CreateCommonCompliancePopup(ZendeTra.CommonCompliancePopup.ComplianceType.CouponHelp, () => { ClosePopup(); });
        }
    }

    /// <summary>
    /// Nothing opens until CreateHistory has built m_MyHistory.
    /// </summary>
    public void OnHistoryTap()
    {
        if (m_MyHistory == null) { return; }

        if (CanPopup() == true)
        {
            PopUp.CreateCampaignLogPopup(m_MyHistory, null, (ret) => { ClosePopup(); });
        }
    }

    public void OnNoticeTap()
    {
        if (CanPopup() == true)
        {
            PopUp.CreateCommonCompliancePopup(ZendeTra.CommonCompliancePopup.ComplianceType.CouponCaution, () => { ClosePopup(); });
        }
    }

    public void OnEventHistoryTap()
    {
        if (m_MyHistory == null) { return; }

        if (CanPopup() == true)
        {
            PopUp.CreateCampaignLogPopup(m_MyHistory, null, (ret) => { ClosePopup(); });
        }
    }

    public void OnEventNoticeTap()
    {
        if (CanPopup() == true)
        {
            PopUp.CreateCommonCompliancePopup(ZendeTra.CommonCompliancePopup.ComplianceType.CouponCaution, () => { ClosePopup(); });
        }
    }

    /// <summary>
    /// Builds one Display row per lineup entry, numbering pages from 1; with a null list it makes
    /// 10 empty rows instead. E.g. three entries give pages 1, 2 and 3 and set LineMax to 3.
    /// </summary>
    void InitEvent(List<CampaignLineupContent> list)
    {
        if (m_EventCoupon == null)
        {
            m_EventCoupon = new List<CampaignData>();
        }
        else
        {
            m_EventCoupon.Clear();
        }

        int max = 10;
        if (list != null)
        {
            max = list.Count;
        }
        for (int index = 0; index < max; index++)
        {
            int page = index + 1;
            if (list != null)
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Display, page, list[index]);
                m_EventCoupon.Add(element);
            }
            else
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Display, page);
                m_EventCoupon.Add(element);
            }
        }

        m_EventList.LineMax = max;
    }

    /// <summary>
    /// Same scheme as InitEvent with Acquire rows for won results, but leaves m_MyList.LineMax to
    /// UpdateMine.
    /// </summary>
    void InitMine(List<CamaignResultContents> list)
    {
        if (m_MyCoupon == null)
        {
            m_MyCoupon = new List<CampaignData>();
        }
        else
        {
            m_MyCoupon.Clear();
        }

        int max = 10;
        if (list != null)
        {
            max = list.Count;
        }
        for (int index = 0; index < max; index++)
        {
            int page = index + 1;
            if (list != null)
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Acquire, page, list[index]);
                m_MyCoupon.Add(element);
            }
            else
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Acquire, page);
                m_MyCoupon.Add(element);
            }
        }
    }

    /// <summary>
    /// Same scheme for history rows, also typed Acquire; the result is the list the history popups
    /// show.
    /// </summary>
    void InitHistory(List<CampaignHistory> list)
    {
        if (m_MyHistory == null)
        {
            m_MyHistory = new List<CampaignData>();
        }
        else
        {
            m_MyHistory.Clear();
        }

        int max = 10;
        if (list != null)
        {
            max = list.Count;
        }
        for (int index = 0; index < max; index++)
        {
            int page = index + 1;
            if (list != null)
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Acquire, page, list[index]);
                m_MyHistory.Add(element);
            }
            else
            {
                CampaignData element = new CampaignData(CouponData.CouponType.Acquire, page);
                m_MyHistory.Add(element);
            }
        }
    }

    /// <summary>
    /// Searching only applies when the active list is a CampaignDisplayList; otherwise only the
    /// sound plays.
    /// </summary>
    public void OnSearching()
    {
        string query = m_searchInput.value;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);
        }

        CampaignDisplayList impl = m_List as CampaignDisplayList;
        if (impl != null)
        {
            impl.OnSearchList(query, true);
        }
    }

    /// <summary>
    /// Forces the search toggle off only when it is currently on.
    /// </summary>
    public void ResetSearch()
    {
        bool status = m_searchButton.value;
        if( !status ) {
            return;
        }

        Teldanor.UIToggleController.SelectForce(m_searchButton, false);
    }

    public void UpdatePoint(int num)
    {
        m_PointLabel.text = num.ToString();
        MyPoint = num;
    }

    /// <summary>
    /// Prepends one shared row to both the owned list and the history, numbered with the owned
    /// count before insertion; e.g. with 4 owned rows the new row gets page 4.
    /// </summary>
    public void AddMyCoupon(CampaignData add)
    {
        if (m_MyCoupon == null)
        {
            m_MyCoupon = new List<CampaignData>();
        }
        if (m_MyHistory == null)
        {
            m_MyHistory = new List<CampaignData>();
        }

        CampaignData element = new CampaignData(CouponData.CouponType.Acquire, m_MyCoupon.Count, add);
        m_MyCoupon.Insert(0, element);
        m_MyHistory.Insert(0, element);
    }

    /// <summary>
    /// Removes the row from both lists; a row added by AddMyCoupon is the same object in each, so
    /// passing it removes it from both.
    /// </summary>
    public void SubMyCoupon(CampaignData data)
    {
        m_MyCoupon.Remove(data);
        m_MyHistory.Remove(data);
    }
}
