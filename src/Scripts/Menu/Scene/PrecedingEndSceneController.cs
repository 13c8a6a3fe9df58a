/*
 * Scene page that, on start, triggers a random action on the NPC manager and sets the tips label
 * to the SR PrereleaseEndGuide string. OnSiteTap opens the SR WebSite URL through
 * Application.OpenURL.
 */
using UnityEngine;
using ZendeTra;
using Solnelix;
using Solnelix.Models;

public class PrecedingEndSceneController : TorlaNorPage
{
    #region Inspector
    [SerializeField]
    private UILabel m_Title = null;

    [SerializeField]
    private UILabel m_Tips = null;

    [SerializeField]
    private DownloadNPCManager m_NPCManager = null;
    #endregion Inspector


    protected override void Initialize()
    {
    }

    protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
    {
    }

    void Start()
    {
        m_NPCManager.RamdomAction();

        m_Tips.text = Solnelix.SR.PrereleaseEndGuide;
    }

    public void OnSiteTap()
    {
        Application.OpenURL(Solnelix.SR.WebSite);
    }
}
