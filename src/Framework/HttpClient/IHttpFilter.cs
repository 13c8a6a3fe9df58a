using System;


namespace Beltelio.Net.Http
{
	public interface IHttpFilter : IDisposable
	{
		TimeSpan Timeout { get; set; }

		Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request);
	}
}
