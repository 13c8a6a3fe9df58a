/*
 * Shows the maintenance screen. A scheduled flag comes from the navigation parameter or, when
 * there is none, from a coin flip. Start hides the chat and bottom UI, closes popups and fills the
 * span label, then requests the maintenance message. When the request succeeds, the parsed rich
 * text becomes cells in a table view; when it fails, a default message label is shown. Either way
 * the NPC walks or runs and the loading indicators are hidden, so they stay up until the request
 * completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Beltelio.UI;
using Solnelix;

public class MaintenanceSceneController : ZendeTra.TorlaNorPage {

    [SerializeField]
    private UILabel m_Span;
    [SerializeField]
    private NotificationDetailTableView m_NotificationMessage;
    [SerializeField]
    private GameObject m_DefaultMessageObject;
    [SerializeField]
    private UILabel m_DefaultMessageLabel;
    [SerializeField]
    private NPC m_NPC;

    [SerializeField]
    private UIButton m_Banner;
    [SerializeField]
    private UITexture m_BannerTex;

    private bool m_OnSchedule;

    protected override void Initialize () {
    }

    protected override void OnNavigatedTo(NavigationEventArgs e) {
        if( e.Parameter != null ) {
            // The parameter must be a boxed bool; any other type makes the cast throw.
            m_OnSchedule = (bool)e.Parameter;
        } else {
            // Range(0, 2) returns 0 or 1, so each state is equally likely.
            int r = UnityEngine.Random.Range(0, 2);
            if( r == 0 ) {
                m_OnSchedule = false;
            } else {
                m_OnSchedule = true;
            }
        }
    }

    // Use this for initialization
    void Start () {
        ChatController.Instance.Show(false);
        GlobalUIController.Instance.HideTopGroup(false);
        GlobalUIController.Instance.HideBottomGroup(true);

        PopUp.CloseAll();
        if( m_Span != null ) {

            //停止時間がわからないので、現在時刻
            if( m_OnSchedule ) {
                DateTime now = DateTime.Now;
                // The current time fills both ends of the span, with the day name in the current
                // culture. The label is deactivated right afterwards in both cases.
                string nowS = now.ToString("MM/dd (ddd) HH:mm");
                m_Span.text = string.Format("{0}～{1}", nowS, nowS);
            } else {
                m_Span.text = string.Empty;
            }
            m_Span.gameObject.SetActive(false);
        }

        //動的なメッセージ表示
        Solnelix.Models.AppModel.Instance.GetMaintenanceMessage().OnCompleted(x => {
                if( x.Success ) {
                    List<FAQWebViewData> CellData = new List<FAQWebViewData>();

                    Solnelix.Models.Run[] texts = Solnelix.Models.RichText.Parse(x.Result);
                    // Each run becomes a cell of the matching type. Run types not listed in the
                    // switch add no cell.
                    foreach (var run in texts) {
                        switch (run.Type) {
                            case Solnelix.Models.RichContentType.GameItem: {
                                NotiGameItemData cData = new NotiGameItemData(FAQWebViewData.FAQElementType.GameItem, run, run.ItemType);
                                CellData.Add(cData);
                            }
                            break;

                            case Solnelix.Models.RichContentType.Image: {
                                NotiImgData imgData = new NotiImgData(FAQWebViewData.FAQElementType.Image, run.ImageName);
                                CellData.Add(imgData);
                            }
                            break;

                            case Solnelix.Models.RichContentType.Link: {
                                NotiButtonData btnData = new NotiButtonData(FAQWebViewData.FAQElementType.Button, run.Text, run.LinkUri);
                                CellData.Add(btnData);
                            }
                            break;

                            case Solnelix.Models.RichContentType.PlainText: {
                                FAQTextData textData = new FAQTextData(FAQWebViewData.FAQElementType.Text, run.Text);
                                CellData.Add(textData);
                            }
                            break;
                        }
                    }
                    // The table is activated before ReloadData, which also performs its
                    // initialization.
                    m_NotificationMessage.gameObject.SetActive(true);

                    //初期化までおこなってくれる
                    m_NotificationMessage.ReloadData(CellData);
                }else{

                    //通信出来なかったので、デフォルト表示(既存データ)
                    m_DefaultMessageLabel.text = SR.MaintenaceMessage;
                    m_DefaultMessageObject.SetActive(true);
                }
                
                string[] names = new string[1];
                // The walk animation is used for a scheduled maintenance and the run animation
                // otherwise.
                if( m_OnSchedule ) {
                    names[0] = "WalkAnime";
                } else {
                    names[0] = "RunAnime";
                }
                m_NPC.PlayAnime( names );

                if( m_Banner != null ) {
                    m_Banner.gameObject.SetActive( false );
                }

                //ロード終了
                LoadingController.Instance.HideBigLoading();
                Solnelix.LoadingLite.Hide();
            });
    }

    /// <summary>
    /// Button handler that opens the website through MainMenuTableViewController.
    /// </summary>
    public void OnClickWeb() {
        MainMenuTableViewController.JumpToWeb();
    }
}
