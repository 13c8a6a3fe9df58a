// Stand-in for NGUI's UISpriteData: one sprite's rectangle, border and padding in an atlas.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public void CopyFrom(UISpriteData sd)
	{
		if (sd == null) return;
		name = sd.name;
		x = sd.x; y = sd.y; width = sd.width; height = sd.height;
		borderLeft = sd.borderLeft; borderRight = sd.borderRight; borderTop = sd.borderTop; borderBottom = sd.borderBottom;
		paddingLeft = sd.paddingLeft; paddingRight = sd.paddingRight; paddingTop = sd.paddingTop; paddingBottom = sd.paddingBottom;
	}
}
