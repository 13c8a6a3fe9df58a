// Stand-in for UnityEngine.Debug (Unity engine): log lines go to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string level, object message)
		{
			Console.WriteLine(level == null ? Str(message) : level + ": " + Str(message));
		}
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Write(null, message); }
		public static void Log(object message, Object context) { Write(null, message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { UnityStandIn.Engine.Report(exception); }
		public static void LogException(Exception exception, Object context) { UnityStandIn.Engine.Report(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
