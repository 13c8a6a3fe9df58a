// Stand-in for UnityEngine.SystemInfo (Unity engine): a fixed, plain device description.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef01234567"; } }
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string operatingSystem { get { return "StandIn OS 1.0"; } }
		public static int processorCount { get { return 2; } }
	}
}
