using System;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;

namespace Solnelix.Net.Http
{
	// Sends a request again while it fails and RetryContext.Current agrees to retry.
	public sealed class HttpRetryFilter : ChainedHttpFilter
	{
		public HttpRetryFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{ }

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			return base.SendRequestAsync(request)
				.Reduce<Operation<HttpResponseMessage>, HttpResponseMessage>(send =>
				{
					if (send.Success && send.Result.StatusCode == HttpStatusCode.Ok)
						return send;

					return RetryContext.Current.RequestRetry(request)
						.Reduce<Operation<bool>, HttpResponseMessage>(retry =>
						{
							if (retry.Success && retry.Result)
								return SendRequestAsync(request);
							return send;
						});
				});
		}
	}
}
