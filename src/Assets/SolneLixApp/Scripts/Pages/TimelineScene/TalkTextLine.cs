/*
 * Text chat line: the background is the text height plus 48, and the line height adds 30 more.
 */
using UnityEngine;

public class TalkTextLine : TalkBaseLine {

	[SerializeField]
	private UILabel m_Text;
	[SerializeField]
	private UISprite m_TextBG;

	public override void SetContent (string s)
	{
		m_Text.text = s;
		m_TextBG.height = m_Text.height + 48;
	}

	public override int GetHeight ()
	{
		return m_TextBG.height + 30;
	}
}
