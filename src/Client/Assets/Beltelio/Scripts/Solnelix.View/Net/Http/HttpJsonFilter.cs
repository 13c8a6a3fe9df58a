/*
 * Once the inner filter returns, replaces the response content with an HttpJsonContent around it
 * (UTF-8). This lets readers such as HttpClientExtensions deserialize the body.
 */
using Beltelio;
using Beltelio.Diagnostics;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;

namespace Solnelix.Net.Http
{
	public class HttpJsonFilter : ChainedHttpFilter
	{
		public HttpJsonFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{ }

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			return base.SendRequestAsync(request)
				.ContinueWith(op =>
				{
					op.Result.Content = new HttpJsonContent(op.Result.Content);
				});
		}
	}
}
