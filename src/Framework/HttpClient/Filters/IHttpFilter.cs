using System;


namespace Beltelio.Net.Http.Filters
{
	public interface IHttpFilter : IDisposable
	{
		TimeSpan Timeout { get; set; }

		Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request);
	}
}
