// Stand-in for UnityEngine.GUI and GUIUtility (Unity engine): immediate-mode GUI that draws nothing and is never pressed; the copy buffer is kept in memory.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
