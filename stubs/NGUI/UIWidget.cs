// Stand-in for NGUI's UIWidget: keeps colour, alpha, depth, size and pivot; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
	public Vector2 pivotOffset { get { int p = (int)mPivot; return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public bool isVisible
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy || mColor.a < 0.001f) return false;
			for (var t = transform.parent; t != null; t = t.parent)
			{
				var p = t.GetComponent<UIPanel>();
				if (p != null && p.alpha < 0.001f) return false;
			}
			return true;
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public void SetRect(float x, float y, float w, float h)
	{
		width = Mathf.RoundToInt(w);
		height = Mathf.RoundToInt(h);
		var po = pivotOffset;
		transform.localPosition = new Vector3(x + w * po.x, y + h * po.y, transform.localPosition.z);
	}

	public virtual void MakePixelPerfect() { }
}
