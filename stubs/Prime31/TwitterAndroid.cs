// Stand-in for Prime31.TwitterAndroid (Prime31 Twitter plug-in): no Twitter API is reached, so each request fails at once.
using System.Collections.Generic;

namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void performRequest(string methodType, string path, Dictionary<string, string> parameters)
		{
			TwitterManager.RequestFailed("no connection to the Twitter API: " + methodType + " " + path);
		}
	}
}
