/*
 * Checks for new asset data with VersionChecker, asks the player to confirm the download size,
 * downloads the asset bundles through ResourceManager while a slider, tips and NPC animations run,
 * and then navigates to the scene type passed in. Update steps through m_Phase: 0 to 2 check and
 * confirm, 10 to 12 request and wait, 20 saves and starts the NPC celebration, and 99 handles the
 * case with nothing to download. Navigation happens in WaitLoad, which is started by OnFinish
 * either from phase 99 or from DownloadNPCManager's onFinish once every NPC has finished. Phases
 * 78 to 80 are a path used only when m_debug is set.
 */
using UnityEngine;
using System.Collections;
using Beltelio.UI;
using Solnelix;

public class DataDownloadSceneController : ZendeTra.TorlaNorPage {
    [SerializeField]
    private TipsController m_Tips;
    [SerializeField]
    private DownloadNPCManager m_NPCManager;
    [SerializeField]
    private UISlider m_Slider;

    /// <summary>
    /// Scene to open when downloading is done. It comes from a bare Type parameter, or from the
    /// "Type" entry of a dictionary parameter.
    /// </summary>
    private System.Type m_NextSceneType;

    private VersionChecker m_Checker;
    /// <summary>
    /// Step of the Update state machine. Values with no case, such as 3, leave the scene idle until
    /// a callback changes the value.
    /// </summary>
    private int m_Phase;
    /// <summary>
    /// Number of downloads queued right after all requests are made; this is the base for the
    /// slider's progress.
    /// </summary>
    private int m_Max;
    private float m_Now;

    /// <summary>
    /// When true, WaitLoad navigates with the extra argument 1.
    /// </summary>
    private bool m_IsConfirm;

    bool m_debug = false;

    protected override void Initialize () {
        m_Checker = new VersionChecker();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e) {
        var next = e.Parameter as System.Type;

        if (next == null) {
            // Both "Type" and "Confirm" must be present, because the dictionary indexer throws on
            // a missing key. Confirm counts only as a boxed int other than 0; a missing value or a
            // value of another type gives false.
            var dic = e.Parameter as System.Collections.Generic.Dictionary<string, object>;
            if (dic != null)
            {
                m_NextSceneType = dic["Type"] as System.Type;
                int? has_confirm = dic["Confirm"] as int?;
                if (!has_confirm.HasValue || has_confirm.Value == 0)
                {
                    m_IsConfirm = false;
                }
                else{
                    m_IsConfirm = true;
                }
            }
        }
        else
        {
            m_NextSceneType = next;
            m_IsConfirm = false;
        }

    }
	
	// Use this for initialization
	private void Start () {
        // The callback is set here so that DownloadNPCManager can start navigation once the
        // celebration animations end.
        m_NPCManager.onFinish = OnFinish;
        m_Slider.value = 0.0f;

		m_Phase = 0;
        m_Now = 0.0f;
	}

