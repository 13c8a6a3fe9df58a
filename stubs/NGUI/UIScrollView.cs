// Stand-in for NGUI's UIScrollView: moves its panel's content (transform and clip offset together) by drag amount or offset.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Unrestricted;
	public bool disableDragIfFits;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	public bool isDragging { get; private set; }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	Vector4 ClipRegion
	{
		get
		{
			if (panel != null) return panel.finalClipRegion;
			return new Vector4(0f, 0f, Screen.width, Screen.height);
		}
	}

	public bool shouldMoveVertically { get { return Mathf.RoundToInt(bounds.size.y - ClipRegion.w) > 0; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// 0,0 shows the top left of the content, 1,1 its bottom right.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		var b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		var clip = ClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
		if (updateScrollbars) UpdateScrollbars();
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, true); }

	public void UpdatePosition()
	{
		if (verticalScrollBar == null) return;
		SetDragAmount(0f, 0f, false);
		UpdateScrollbars();
	}

	public void UpdateScrollbars()
	{
		if (verticalScrollBar == null) return;
		var b = bounds;
		var clip = ClipRegion;
		float over = b.size.y - clip.w;
		verticalScrollBar.value = over > 0f ? (b.max.y - (clip.y + clip.w * 0.5f)) / over : 0f;
	}
}
