// Stand-in for UnityEngine.Input (Unity engine): no keys; one finger that the player (or a test) places and holds with
// mousePosition and mouseHeld: the mouse button and the one touch follow it, pressed or released in the frame where
// mouseHeld changed.
using System;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode { Escape = 27, Mouse0 = 323 }

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool mouseHeld;
		static bool heldLastFrame;
		internal static void EndFrame() { heldLastFrame = mouseHeld; }
		public static int touchCount { get { return mouseHeld ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { position = mousePosition };
		}
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !heldLastFrame; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonDown(0); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && !mouseHeld && heldLastFrame; }
	}
}
