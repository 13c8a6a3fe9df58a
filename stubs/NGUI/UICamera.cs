// Stand-in for NGUI's UICamera: the last touch's data (a tap has no motion) and the camera the UI is seen through; the
// finger's events as NGUI sends them to the nearest collider under it (a 3D ray's, or for a 2D event type the 2D collider
// under it): OnPress(true) when pressed, OnDragStart and OnDrag(delta) as it moves held, OnDragOver to the pressed object
// as the drag starts and to each other it passes over, OnDragEnd, OnPress(false) and (when it did not move) OnClick when
// released.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
	}

	public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

	// which colliders the events go to
	public EventType eventType = EventType.UI_3D;

	static Camera mCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector2 lastTouchPosition;

	public static Camera currentCamera { get { return mCamera != null ? mCamera : Camera.main; } }

	GameObject mPressed, mOver;
	bool mDragged;

	void Awake() { var c = GetComponent<Camera>(); if (c != null) mCamera = c; }

	void Update()
	{
		if (currentCamera == null || currentCamera.gameObject != gameObject) return;
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			lastTouchPosition = pos;
			mPressed = mOver = Under(pos);
			mDragged = false;
			if (mPressed != null) mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (mPressed != null && Input.GetMouseButton(0))
		{
			if (pos == lastTouchPosition) return;
			if (!mDragged) mPressed.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			if (!mDragged) mPressed.SendMessage("OnDragOver", SendMessageOptions.DontRequireReceiver);
			mDragged = true;
			currentTouch.delta = pos - lastTouchPosition;
			lastTouchPosition = pos;
			mPressed.SendMessage("OnDrag", currentTouch.delta, SendMessageOptions.DontRequireReceiver);
			var over = Under(pos);
			if (over != mOver && over != null) over.SendMessage("OnDragOver", SendMessageOptions.DontRequireReceiver);
			mOver = over;
		}
		else if (mPressed != null)
		{
			var go = mPressed;
			mPressed = null;
			if (mDragged) go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (!mDragged) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// the object under the finger: the nearest 3D collider on the ray, or the 2D collider at the point
	GameObject Under(Vector2 pos)
	{
		if (eventType == EventType.World_2D || eventType == EventType.UI_2D)
		{
			var c = Physics2D.OverlapPoint(currentCamera.ScreenToWorldPoint(pos));
			return c != null ? c.gameObject : null;
		}
		var hits = Physics.RaycastAll(currentCamera.ScreenPointToRay(pos));
		return hits.Length > 0 ? hits[0].collider.gameObject : null;
	}
}
