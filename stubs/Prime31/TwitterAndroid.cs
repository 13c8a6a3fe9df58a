// Stand-in for Prime31.TwitterAndroid (Prime31 Twitter plug-in): no Twitter API is reached, so requests send nothing.
using System.Collections.Generic;

namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void performRequest(string methodType, string path, Dictionary<string, string> parameters)
		{
		}
	}
}
