// Stand-in for UnityEngine.Time (Unity engine): game time, advanced by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		static double t, ut;
		internal static double timeAsDouble { get { return t; } }
		public static float time { get { return (float)t; } }
		public static float unscaledTime { get { return (float)ut; } }
		public static float realtimeSinceStartup { get { return (float)ut; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Reset() { t = ut = 0; frameCount = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = 0f; fixedDeltaTime = 0.02f; }
		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
		}
		internal static void EndFrame() { t += deltaTime; ut += unscaledDeltaTime; }
	}
}
