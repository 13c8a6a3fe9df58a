// Stand-in for NGUI's UISpriteData: one sprite's rectangle, border and padding in an atlas.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}
