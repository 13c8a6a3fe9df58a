/*
 * Image chat line: the content names the sprite, and the height is fixed at 180.
 */
using UnityEngine;

public class TalkImageLine : TalkBaseLine {

	[SerializeField]
	private UISprite m_Image;

	public override void SetContent (string s)
	{
		m_Image.spriteName = s;
		m_Image.MakePixelPerfect ();
	}

	public override int GetHeight ()
	{
		return 180;
	}
}
