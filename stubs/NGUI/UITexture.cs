// Stand-in for NGUI's UITexture: keeps its texture, fill and flip; draws nothing.
using UnityEngine;

public class UITexture : UIWidget
{
	Texture mTexture;
	[SerializeField] float mFillAmount = 1f;
	[SerializeField] bool mInvert;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }

	public override void MakePixelPerfect()
	{
		if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
	}
}
