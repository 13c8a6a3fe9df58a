/*
 * Manages one chat tab header. It stores the text and image stamp lists for its tab, switches its
 * icon between a text label and a stamp sprite, and shows selected or unselected art. Clicks
 * arrive through OnClick, which runs whatever OnClickCallBack the owning tab controller has set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatTabHeaderController : MonoBehaviour
{
	/* Public attribute */
	public Action OnClickCallBack;

	/* Private attribute */
    [SerializeField]
    private UISprite m_Background;

    [SerializeField]
    private UISprite m_Line;

    [SerializeField]
    private GameObject m_TextMode;

    [SerializeField]
    private UISprite m_StampMode;

    [SerializeField]
    private string m_StampModePrefix;

    private List<string> m_TextContent;
    
    private List<string> m_ImageContent;

	/* Private method */

    private void Start()
	{		
        // Text mode is the default when both icons exist; stamp mode is used only when there is no
        // text icon.
        if (m_TextMode != null)
        {
            SwitchToTextMode();
        }
        else if (m_StampMode != null)
        {
            SwitchToStampMode();
        }
    }
    
    public List<string> GetTextContent()
    {
        return m_TextContent;
    }

    public List<string> GetImageContent()
    {
        return m_ImageContent;
    }

    /// <summary>
    /// Stores the list by reference; the tab controller hands it to the stamp list on click.
    /// </summary>
    public void SetTextContent(List<string> content)
    {
        m_TextContent = content;
    }

    public void SetImageContent(List<string> content)
    {
        m_ImageContent = content;
    }

    public void SwitchToStampMode()
    {
        if (m_StampMode != null)
        {
            m_StampMode.gameObject.SetActive(true);
        }
        if (m_TextMode != null)
        {
            m_TextMode.SetActive(false);
        }
    }

    public void SwitchToTextMode()
    {
        if (m_StampMode != null)
        {
            m_StampMode.gameObject.SetActive(false);
        }
        if (m_TextMode != null)
        {
            m_TextMode.SetActive(true);
        }
    }
    
    public void OnClick()
    {
		if (OnClickCallBack != null)
		{
			OnClickCallBack ();
		}
    }
    
    /// <summary>
    /// A selected tab shows its background and hides its divider line; an unselected tab does the
    /// reverse.
    /// </summary>
    public void SetSelect(bool select)
	{
		if (select)
		{
            m_Background.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(false);
            // The stamp sprite name is the prefix plus "_on" or "_off", updated only while the
            // stamp icon is active. MakePixelPerfect resizes the sprite to fit the new image.
            if (m_StampMode != null && m_StampMode.gameObject.activeSelf)
            {
                m_StampMode.spriteName = m_StampModePrefix + "_on";
                m_StampMode.MakePixelPerfect();
            }
		}
		else
		{
            m_Background.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(true);
            if (m_StampMode != null && m_StampMode.gameObject.activeSelf)
            {
                m_StampMode.spriteName = m_StampModePrefix + "_off";
                m_StampMode.MakePixelPerfect();
            }
		}
	}
}
