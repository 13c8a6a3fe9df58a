// Stand-in for UnityEngine.Screen (Unity engine): a fixed portrait phone screen of 640 x 1136 pixels.
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait = 1 }

	public sealed class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get { return 326f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
