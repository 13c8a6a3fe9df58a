/*
 * Runs the coupon screen, which has event and normal lineup tabs, a personal tab of owned coupons
 * with paging and multi-delete, and an acquisition history popup. OnNavigatedTo starts server
 * requests for the lineup, owned coupons and history, plus an atlas load. Each request signals
 * completion through a ready flag. The Start coroutine waits on those flags in a fixed order,
 * reuses each flag to track the matching Create coroutine, and then fills the three list views and
 * selects the starting tab. Later page changes and deletions on the personal tab fetch that page
 * from the server again and rebuild it through the same UpdateMine and CreateMine path. m_List
 * always holds the currently selected list, and the popup and paging handlers act on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Beltelio;
using Beltelio.UI;
using Teldanor;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// クーポンシーンコントローラー
/// </summary>
public class CouponSceneController : ZendeTra.TorlaNorPage
{
    #region シリアライズ変数

    [SerializeField] private UILabel m_PointLabel;
    
    /// <summary>
    /// サブページ移動
    /// </summary>
    [SerializeField]
    protected PageSet m_PageButton;

    /// <summary>
    /// [Event]トグル
    /// </summary>
    [SerializeField]
    private UIToggle m_EventToggle;

    /// <summary>
    /// [Event]リストビュー
    /// </summary>
    [SerializeField]
    private CouponDisplayList m_EventList;

    /// <summary>
    /// [Event]クーポンリスト
    /// </summary>
    private List<CouponData> m_EventCoupon;

    /// <summary>
    /// [Event]バナークーポンローダー
    /// </summary>
    protected List<SLoadObj> m_EventLoader;

    /// <summary>
    /// [Event]バナークーポン画像
    /// </summary>
    private Dictionary<string, SLoadObj> m_EventPictures;

    /// <summary>
    /// [Event]バナークーポンデータ
    /// </summary>
    private List<BannerCoupon> m_EventBanner;

    /// <summary>
    /// [Normal]トグル
    /// </summary>
    [SerializeField]
    private UIToggle m_NormalToggle;

    /// <summary>
    /// [Normal]リストビュー
    /// </summary>
    [SerializeField]
    private CouponDisplayList m_NormalList;

    /// <summary>
    /// [Normal]クーポンリスト
    /// </summary>
    private List<CouponData> m_NormalCoupon;

    /// <summary>
    /// [Normal]バナークーポンローダー
    /// </summary>
    protected List<SLoadObj> m_NormalLoader;

    /// <summary>
    /// [Normal]バナークーポン画像
    /// </summary>
    private Dictionary<string, SLoadObj> m_NormalPictures;

    /// <summary>
    /// [Normal]バナークーポンデータ
    /// </summary>
    private List<BannerCoupon> m_NormalBanner;
    
    /// <summary>
    /// [Normal]表示設定一覧
    /// </summary>
    private CouponContentLineupList m_DisplayList;

    /// <summary>
    /// [Personal]タブトグル
    /// </summary>
    [SerializeField]
    private UIToggle m_MyToggle;

    /// <summary>
    /// [Personal]タブリストビュー
    /// </summary>
    [SerializeField]
    private CouponList m_MyList;

    /// <summary>
    /// [Personal]所持クーポンリスト
    /// </summary>
    private List<CouponData> m_MyCoupon;

    /// <summary>
    /// [Personal]所持クーポン情報
    /// </summary>
    private CouponContentOwnList m_OwnList;

    /// <summary>
    /// [Personal]入手履歴
    /// </summary>
    private List<CouponData> m_MyHistory;

    /// <summary>
    /// [Personal]入手履歴情報
    /// </summary>
    private List<CouponContentHistory> m_HistoryList;

    /// <summary>
    /// 現在のリストビュー
    /// </summary>
    private CouponList m_List;

    /// <summary>
    /// m_Update()呼びだし後の処理
    /// </summary>
    private Action m_Updated;

    /// <summary>
    /// 編集ボタン
    /// </summary>
    [SerializeField]
    private UIToggle m_editButton;

    /// <summary>
    /// 検索ボタン
    /// </summary>
    [SerializeField]
    private UIToggle m_searchButton;

    /// <summary>
    /// [Personal]検索一覧
    /// </summary>
    private CouponList m_SearchList;

    /// <summary>
    /// 検索バー
    /// </summary>
    [SerializeField]
    private GameObject m_searchBarGameObject;

    /// <summary>
    /// 検索インプット
    /// </summary>
    [SerializeField]
    private UIInput m_searchInput;

    /// <summary>
    /// 検索インプットラベル
    /// </summary>
    [SerializeField]
    private UILabel m_searchInputLabel;

    /// <summary>
    /// 削除ボタン
    /// </summary>
    [SerializeField]
    private UIButton m_deleteBtn;

    /// <summary>
    /// 個数表示ボタン
    /// </summary>
    [SerializeField]
    private UILabel m_deleteNumberLabel;

    /// <summary>
    /// ショーケースシーンへボタン
    /// </summary>
    [SerializeField]
    private UIButton m_sceneBtn;

    /// <summary>
    /// ショーケースシーンへボタンのバルーン
    /// </summary>
    [SerializeField]
    private GameObject m_notice;

    /// <summary>
    /// 所持フレンドポイント
    /// </summary>
    public int MyPoint;

    #endregion

    #region private_valuable_define

    /// <summary>
    /// 同時削除限度数(公開用)
    /// </summary>
    private int LimitDeleteNumber = 10;

    /// <summary>
    /// [Event]データ読み込み完了フラグ
    /// </summary>
    private bool m_IsReadyDisplay;

    /// <summary>
    /// [Personal]データ読み込み完了フラグ
    /// </summary>
    private bool m_IsReadyMine;

    /// <summary>
    /// [Personal]履歴Read完了
    /// </summary>
    private bool m_IsReadyHistory;

    /// <summary>
    /// [Personal]クーポンページ
    /// </summary>
    private int m_Page;

    /// <summary>
    /// [Personal]クーポンページ数
    /// </summary>
    private int m_PageMax;

    #endregion

    private int m_ForceTab;

    private SLoadObj m_Loader;
    private UIAtlas m_CouponAtlas;

    #region public_define

    /// <summary>
    /// シーンコントローラーのインスタンス
    /// </summary>
    public static CouponSceneController Instance {
        get {
            // Casts the shared page instance. The cast throws InvalidCastException if the current
            // page is another page type.
            return (CouponSceneController)(ZendeTra.TorlaNorPage.Instance);
        }
    }

    #endregion

    #region initialize_setting

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Initialize ()
    {
        // The friend point is read from the player profile before base initialisation runs.
        MyPoint = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint;
        base.Initialize();
    }

    /// <summary>
    /// 画面遷移処理（常駐webview対応）
    /// </summary>
    /// <param name="e">ナビゲーションイベントパラメータ</param>
    protected override void OnNavigatedTo( NavigationEventArgs e ) {
        // 遷移時情報の取得
        if (e.Parameter != null) {
            // A parameter of 1 or 2 forces the normal or personal tab in Start. A null parameter
            // gives -1, and any value other than 1 or 2 falls back to the event list.
            int? param = e.Parameter as int?;
            m_ForceTab = param.Value;
        } else {
            m_ForceTab = -1;
        }
        
        // All three requests start together. Each clears its ready flag first, and Start waits on
        // those flags.
        UpdateDisplay();
        UpdateMine( 0, null );
        UpdateHistory();

        // Load texture
        string path = "Coupon/CouponIconAtlas";
        string name = Utilities.GetAtlasName (path);
        // Start reads m_Loader.isLoaded, so this request has to be made before the Start coroutine
        // reaches its first wait.
        m_Loader = ResourceManager.Instance.LoadRequestStr(path, name, EResDataType.UIATLAS, false);
    }

    /// <summary>
    /// 画面終了後覚醒処理
    /// </summary>
    private void OnDestroy ()
    {
        // Releases the atlas held by each list view and the atlas resource by its id before the
        // base cleanup runs.
        m_EventList.ReleaseAtlas();
        m_NormalList.ReleaseAtlas();
        m_MyList.ReleaseAtlas();
        m_CouponAtlas = null;
        ResourceManager.Instance.Release (m_Loader.resourceId);
        OnDestroyImple();
    }

    #endregion

    #region start_coroutine

    /// <summary>
    /// アトラスロード完了まで待機
    /// </summary>
    /// <returns>遅延抜け用コルーチン</returns>
    IEnumerator Start ()
    {
        // ショーケースシーンへボタンの制御
        if (m_sceneBtn != null) {
            // During the tutorial the showcase button is disabled, and the notice balloon is shown
            // only while the button is enabled.
            if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING) {
                m_sceneBtn.isEnabled = false;
            }
            else {
                m_sceneBtn.isEnabled = true;
            }
            if (m_notice != null) {
                m_notice.SetActive(m_sceneBtn.isEnabled);
            }
        }

        LoadingController.Instance.ShowBigLoading ();

        while (!m_Loader.isLoaded) {
            yield return null;
        }

        // This first wait on m_IsReadyDisplay is for the lineup request from UpdateDisplay. The
        // flag is then cleared so the next wait tracks the CreateDisplay coroutine instead.
        while (!m_IsReadyDisplay) {
            yield return null;
        }
        m_IsReadyDisplay = false;

        // The history flag is waited on and cleared here, then set again by CreateHistory.
        while (!m_IsReadyHistory) {
            yield return null;
        }
        m_IsReadyHistory = false;

        StartCoroutine( "CreateDisplay" );
        while ( !m_IsReadyDisplay ) { yield return null; }
        // The owned-coupon request must finish before CreateMine runs. The flag is cleared so the
        // following wait means CreateMine has finished.
        while ( !m_IsReadyMine ) { yield return null; }
        m_IsReadyMine = false;

        StartCoroutine ("CreateMine");
        while ( !m_IsReadyMine ) { yield return null; }

        StartCoroutine( "CreateHistory" );
        while ( !m_IsReadyHistory ) { yield return null; }

        //=== tabs
        // subpage

        m_PageButton.OnClickPage = OnClickPage;
        // Paging starts at page 0 with one page. Selected below replaces this with the chosen
        // list's page info.
        InitPage (0, 1);

        // The atlas is read only after the wait above has seen the loader finish.
        m_CouponAtlas = m_Loader.getUIAtlas();

        //=== personal

        m_MyList.InitList( m_MyCoupon, m_CouponAtlas, false );
        m_MyList.onEnable = OnSelected;

        //=== normal

        m_NormalList.InitList( m_NormalCoupon, m_CouponAtlas, false );
        m_NormalList.onEnable = OnSelected;

        //=== event

        m_EventList.InitList( m_EventCoupon, m_CouponAtlas, false );
        m_EventList.onEnable = OnSelected;

        m_EventList.SetPage(0);

        // toggle
        Teldanor.UIToggleController.SelectForce( m_editButton, false );
        CouponList list = null;
        UIToggle toggle = null;
        // Only cases 1 and 2 force a tab toggle on. For the default event list the toggle is left
        // as it is and only the list is selected.
        switch( m_ForceTab ) {
        case 1:
            toggle = m_NormalToggle;
            list = m_NormalList;
            break;
        case 2:
            toggle = m_MyToggle;
            list = m_MyList;
            break;
        default:
            list = m_EventList;
            break;
        }
        if( toggle != null ) {
            Teldanor.UIToggleController.SelectForce( toggle, true );
        }
        if( list != null ) {
            // Selecting the personal list here triggers another server fetch of page 0 through
            // Selected.
            Selected( list );
        }

        if (ChatController.Instance != null)
        {
            ChatController.Instance.Show( false );
            GlobalUIController.Instance.SetTitle (this);
            GlobalUIController.Instance.HideLeftGroup (true);
            GlobalUIController.Instance.Show (true);

            // The point label is updated only when a chat controller exists. The big loading
            // indicator is hidden in either case.
            int point = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint;
            UpdatePoint(point);
        }
        LoadingController.Instance.HideBigLoading ();
    }

    #endregion

    #region create_display_coroutine

    /// <summary>
    /// [Event]クーポン一覧データ新規作成
    /// </summary>
    /// <returns>遅延抜け用コルーチン</returns>
    IEnumerator CreateDisplay()
    {
        // If the lineup request failed or returned nothing, the coroutine signals ready without
        // building anything, and the normal and event lists keep whatever data they already had.
        if ( m_DisplayList == null ) {
            m_IsReadyDisplay = true;
            yield break;
        }

        InitNormal( m_DisplayList.normal );
        InitEvent( m_DisplayList.events );

        bool done = false;
        // The banner callback rebuilds the normal and event loader, banner and picture collections
        // from scratch. Each banner's single bundle loader is shared by both tabs.
        CouponModel.Instance.GetBannerCouponList( ).ContinueWith(
            ( result ) => {
                var bannerResult = result.Result;
                if (m_NormalLoader == null) {
                    m_NormalLoader = new List<SLoadObj>();
                }
                else
                {
                    m_NormalLoader.Clear();
                }
                if (m_NormalBanner == null) {
                    m_NormalBanner = new List<BannerCoupon>();
                }
                else
                {
                    m_NormalBanner.Clear();
                }
                if (m_NormalPictures == null) {
                    m_NormalPictures = new Dictionary<string, SLoadObj> ();
                }
                else
                {
                    m_NormalPictures.Clear();
                }

                if (m_EventLoader == null) {
                    m_EventLoader = new List<SLoadObj>();
                }
                else
                {
                    m_EventLoader.Clear();
                }
                if (m_EventBanner == null) {
                    m_EventBanner = new List<BannerCoupon>();
                }
                else
                {
                    m_EventBanner.Clear();
                }
                if (m_EventPictures == null) {
                    m_EventPictures = new Dictionary<string, SLoadObj> ();
                }
                else
                {
                    m_EventPictures.Clear();
                }

                if( bannerResult.banners != null ) {
                    for(int i = 0; i < bannerResult.banners.Count; i++ ) {
                        // While the tutorial is running, every banner except id 1 is skipped.
                        if (( CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING ) &&
                            ( bannerResult.banners[ i ].id != 1 )) continue;
                        string path = "Textures/BannerCoupon/" + bannerResult.banners[ i ].assetbundle_name;

                        SLoadObj loadObj = new SLoadObj();
                        loadObj = ResourceManager.Instance.LoadRequestStr( path, string.Empty, EResDataType.ASSET_BUNDLE, false );
                        m_NormalLoader.Add (loadObj);
                        m_NormalBanner.Add (bannerResult.banners [i]);
                        string picture = bannerResult.banners [i].picture;
                        // A picture name of 2 characters or fewer, or a null name, adds no picture
                        // entry. A picture already in the dictionary is not requested again.
                        if ((picture != null) && (picture.Length > 2)) {
                            if (!m_NormalPictures.ContainsKey (picture)) {
                                // When the picture name equals the banner's bundle name, the
                                // bundle loader is reused. Otherwise the picture is requested as
                                // its own bundle.
                                if (picture.Equals (bannerResult.banners [i].assetbundle_name)) {
                                    m_NormalPictures.Add (picture, loadObj);
                                }
                                else
                                {
                                    path = "Textures/BannerCoupon/" + picture;
                                    SLoadObj picObj = new SLoadObj ();
                                    picObj = ResourceManager.Instance.LoadRequestStr (path, string.Empty, EResDataType.ASSET_BUNDLE, false);
                                    m_NormalPictures.Add (picture, picObj);
                                }
                            }
                        }

                        m_EventLoader.Add (loadObj);
                        m_EventBanner.Add (bannerResult.banners [i]);
                        picture = bannerResult.banners [i].picture;
                        if ((picture != null) && (picture.Length > 2)) {
                            // The event dictionary issues its own picture requests, separate from
                            // the normal dictionary's.
                            if (!m_EventPictures.ContainsKey (picture)) {
                                if (picture.Equals (bannerResult.banners [i].assetbundle_name)) {
                                    m_EventPictures.Add (picture, loadObj);
                                }
                                else
                                {
                                    path = "Textures/BannerCoupon/" + picture;
                                    SLoadObj picObj = new SLoadObj ();
                                    picObj = ResourceManager.Instance.LoadRequestStr (path, string.Empty, EResDataType.ASSET_BUNDLE, false);
                                    m_EventPictures.Add (picture, picObj);
                                }
                            }
                        }
                    }
                }
            }).OnCompleted(( result ) => {
                if( !result.Success ) {
                }
                Debug.Log( "GetBannerCouponList done." );
                // done is set whether or not the request succeeded, so the coroutine goes on. On
                // failure the collections may stay null, which the waits below check for.
                done = true;
            });

        while (!done) {
            yield return null;
        }

        int cnt = 0;
        // Waits for each banner loader in list order, yielding one frame at a time until the
        // current one reports loaded.
        while (( m_NormalLoader != null ) && ( cnt < m_NormalLoader.Count )) {
            while (!(m_NormalLoader [cnt].isLoaded)) {
                yield return null;
            }
            cnt++;
        }

        cnt = 0;
        if( m_NormalPictures != null ) {
            // Every picture loader must be loaded before the banners are handed to the list,
            // because the banner popup reads its texture from this dictionary.
            foreach( string pic in m_NormalPictures.Keys ) {
                while( !( m_NormalPictures [pic].isLoaded ) ) {
                    yield return null;
                }
                cnt++;
            }
        }

        m_NormalList.SetBanner (m_NormalLoader, m_NormalBanner, m_NormalPictures);

        cnt = 0;
        while (( m_EventLoader != null ) && ( cnt < m_EventLoader.Count )) {
            while (!(m_EventLoader [cnt].isLoaded)) {
                yield return null;
            }
            cnt++;
        }

        cnt = 0;
        if( m_EventPictures != null ) {
            foreach( string pic in m_EventPictures.Keys ) {
                while( !( m_EventPictures [pic].isLoaded ) ) {
                    yield return null;
                }
                cnt++;
            }
        }

        m_EventList.SetBanner (m_EventLoader, m_EventBanner, m_EventPictures);

        // Waiting until the end of the frame lets the list views process their new banners before
        // Start sees the ready flag.
        yield return new WaitForEndOfFrame();

        m_IsReadyDisplay = true;
        Debug.Log ("GetDetail done.");
    }

    /// <summary>
    /// [Event]クーポンアイテム（T1）一覧データ再取得
    /// </summary>
    private void UpdateDisplay()
    {
        m_IsReadyDisplay = false;
        CouponModel.Instance.GetCouponLineupList().ContinueWith(
            (result) => {
                // m_DisplayList is replaced only when the continuation runs. The ready flag is set
                // in the completion callback even on failure, so Start never waits forever on it.
                m_DisplayList = result.Result;
            } ).OnCompleted(
                (result) => {
                    if (!result.Success) {
                    }
                    Debug.Log("GetCouponLineupList done.");
                    m_IsReadyDisplay = true;
                });
    }

    #endregion

    #region create_mine_coroutine

    /// <summary>
    /// [Personal]クーポン一覧新規作成
    /// </summary>
    /// <returns>遅延抜け用コルーチン</returns>
    IEnumerator CreateMine()
    {
        if ( m_OwnList == null ) {
            m_IsReadyMine = true;
            yield break;
        }

        //=== personal
        InitMine( m_OwnList.list );

        // m_Updated is set only by UpdateMyList. It runs once here, after the list data is
        // rebuilt.
        if( m_Updated != null ) {
            m_Updated();
        }

        // 編集ボタン制御
        if( m_MyCoupon.Count == 0 )
        {
            Edit( false );
        }
        else
        {
            Edit( true );
        }
        ResetEdit();

        Debug.Log("GetDetail done.");
        // The navigation shield raised by UpdateMine is lowered here on success, and in
        // UpdateMine's completion callback on failure.
        GlobalUIController.Instance.EnableNaviShield (false);
        m_IsReadyMine = true;
    }

    /// <summary>
    /// 編集ボタン表示切替
    /// </summary>
    /// <param name="enable">表示フラグ</param>
    private void Edit( bool enable )
    {
        if( m_editButton == null ) return;
        m_editButton.enabled = enable;
        var col = m_editButton.GetComponent<UIButtonColor>();
        // Collider and colour state change only when both components exist. Without them, only the
        // toggle's enabled flag changes.
        if( col != null ) {
            var cldr = m_editButton.GetComponent<Collider>();
            if( cldr != null ) {
                cldr.enabled = enable;
                col.SetState( enable?UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false );
            }
        }
    }

    /// <summary>
    /// [Personal]一覧データ更新
    /// </summary>
    private void UpdateMyList()
    {
        // This is passed as the UpdateMine callback, so CreateMine rebuilds from the m_OwnList
        // that was just fetched and then applies the fetched page through AfterUpdate.
        m_Updated = AfterUpdate;
        StartCoroutine( "CreateMine" );
    }

    private void AfterUpdate()
    {
        // Moves the personal list and the page buttons to the page the server reported. Clearing
        // m_Updated stops a later CreateMine from repeating this.
        m_MyList.ChangePage( m_Page );
        InitPage( m_Page, m_PageMax );
        m_Updated = null;
    }

    /// <summary>
    /// [Personal]所持クーポン情報更新
    /// </summary>
    private void UpdateMine( int page, Action callback )
    {
        m_IsReadyMine = false;
        GlobalUIController.Instance.EnableNaviShield (true);
        CouponModel.Instance.GetCouponMyList( page ).ContinueWith(
            (result) => {
                // Page number, page total and rows per page all come from the server response. The
                // callback runs after m_OwnList is replaced so it sees the new data.
                m_Page = result.Result.page.current_page;
                m_PageMax = result.Result.page.page_total;
                m_MyList.LineMax = result.Result.page.coupon_per_page;
                m_OwnList = result.Result;
                if( callback != null ) {
                    callback();
                }
            } ).OnCompleted(
                (result) => {
                    if (!result.Success) {
                        // On failure empty lists are created, so code that later reads m_MyCoupon
                        // or m_DeleteCoupon counts does not hit null.
                        if( m_MyCoupon == null ) {
                            m_MyCoupon = new List<CouponData>();
                        }
                        if( m_DeleteCoupon == null ) {
                            m_DeleteCoupon = new List<CouponData>();
                        }
                        GlobalUIController.Instance.EnableNaviShield (false);
                    }
                    Debug.Log("GetCouponMyList done.");
                    m_IsReadyMine = true;
                });
    }

    #endregion

    #region create_history_coroutine

    /// <summary>
    /// [Personal]クーポン入手履歴新規作成
    /// </summary>
    /// <returns>遅延抜け用コルーチン</returns>
    IEnumerator CreateHistory()
    {
        if ( m_HistoryList == null ) {
            m_IsReadyHistory = true;
            yield break;
        }

        InitHistory( m_HistoryList );

        Debug.Log("CreateHistory done.");
        GlobalUIController.Instance.EnableNaviShield (false);
        m_IsReadyHistory = true;
    }

    /// <summary>
    /// [Personal]クーポン入手履歴更新
    /// </summary>
    private void UpdateHistory()
    {
        m_IsReadyHistory = false;
        GlobalUIController.Instance.EnableNaviShield (true);
        CouponModel.Instance.GetCouponHistoryList( 0 ).ContinueWith(
            (result) => {
                CouponContentHistoryList temp = result.Result;
                if( temp != null ) {
                    // A null result leaves the previous history list in place. On failure the
                    // ready flag is still set so Start can continue.
                    m_HistoryList = result.Result.list;
                }
            } ).OnCompleted(
                (result) => {
                    if (!result.Success) {
                    }
                    Debug.Log("GetCouponHistoryList done.");
                    m_IsReadyHistory = true;
                });
    }

    #endregion

    #region public_command

    /// <summary>
    /// サブページ初期化
    /// </summary>
    /// <param name="page">現ページ</param>
    /// <param name="pageMax">最大ページ</param>
    private void InitPage( int page, int pageMax )
    {
        m_PageButton.InitPage( page, pageMax );
    }

    /// <summary>
    /// リストビューに触れた時
    /// </summary>
    /// <param name="list">選択対象</param>
    private void OnSelected( CouponList list )
    {
        SoundManager.Instance.PlaySE( "Sound/SE/se_select", 1.0f );
        Selected( list );
    }

    /// <summary>
    /// リストビューの切替
    /// </summary>
    /// <param name="list">選択対象</param>
    private void Selected( CouponList list )
    {
        m_List = list;
        // The personal list fetches page 0 again from the server on every selection. The other
        // lists take their page info from data they already hold.
        if( m_List.Equals( m_MyList ) ) {
            UpdateMine( 0, UpdateMyList );
        } else {
            InitPage( m_List.Page, m_List.PageMax );
        }
    }

    /// <summary>
    /// サブページ選択時
    /// </summary>
    /// <param name="page">選択ページ</param>
    public void OnClickPage (int page)
    {
        if (m_List == null) {
            return;
        }
        // Tapping the page already shown does nothing.
        if (m_List.Page == page) {
            return;
        }

        // Personal pages are fetched from the server. Event and normal pages change locally.
        if( m_List.Equals( m_MyList ) ) {
            UpdateMine( page, UpdateMyList );
        } else {
            m_List.ChangePage (page);
        }
    }

    /// <summary>
    /// 先頭ページボタン押下
    /// </summary>
    public void OnTopTap()
    {
        m_List.ToTop ();
    }

    /// <summary>
    /// ポップアップチェック
    /// </summary>
    /// <returns>可能フラグ</returns>
    private bool CanPopup()
    {
        // The current list's IsPopup acts as a lock. The first caller takes it, and ClosePopup
        // releases it when the popup closes.
        if( m_List.IsPopup ) {
            Debug.LogWarning( "Popup alive." );
            return false;
        }
        m_List.IsPopup = true;
        return true;
    }

    /// <summary>
    /// ポップアップを閉じた時
    /// </summary>
    /// <param name="result">結果</param>
    private void ClosePopup( bool result )
    {
        // Overload that matches popup callbacks with a bool result. The result is ignored.
        ClosePopup();
    }

    /// <summary>
    /// ポップアップを閉じた時
    /// </summary>
    private void ClosePopup()
    {
        m_List.IsPopup = false;
    }

    /// <summary>
    /// HELPボタンを押下した場合
    /// </summary>
    public void OnHelpTap()
    {
        if( !CanPopup() ) return;
        PopUp.CreateCommonCompliancePopup( ZendeTra.CommonCompliancePopup.ComplianceType.CouponHelp, ClosePopup );
    }

    /// <summary>
    /// HISTORYボタンを押下した場合
    /// </summary>
    public void OnHistoryTap()
    {
        if( !CanPopup() ) return;
        // Both history buttons open the same log popup with the personal acquisition history.
        PopUp.CreateCouponLogPopup( m_MyHistory, null, ClosePopup );
    }

    /// <summary>
    /// 操作ガイドボタンを押下した場合
    /// </summary>
    public void OnNoticeTap()
    {
        if( !CanPopup() ) return;
        PopUp.CreateCommonCompliancePopup( ZendeTra.CommonCompliancePopup.ComplianceType.CouponCaution, ClosePopup );
    }

    /// <summary>
    /// EVENT HISTORYボタンを押下した場合
    /// </summary>
    public void OnEventHistoryTap()
    {
        if( !CanPopup() ) return;
        PopUp.CreateCouponLogPopup( m_MyHistory, null, ClosePopup );
    }

    /// <summary>
    /// 操作ガイドボタンを押下した場合
    /// </summary>
    public void OnEventNoticeTap()
    {
        if( !CanPopup() ) return;
        PopUp.CreateCommonCompliancePopup( ZendeTra.CommonCompliancePopup.ComplianceType.CouponCaution, ClosePopup );
    }

    /// <summary>
    /// [Normal]クーポン一覧初期化
    /// </summary>
    /// <param name="list">編成情報一覧</param>
    private void InitNormal( List<CouponContentLineup> list )
    {
        if( m_NormalCoupon == null ) {
            m_NormalCoupon = new List<CouponData>();
        } else {
            m_NormalCoupon.Clear();
        }

        // Without lineup data, 10 placeholder entries numbered 1 to 10 are created. With data,
        // entries are numbered from 1: 3 lineup items become numbers 1, 2 and 3 with LineMax 3.
        int num = 10;
        if( list != null ) {
            num = list.Count;
        }
        for( int i=0; i<num; i++ ) {
            int c = i+1;

            if( list != null ) {
                CouponData data = new CouponData( CouponData.CouponType.Display, c, list[ i ] );
                m_NormalCoupon.Add( data );
            } else {
                CouponData data = new CouponData( CouponData.CouponType.Display, c );
                m_NormalCoupon.Add( data );
            }
        }
        m_NormalList.LineMax = num;
    }

    /// <summary>
    /// [Event]クーポン一覧初期化
    /// </summary>
    /// <param name="list">編成情報一覧</param>
    private void InitEvent( List<CouponContentLineup> list )
    {
        if( m_EventCoupon == null ) {
            m_EventCoupon = new List<CouponData>();
        } else {
            m_EventCoupon.Clear();
        }

        int num = 10;
        if( list != null ) {
            num = list.Count;
        }
        for( int i=0; i<num; i++ ) {
            int c = i+1;

            if( list != null ) {
                CouponData data = new CouponData( CouponData.CouponType.Display, c, list[ i ] );
                m_EventCoupon.Add( data );
            } else {
                CouponData data = new CouponData( CouponData.CouponType.Display, c );
                m_EventCoupon.Add( data );
            }
        }
        m_EventList.LineMax = num;
    }

    /// <summary>
    /// [Personal]所持クーポン一覧初期化
    /// </summary>
    /// <param name="list">情報一覧</param>
    private void InitMine( List<CouponContentOwn> list )
    {
        if( m_MyCoupon == null ) {
            m_MyCoupon = new List<CouponData>();
        } else {
            m_MyCoupon.Clear();
        }
        
        // The delete selection is cleared together with the owned list, so a selection never
        // refers to coupons from an earlier page.
        if( m_DeleteCoupon == null ) {
            m_DeleteCoupon = new List<CouponData>();
        } else {
            m_DeleteCoupon.Clear();
        }
        
        // Without data, 10 numbered placeholders are created, the same as for the lineup lists.
        // Unlike those, no LineMax is set, since UpdateMine takes it from the server.
        int num = 10;
        if( list != null ) {
            num = list.Count;
        }
        for( int i=0; i<num; i++ ) {
            int c = i+1;

            if (list != null) {
                CouponData data = new CouponData(CouponData.CouponType.Acquire, c, list[i]);
                m_MyCoupon.Add(data);
            } else {
                CouponData data = new CouponData(CouponData.CouponType.Acquire, c);
                m_MyCoupon.Add(data);
            }
        }
    }

    /// <summary>
    /// [Event]入手履歴一覧初期化
    /// </summary>
    /// <param name="list">情報一覧</param>
    private void InitHistory( List<CouponContentHistory> list )
    {
        if( m_MyHistory == null ) {
            m_MyHistory = new List<CouponData>();
        } else {
            m_MyHistory.Clear();
        }

        int num = 10;
        if( list != null ) {
            num = list.Count;
        }
        for( int i=0; i<num; i++ ) {
            int c = i+1;

            if( list != null ) {
                CouponData data = new CouponData( CouponData.CouponType.Acquire, c, list[ i ] );
                m_MyHistory.Add( data );
            } else {
                CouponData data = new CouponData( CouponData.CouponType.Acquire, c );
                m_MyHistory.Add( data );
            }
        }
    }

    /// <summary>
    ///  確定ボタン
    /// </summary>
    public void OnSearching()
    {
        string key = m_searchInput.value;

        if( SoundManager.Instance != null ) {
            SoundManager.Instance.PlaySE( "Sound/SE/se_select", 1.0f );
        }

        // Search applies only when the current list is a CouponDisplayList, the type declared for
        // the event and normal list fields.
        var cl= m_List as CouponDisplayList;
        if( cl != null ) {
            cl.OnSearchList( key, true );
        }
    }

    /// <summary>
    /// 削除ボタン
    /// </summary>
    public void OnDeleteClick()
    {
        // Nothing happens without a selection. Otherwise the removal runs only after the
        // confirmation popup accepts.
        if( m_DeleteCoupon.Count <= 0 ) return;

        m_MyList.CreateCouponDeleteConfirmPopup( m_DeleteCoupon, () => {
            for(int i=0; i<m_DeleteCoupon.Count;i++) {
                // Removes the selected coupons from the local list first, then clears the
                // selection and resets the count label, which now shows 0.
                m_MyCoupon.Remove( m_DeleteCoupon[ i ] );
            }
            m_DeleteCoupon.Clear();
            m_deleteNumberLabel.text = Solnelix.SR.FriendDeleteButtonTitle( m_DeleteCoupon.Count );
            OnAllRelease();
            m_MyList.InitList(m_MyCoupon, m_CouponAtlas, false);
            // Selecting the personal list starts a new fetch of page 0 from the server, which
            // rebuilds the list again once it arrives.
            Selected( m_MyList );

            m_MyList.ChangePage( m_MyList.Page );

            // 編集ボタン制御
            if( m_MyCoupon.Count == 0 )
            {
                // With no coupons left, the edit toggle is forced off and disabled.
                Teldanor.UIToggleController.SelectForce( m_editButton, false );
                Edit( false );
            }
            else
            {
                Edit( true );
            }
        });
    }

    /// <summary>
    /// 削除数制限チェック
    /// </summary>
    /// <returns>可能なら真を返す</returns>
    private bool CheckLimitDelete()
    {
        // The limit is the smaller of 10 and the owned count. With 4 coupons, selection stops at
        // 4; with 25, it stops at 10.
        int num = LimitDeleteNumber;
        if( m_MyCoupon.Count < num ) {
            num = m_MyCoupon.Count;
        }

        if( m_DeleteCoupon.Count >= num ) return false;
        return true;
    }

    /// <summary>
    /// 全選択ボタン
    /// </summary>
    public void OnAllSelect()
    {
        Debug.Log ("OnAllSelect");

        // Select-all is attempted only while the selection is below that limit.
        if( CheckLimitDelete() ) {
            m_MyList.CheckAll( true );
        }
    }

    /// <summary>
    /// 全解除ボタン
    /// </summary>
    public void OnAllRelease()
    {
        Debug.Log ("OnAllRelease");
        m_MyList.CheckAll( false );
    }

    /// <summary>
    /// キャンペーン
    /// </summary>
    public void OnCampaign()
    {
        Debug.Log ("OnCampaign");
        SoundManager.Instance.PlaySE( "Sound/SE/se_select", 1.0f );
        NavigationHelper.Instance.Navigate (typeof(CampaignSceneController), null, false);
    }

    /// <summary>
    /// 削除選択するクーポン一覧
    /// </summary>
    /// <returns>ユーザーデータ</returns>
    private List<CouponData> m_DeleteCoupon { get; set; }

    /// <summary>
    /// 削除選択するクーポン変更
    /// </summary>
    /// <param name="isAdd">追加フラグ</param>
    /// <param name="data">クーポンデータ</param>
    public void ModifyDeleteCoupon ( bool isAdd, CouponData data )
    {
        if( isAdd ) {
            // Adding the same coupon twice has no effect. After any change, the count label and
            // the delete button follow the new selection size.
            if( !m_DeleteCoupon.Contains( data ) ) {
                m_DeleteCoupon.Add( data );
            }
        } else {
            m_DeleteCoupon.Remove( data );
        }
        m_deleteNumberLabel.text = Solnelix.SR.FriendDeleteButtonTitle( m_DeleteCoupon.Count );
        UpdateDeleteButtonStatus( ( m_DeleteCoupon.Count > 0 ) );
    }

    /// <summary>
    /// 削除ボタン状態変更
    /// </summary>
    /// <param name="isEnabled">状態フラグ</param>
    private void UpdateDeleteButtonStatus( bool isEnabled )
    {
        if( isEnabled == false ) {
            // A disabled delete button and its count label are shown in gray, and an enabled one
            // in white.
            m_deleteBtn.enabled = false;
            m_deleteBtn.gameObject.GetComponent<UISprite>().color = Color.gray;
            m_deleteNumberLabel.color = Color.gray;
        } else {
            m_deleteBtn.enabled = true;
            m_deleteBtn.gameObject.GetComponent<UISprite>().color = Color.white;
            m_deleteNumberLabel.color = Color.white;
        }
    }

    /// <summary>
    /// 最大削除数チェック
    /// </summary>
    /// <returns>最大数なら真を返す</returns>
    public bool IsReachLimitDeleteNumber
    {
        get {
            // Unlike CheckLimitDelete, this uses the fixed limit of 10 without capping it to the
            // owned count. A null selection counts as not reached.
            if( ( m_DeleteCoupon != null ) && ( m_DeleteCoupon.Count >= LimitDeleteNumber ) ) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 検索ボタンの状態リセット
    /// </summary>
    public void ResetSearch()
    {
        if( m_searchButton == null ) return;
        var res = m_searchButton.value;
        // The toggle is forced off only when it is currently on.
        if( !res ) return;
        UIToggleController.SelectForce( m_searchButton, false );
    }

    /// <summary>
    /// 編集ボタンの状態リセット
    /// </summary>
    public void ResetEdit()
    {
        if( m_editButton == null ) return;
        var res = m_editButton.value;
        if( !res ) return;
        UIToggleController.SelectForce( m_editButton, false );
    }

    /// <summary>
    /// FPの更新
    /// </summary>
    /// <param name="num">数値</param>
    public void UpdatePoint( int num )
    {
        m_PointLabel.text = num.ToString();
        // The label and MyPoint are updated together so the displayed value and the field agree.
        MyPoint = num;
    }

    /// <summary>
    /// 自分がもっているクーポン一覧情報にクーポン情報を追加し、次ページの追加情報として履歴に最初に追加
    /// </summary>
    /// <param name="add">追加するクーポン情報</param>
    public void AddMyCoupon( CouponData add )
    {
        if( m_MyCoupon == null ) {
            m_MyCoupon = new List<CouponData>();
        }

        if( m_MyHistory == null ) {
            m_MyHistory = new List<CouponData>();
        }

        // The number given is the owned count before insertion, so with 5 owned coupons the new
        // one gets 5. The same instance goes to the front of both lists.
        var data = new CouponData( CouponData.CouponType.Acquire, m_MyCoupon.Count, add );
        m_MyCoupon.Insert( 0, data );   // 今もっているクーポン一覧に最初に追加
        m_MyHistory.Insert( 0, data );
    }

    /// <summary>
    /// 自分がもっているクーポン一覧情報からクーポン情報を削除する
    /// </summary>
    /// <param name="data">削除するクーポン情報</param>
    public void SubMyCoupon( CouponData data )
    {
        // The same instance is removed from both lists, which matches what AddMyCoupon inserted.
        m_MyCoupon.Remove( data );
        m_MyHistory.Remove( data );
    }
    #endregion
}
