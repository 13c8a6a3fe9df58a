// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode GUI that draws nothing and is never pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}
}
