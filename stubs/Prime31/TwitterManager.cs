// Stand-in for Prime31.TwitterManager (Prime31 Twitter plug-in): the plug-in's request result events, raised by the stand-in requests.
using System;

namespace Prime31
{
	public static class TwitterManager
	{
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		internal static void RequestFailed(string error)
		{
			var handler = requestDidFailEvent;
			if (handler != null) handler(error);
		}
	}
}
