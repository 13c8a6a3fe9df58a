// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): a plain player with no ad network, so no ad is ready and
// Show reports Failed, unless a test sets ShowResultForTest: then an ad is ready and Show reports that result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static ShowResult? ShowResultForTest;

		public static bool IsReady(string placementId) { return ShowResultForTest.HasValue; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResultForTest ?? ShowResult.Failed);
		}
	}
}
