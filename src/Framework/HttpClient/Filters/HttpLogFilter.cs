using System;

using UnityEngine;


namespace Beltelio.Net.Http.Filters
{
	// Writes each request and the status of its response to the log.
	public sealed class HttpLogFilter : ChainedHttpFilter
	{
		public HttpLogFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{
		}

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			Debug.Log("[HTTP] " + request);

			return base.SendRequestAsync(request).OnCompleted(op => {
				if (op.Success) {
					Debug.Log("[HTTP] " + request + " -> " + op.Result);
				} else {
					Debug.LogWarning("[HTTP] " + request + " failed: " + (op.Exception != null ? op.Exception.Message : op.Status.ToString()));
				}
			});
		}
	}
}
