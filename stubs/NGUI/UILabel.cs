// Stand-in for NGUI's UILabel: keeps its text and style, measures text with NGUIText's plain metric; draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] int mMaxLineCount;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; Resize(); }
	}
	public int fontSize { get { return mFontSize; } set { mFontSize = value; Resize(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Resize(); } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }

	public Vector2 printedSize { get { UpdateNGUIText(); return NGUIText.CalculatePrintedSize(mText); } }

	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.regionWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : width;
		NGUIText.maxLines = mMaxLineCount;
	}

	public bool Wrap(string text, out string final)
	{
		UpdateNGUIText();
		return NGUIText.WrapText(text, out final);
	}

	void Resize()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		var size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
		height = Mathf.CeilToInt(size.y);
	}

	public override void MakePixelPerfect() { Resize(); }
}
