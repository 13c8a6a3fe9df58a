// Stand-in for UnityEngine.Time (Unity engine): game time, advanced by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		static double t, ut;
		internal static double timeAsDouble { get { return t; } }
		internal static double unscaledAsDouble { get { return ut; } }
		public static float time { get { return (float)t; } }
		public static float unscaledTime { get { return (float)ut; } }
		public static float realtimeSinceStartup { get { return (float)ut; } }
		static float dt = UnityStandIn.Engine.FrameTime;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } private set { dt = value; } }
		public static float unscaledDeltaTime { get; private set; } = UnityStandIn.Engine.FrameTime;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		internal static bool inFixed;
		public static int frameCount { get; private set; }

		internal static void Reset() { t = ut = 0; frameCount = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = UnityStandIn.Engine.FrameTime; fixedDeltaTime = 0.02f; }
		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
		}
		internal static void EndFrame() { t += deltaTime; ut += unscaledDeltaTime; }
	}
}
