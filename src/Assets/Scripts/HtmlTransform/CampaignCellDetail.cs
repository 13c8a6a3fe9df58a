/*
 * Lower panel of a campaign cell that holds the detail text, an OK button and an optional URL
 * button. SetData fills these, positions the text block from its line count and repositions both
 * grids. It also clears m_CheckLength so that the next Update runs CheckLength once, to decide
 * whether the text needs scrolling. Button presses are passed on through onClick and onClickURL.
 */
using UnityEngine;
using System;
using Beltelio;

/// <summary>
/// キャンペーン下段表示
/// </summary>
public class CampaignCellDetail : MonoBehaviour
{
    [SerializeField]
	private UIGrid m_TextGrid;
    [SerializeField]
    private UIGrid m_ButtonGrid;
    [SerializeField]
	private UIButton m_OKButton;
    [SerializeField]
	private UILabel m_OKLabel;
    [SerializeField]
	private UIScrollView m_TextScroll;

    [SerializeField]
    private float m_OffsetStart = -10f;
    [SerializeField]
    private float m_OffsetY = -22f;
    [SerializeField]
    private float m_OffsetLimit = -142f;
    [SerializeField]
    private UILabel m_Detail;
    /// <summary>
    /// Reset to false by every SetData call, so each new content gets exactly one length check in
    /// Update.
    /// </summary>
    private bool m_CheckLength;
    [SerializeField]
    private Transform m_OffsetBase;

    [SerializeField]
    private UIButton m_URLButton;
    private string m_URL;

    public Action onClick;
    public Action<string> onClickURL;

    private void Start()
    {
    }

    private void Update()
    {
        // 初回に文章の長さチェック
        if(!m_CheckLength)
        {
            CheckLength();
        }
    }

    // 内容のセット
    public void SetData(bool have, bool enable, string button, string detail, string url)
    {
        m_OKLabel.text = button;
        m_OKButton.isEnabled = enable;
        // 説明
        if(m_Detail != null)
        {
            m_Detail.text = detail;
        }

        m_CheckLength = false;

        // URL
        m_URL = url;
        // Null, empty or one-character URLs hide the URL button.
        if(m_URL == null || m_URL.Length <= 1)
        {
            m_URLButton.gameObject.SetActive(false);
        }
        else
        {
            m_URLButton.gameObject.SetActive(true);
        }

        // オフセット調整
        SetOffset();
        m_TextGrid.Reposition();
        m_TextGrid.repositionNow = true;
        m_ButtonGrid.Reposition();
        m_ButtonGrid.repositionNow = true;
    }

    // OKボタンの有効化
    public void EnableOKButton(bool enable)
    {
        m_OKButton.isEnabled = enable;
    }

    // クーポンに応募＆使う
    public void OnClickOK()
    {
        if(onClick != null)
        {
            onClick();
        }
    }

    // URLが押された
    public void OnClickURL()
    {
        if(onClickURL != null)
        {
            onClickURL(m_URL);
        }
    }

    // リンクが押された
    public void OnClickLink()
    {
    }

    // 説明文の位置調整
    private void SetOffset()
    {
        if(m_Detail == null)
        {
            return;
        }
        int size = m_Detail.fontSize;
        // The label height divided by the font size gives a line count, e.g. a height of 60 with
        // size 20 gives 3 lines, so move = -10 + (-22 × 2) = -54.
        float height = m_Detail.localSize.y / size;
        int lap = Mathf.RoundToInt(height);
        float move = m_OffsetStart;
        if(lap > 1)
        {
            move += m_OffsetY * (lap - 1);
        }
        // The sign of m_OffsetLimit sets which direction gets clamped: with -142, eight lines
        // (-164) stop at -142. A limit of zero turns clamping off.
        if(m_OffsetLimit < 0 && move < m_OffsetLimit)
        {
            move = m_OffsetLimit;
        }
        if(m_OffsetLimit > 0 && move > m_OffsetLimit)
        {
            move = m_OffsetLimit;
        }
        Vector3 pos = m_OffsetBase.localPosition;
        pos.y = move;
        m_OffsetBase.localPosition = pos;
    }

    // 説明文がスクロールバーをこえているか
    private void CheckLength()
    {
        if(m_TextScroll != null)
        {
            // Scrolling, the scroll bar and the text's collider are enabled together, and only
            // when the content overflows the scroll view vertically.
            bool move = m_TextScroll.shouldMoveVertically;
            m_TextScroll.enabled = move;
            m_TextScroll.verticalScrollBar.gameObject.SetActive(move);
            BoxCollider c = m_Detail.GetComponent<BoxCollider>();
            if(c != null)
            {
                c.enabled = move;
            }
        }
        m_CheckLength = true;
    }
}
