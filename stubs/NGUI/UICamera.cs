// Stand-in for NGUI's UICamera: the last touch's data (a tap has no motion) and the camera the UI is seen through; the
// finger's events as NGUI sends them to the nearest collider under it: OnPress(true) when pressed, OnDragStart and
// OnDrag(delta) as it moves held, OnDragEnd, OnPress(false) and (when it did not move) OnClick when released.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
	}

	static Camera mCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector2 lastTouchPosition;

	public static Camera currentCamera { get { return mCamera != null ? mCamera : Camera.main; } }

	GameObject mPressed;
	bool mDragged;

	void Awake() { var c = GetComponent<Camera>(); if (c != null) mCamera = c; }

	void Update()
	{
		if (currentCamera == null || currentCamera.gameObject != gameObject) return;
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			lastTouchPosition = pos;
			var hits = Physics.RaycastAll(currentCamera.ScreenPointToRay(pos));
			mPressed = hits.Length > 0 ? hits[0].collider.gameObject : null;
			mDragged = false;
			if (mPressed != null) mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (mPressed != null && Input.GetMouseButton(0))
		{
			if (pos == lastTouchPosition) return;
			if (!mDragged) mPressed.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			mDragged = true;
			currentTouch.delta = pos - lastTouchPosition;
			lastTouchPosition = pos;
			mPressed.SendMessage("OnDrag", currentTouch.delta, SendMessageOptions.DontRequireReceiver);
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
}