    protected override void Update()
    {
        switch( m_Phase ) {
            case 0:
            m_Checker.Init();
            m_Phase++;
            break;
            case 1:
            // Check returns false while the version check is pending, so phase 1 repeats every
            // frame until it completes.
            if( !m_Checker.Check() ) {
                break;
            }

            Debug.Log("RequestFiles : " + m_Checker.req_file.list.Count);

            // The confirmation popup is shown only when a download is flagged and its size is
            // positive; otherwise the scene skips straight to phase 99.
            if ( m_Checker.isDownLoad && m_Checker.req_file.file_size > 0) {
                m_Phase++;
            }
            else
            {
                if (m_debug)
                {
                    m_Phase = 78;
                }
                else
                {
                    m_Phase = 99;
                }
            }
            break;

            case 2:
            if( LoadingController.Instance != null ) {
                LoadingController.Instance.HideBigLoading();
            }
            Solnelix.LoadingLite.Hide();
            // The phase then becomes 3, which has no case, so Update waits until FinishPopup sets
            // phase 10.
            CreateConfirmPopup();
            m_Phase++;
            break;
            //ダウンロードボタン処理
            case 10:

            // Clears Unity's asset bundle cache before the new bundles are requested.
            Caching.CleanCache();

            for(int i = 0; i < m_Checker.req_file.list.Count; i++) {
                ResourceManager.Instance.RequestDownLoad(m_Checker.req_file.list[i].path, true, EResDataType.ASSET_BUNDLE);
            }

            m_Max = ResourceManager.Instance.getDownloadCount();

            m_Phase++;
            break;

            case 11:
            // If ResourceManager queued nothing, the scene finishes as if there were no download.
            if( m_Max != 0 ) {
                //NPCの走るアニメ開始
                m_NPCManager.RamdomAction();

                //tipsの表示開始
                m_Tips.Enable(true);

                m_Phase++;
            } else {
                if (m_debug)
                {
                    m_Phase = 79;
                }
                else
                {
                    m_Phase = 99;
                }
            }      
            break;

            case 12:
            // The slider is updated every frame until ResourceManager reports that all downloads
            // are done.
            UpdateSlider();
            if( !ResourceManager.Instance.isDownloaded() ) {
                break;
            }
            Debug.Log("------------------------------------------------");
            Debug.Log("DownLoadEnd");

            if (m_debug)
            {
                m_Phase = 80;
            }
            else
            {
                m_Phase = 20;
            }
            break;

            case 20:
            // The version is saved only after a complete download. The phase then parks at 100,
            // and navigation waits for the NPC callback.
            m_Checker.Save();
            m_Tips.Enable(false);

            m_NPCManager.Finished();

            m_Phase = 100;  
            break;

            // Debug path: it hides the loading UI and starts the NPC and tip display without
            // downloading, then stops at 80.
            case 78:
            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.HideBigLoading();
            }
            Solnelix.LoadingLite.Hide();
            m_Phase++;
            break;

            case 79:
            m_NPCManager.RamdomAction();
            m_Tips.Enable(true);

            m_Phase++;

            break;

            //ダウンロードなし
            case 99:
            // The pending navigation is cancelled before OnFinish starts its own navigation to the
            // next scene.
            NavigationHelper.Instance.Cancel();
            OnFinish();
            
            m_Phase++;
            break;

            //何もしない
            case 80:
            case 100:
            break;
        }
    }

    private void UpdateSlider() {
        // Returning early when m_Max is zero avoids dividing by zero.
        if( m_Max == 0 ) {
            return;
        }

        int max = ResourceManager.Instance.getDownloadCount();
        // Progress is (m_Max − remaining) / m_Max; for example, with 8 queued and 2 left, 6 / 8
        // gives 0.75. If more downloads are queued than m_Max, the difference is negative and the
        // value is set to 1.
        float mm = m_Max - max;

        m_Now = mm / m_Max;

        if( mm < 0.0f ) {
            m_Now = 1.0f;
        }

        m_Slider.value = m_Now;
    }

    private IEnumerator WaitLoad() {
        // ローディング開始.
        GlobalUIController.Instance.InitLoad();

        if (LoadingController.Instance != null)
        {
            LoadingController.Instance.ShowBigLoading();
        }

        // Yields one frame at a time until the global UI load reports that it has ended, and only
        // then navigates.
        while (!GlobalUIController.Instance.IsInitLoadEnd())
        {
            yield return null;
        }

        if (m_IsConfirm)
        {
            NavigationHelper.Instance.Navigate(m_NextSceneType, 1);
        }
        else
        {
            NavigationHelper.Instance.Navigate(m_NextSceneType);
        }
    }
    private void OnFinish() {
        // The coroutine is started by name, so the string must match the WaitLoad method.
        StartCoroutine("WaitLoad");
    }

    private void CreateConfirmPopup() {
        float mb = 1024f * 1024f;
        // Converts bytes to megabytes with up to two decimals; for example, 5,767,168 bytes /
        // 1,048,576 gives "5.5MB".
        float size = m_Checker.req_file.file_size / mb;
        string title = SR.DataDownloadTitle;
        string msg = SR.DataDownloadMsg((string.Format("{0:0.##}MB", size)));

        var buttons = new System.Collections.Generic.List<NewCommonPopupButton.ButtonInfo>();

        NewCommonPopupButton.ButtonInfo btn_decide = new NewCommonPopupButton.ButtonInfo("OK",NewCommonPopupButton.BGType.Decide);
		buttons.Add(btn_decide);

        NewCommonPopupSettings settings = new NewCommonPopupSettings () {
            Icon = NewCommonPopupIcons.IconType.None,
            Title = title,
            Content = msg,
            Buttons = buttons
        };

        PopUp.CreateNewCommonPopup(settings, null,FinishPopup);
    }

    private void FinishPopup(int select) {
        // Index 0 is the only button, OK, which starts the download at phase 10. Any other index
        // returns to the title scene.
        if (select == 0) {
            m_Phase = 10;
            return;
        }

        NavigationHelper.Instance.Navigate(typeof(ZendeTra.TitleSceneController));
    }

    private void DeleteFolder() {
        ResourceManager.Instance.DeleteDirectory();
    }
}
