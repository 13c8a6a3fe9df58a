// Stand-in for NGUI's UICamera: the last touch's data (a tap has no motion) and the camera the UI is seen through.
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

	void Awake() { var c = GetComponent<Camera>(); if (c != null) mCamera = c; }
}
