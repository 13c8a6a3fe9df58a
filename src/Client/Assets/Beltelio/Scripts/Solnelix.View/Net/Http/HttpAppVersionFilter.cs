/*
 * An HTTP filter that stamps every request passing through it with the client version header, then
 * hands the request to the inner filter unchanged.
 */
using System;
using Beltelio;
using Beltelio.Diagnostics;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;

namespace Solnelix.Net.Http
{
	public sealed class HttpAppVersionFilter : ChainedHttpFilter
	{
		private readonly HttpQueryString _queryString = new HttpQueryString();

		public HttpAppVersionFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{ }

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			// The indexer assignment replaces any X-App-Version value already on the request. The
			// version text comes from ClientVersion.ToString(3).
			request.Headers["X-App-Version"] = VersionContext.Current.ClientVersion.ToString(3);
			return base.SendRequestAsync(request);
		}

		private string NewConnectionId()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
