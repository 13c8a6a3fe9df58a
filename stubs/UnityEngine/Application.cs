// Stand-in for UnityEngine.Application (Unity engine): platform facts, data folders, scene loading, URLs.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string persistent, cache;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }	// the game's Android build
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string dataPath { get { return Path.Combine(UnityStandIn.Engine.SourceRoot ?? Directory.GetCurrentDirectory(), "src"); } }
		public static string persistentDataPath { get { return persistent ?? (persistent = TempDir("persistent")); } }
		public static string temporaryCachePath { get { return cache ?? (cache = TempDir("cache")); } }
		static string TempDir(string name)
		{
			var d = Path.Combine(Path.GetTempPath(), "unity-standin-" + System.Environment.ProcessId, name);
			Directory.CreateDirectory(d);
			return d;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); UnityStandIn.Engine.QuitRequested = true; }

		public static void LoadLevel(string name) { UnityStandIn.Engine.LoadScene(false); }
		public static void LoadLevelAdditive(string name) { UnityStandIn.Engine.LoadScene(true); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { LoadLevelAdditive(name); return new AsyncOperation(); }
	}
}
