using UnityEngine;

/// <summary>
/// 告知popupのメイン部分
/// </summary>
public class CampaignAnnouncePopupTable : MonoBehaviour
{
    [SerializeField]
    private UITable m_Table;
    /// <summary>
    /// キャンペーン名
    /// </summary>
    [SerializeField]
    private UILabel m_Message;

    [SerializeField]
    private NewCommonPopupButtons m_Buttons = null;

    /// <summary>
    /// 横3つPrefab
    /// </summary>
    [SerializeField]
    private GameObject m_Short= null;
    /// <summary>
    /// 横2つPrefab
    /// </summary>
    [SerializeField]
    private GameObject m_Long= null;
    /// <summary>
    /// 横3つコントローラ
    /// </summary>
    [SerializeField]
    private CampaignAnnouncePopupList m_List1 = null;
    /// <summary>
    /// 横2つコントローラ
    /// </summary>
    [SerializeField]
    private CampaignAnnouncePopupList m_List2 = null;

    // 現在扱っているコントローラ
    private CampaignAnnouncePopupList m_List;

    // Use this for initialization
    void Start()
    {
    	
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 告知ポップアップ
    /// </summary>
    /// <param name="settings"></param>
    public void SetData(CampaignAnnouncePopupSettings settings, object data)
    {
        // With null settings, m_List stays unset, so ReleaseAtlas later does nothing.
        if (settings == null)
        {
            return;
        }
        m_Message.text = settings.Content;

        int hPopupNum = settings.Count;
        // A Count of 3 or more picks m_Long and m_List2. Any Count of 2 or less, including 0 or a
        // negative value, picks m_Short and m_List1.
        if ( hPopupNum > 2 )
        {
            m_Short.SetActive(false);
            m_Long.SetActive(true);
            m_List = m_List2;
        }
        else
        {
            m_Short.SetActive(true);
            m_Long.SetActive(false);
            m_List = m_List1;
        }

        // The list ignores this count and sizes itself from the data's "List" entry.
        m_List.SetData (hPopupNum, data);

        m_Buttons.SetData(settings.Buttons);
        // Repositioned last, after the message, cells and buttons have all been set.
        m_Table.Reposition ();
        m_Table.repositionNow = true;
    }

    /// <summary>
    /// アトラスを開放
    /// </summary>
    public void ReleaseAtlas()
    {
        // Null until SetData has chosen a list.
        if (m_List == null)
        {
            return;
        }
        m_List.ReleaseAtlas ();
    }
}
