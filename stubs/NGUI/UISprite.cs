// Stand-in for NGUI's UISprite: keeps its atlas, sprite name and fill; draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	public override void MakePixelPerfect()
	{
		var sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sd != null) SetDimensions(sd.width, sd.height);
	}
}
