/*
 * Drives a row of chat tab headers and the stamp list beneath them, in either text mode or image
 * mode. Start wires each header's click callback. A click records the tab, marks it alone as
 * selected and fills the active list from that header's stored content, passing onClickButton to
 * every stamp. Headers get their content from SetTextStampForTabs or SetImageStampForTabs. The Set
 * methods at the end forward to a LogTabController on the content parent when one is there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatTabController : MonoBehaviour
{
    /* Private attribute */
    [SerializeField]
	private GameObject m_TextContentParent;

	[SerializeField]
	private ListTextStampController m_TextContent;

	[SerializeField]
	private GameObject m_ImageContentParent;

	[SerializeField]
	private ListImageStampController m_ImageContent;

	[SerializeField]
	private GameObject m_ContentParent;

	[SerializeField]
	private GameObject m_Arrow;

	[SerializeField]
	private UIButton m_PrevArrow;

	[SerializeField]
	private UIButton m_NextArrow;

    public ChatTabHeaderController[] Tabs;

    private bool m_IsTextMode;

    private int m_CurrentTab;

    private bool m_FirstTimeShow = true;

    private Action _onClickButton;
    /// <summary>
    /// Read when a tab is clicked, so a value assigned later applies from the next click.
    /// </summary>
    public Action onClickButton
    {
        set
        {
            _onClickButton = value;
        }
        get
        {
            return _onClickButton;
        }
    }

    /* Private method */

    private void Start()
	{
		// Both lists start active; the first ShowContent call leaves only the one for the current
		// mode.
		if (m_TextContentParent != null)
		{
			m_TextContentParent.SetActive(true);
		}

		if (m_ImageContentParent != null)
		{
			m_ImageContentParent.SetActive(true);
		}
			
		if (m_Arrow != null)
		{
			m_Arrow.SetActive(false);
		}

        for (int i = 0; i < Tabs.Length; i++)
        {
            // Copied so each delegate captures its own tab index rather than the shared loop
            // variable.
            int index = i;
            
            Tabs[i].OnClickCallBack = delegate
			{
                // The select sound plays only when the tab actually changes.
                if(m_CurrentTab != index)
                {
                    //SEの再生
                    SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
                }

				m_CurrentTab = index;
				SetAllTabItemOff();
				Tabs[index].SetSelect(true);
				if (m_IsTextMode)
				{
					m_TextContent.SetStamp (Tabs [index].GetTextContent (), onClickButton, null);
				}
				else
				{
					m_ImageContent.SetStamp (Tabs [index].GetImageContent (), onClickButton, GlobalUIController.Instance.GetAtlas (GlobalUIController.Atlas.ChatImage));
				}
			};
        }
    }

    public void ShowContent(bool isShow)
    {
		m_ContentParent.SetActive(isShow);

		// The first showing selects tab 0, which runs its click callback and loads its stamps.
		if (m_FirstTimeShow)
		{
			m_CurrentTab = 0;
			Tabs[0].OnClick ();
			m_FirstTimeShow = false;

			if (m_TextContentParent != null)
			{
				m_TextContentParent.SetActive(m_IsTextMode);
			}
			if (m_ImageContentParent != null)
			{
				m_ImageContentParent.SetActive(!m_IsTextMode);
			}
		}
    }

    public void SetTextStampForTabs(List<List<string>> content)
    {
        // content needs at least Tabs.Length lists; entry i goes to tab i. The image variant below
        // works the same way.
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SetTextContent(content[i]);
        }        
    }

    public void SetImageStampForTabs(List<List<string>> content)
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SetImageContent(content[i]);
        }        
    }

    public void SwitchToTextMode()
    {
        m_IsTextMode = true;

		if (m_TextContentParent != null)
		{
			m_TextContentParent.SetActive(true);
		}
		if (m_ImageContentParent != null)
		{
			m_ImageContentParent.SetActive (false);
		}

        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SwitchToTextMode();
        }

        // Text mode always opens on the fourth tab, so at least four tabs are required.
        m_CurrentTab = 3;
        Tabs[m_CurrentTab].OnClick();
    }

    public void SwitchToImageMode()
    {
        m_IsTextMode = false;

		if (m_TextContentParent != null)
		{
			m_TextContentParent.SetActive(false);
		}
		if (m_ImageContentParent != null)
		{
			m_ImageContentParent.SetActive(true);
		}
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SwitchToStampMode();            
        }
        // Image mode keeps the current tab and reloads it with image content.
        Tabs[m_CurrentTab].OnClick();
    }

    public void SetAllTabItemOff()
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SetSelect(false);
        }
    }

	/// <summary>
	/// Sets the flag both lists read in CreatePage to decide whether a single page shows its pager.
	/// </summary>
	public void ShowPager(bool enable)
	{
		if (m_TextContent != null)
		{
			m_TextContent.IsPageEnable = enable;
		}
		if (m_ImageContent != null)
		{
			m_ImageContent.IsPageEnable = enable;
		}
	}

	public void SetRoom()
	{
		// Does nothing when the content parent has no LogTabController; the three methods below
		// behave the same way.
		LogTabController logTab = m_ContentParent.GetComponent<LogTabController>();
		if (logTab == null)
		{
			return;
		}
		logTab.SetRoom();
	}

	public void SetTarget(PartnerData data)
	{
		LogTabController logTab = m_ContentParent.GetComponent<LogTabController>();
		if (logTab == null)
		{
			return;
		}
		logTab.SetTarget(data);
	}

	public void SetTargetGroup()
	{
		LogTabController logTab = m_ContentParent.GetComponent<LogTabController>();
		if (logTab == null)
		{
			return;
		}
		logTab.SetTargetGroup();
	}

	public void SetCircle()
	{
		LogTabController logTab = m_ContentParent.GetComponent<LogTabController>();
		if (logTab == null)
		{
			return;
		}
		logTab.SetCircle();
	}
}
