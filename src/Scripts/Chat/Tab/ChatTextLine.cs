/*
 * Text notifier line that fits the message into its label and fades the label together with the
 * line's alpha.
 */
using UnityEngine;
using Holoville.HOTween;

public class ChatTextLine : ChatBaseLine
{    
    private const int MIN_WIDTH = 150;
    
    [SerializeField]
    private UILabel m_Text;

    [SerializeField]
    private int m_LineBase = 33;

	[SerializeField]
	private int m_LineBaseMin = 24;

    [SerializeField]
    private float m_AnchorTop = 17f;

    [SerializeField]
    private float m_AnchorTopMin = 25f;

    [SerializeField]
    private int m_Count = 16;

    [SerializeField]
    private bool m_Wrap = true;

    public override void SetContent(string s)
    {
        // Messages shorter than m_Count characters sit lower and size freely. Longer ones are cut
        // to m_Count times the label's maxLineCount and broken into lines of m_Count. Example:
        // m_Count 16 with maxLineCount 2 keeps at most 32 characters, split into lines of 16.
        int l = s.Length;
        Vector3 pos = m_Text.transform.localPosition;
        if (l < m_Count)
        {
            pos.y = m_LineBaseMin;
			m_Text.overflowMethod = UILabel.Overflow.ResizeFreely;
            m_Text.text = s;
        }
        else
        {
            pos.y = m_LineBase;
            int c = m_Count * m_Text.maxLineCount;
            string r = s;
			if (l > c)
			{
				r = s.Substring(0, c);
			}
			m_Text.text = TextUtils.AutoReturn(r, m_Count, m_Wrap, ChatController.Instance.GetWrapKeys);
        }
        m_Text.transform.localPosition = pos;
    }

    protected override void UpdateAlpha()
    {
        base.UpdateAlpha();
        m_Text.alpha = Alpha;
    }
}
