using System;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;
using Solnelix.Models;

namespace Solnelix.Net.Http
{
	// Carries the signed-in session: sends its id with each request, takes a new one from the response.
	public sealed class HttpSessionFilter : ChainedHttpFilter
	{
		public const string SessionIdHeader = "X-Session-Id";

		public HttpSessionFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{ }

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			var session = SessionContext.Current as SolnelixSessionContext;
			if (session != null && !string.IsNullOrEmpty(session.SessionId))
				request.Headers[SessionIdHeader] = session.SessionId;

			return base.SendRequestAsync(request)
				.ContinueWith(op =>
				{
					string sessionId;
					if (session != null && op.Result.Headers.TryGetValue(SessionIdHeader, out sessionId) && !string.IsNullOrEmpty(sessionId))
						session.SetSessionId(sessionId);
				});
		}
	}
}
