// Stand-in for NGUI's UI2DSprite: a widget that keeps a Unity Sprite; draws nothing.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}
