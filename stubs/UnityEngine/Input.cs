// Stand-in for UnityEngine.Input (Unity engine): no touches or keys; one pointer that a test (or the player) places and
// holds with mousePosition and mouseHeld, as a finger would: pressed or released in the frame where mouseHeld changed.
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
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !heldLastFrame; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonDown(0); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && !mouseHeld && heldLastFrame; }
	}
}
