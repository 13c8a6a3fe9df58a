using System;

using Beltelio.Net.Http.Headers;


namespace Beltelio.Net.Http
{
	public sealed class HttpResponseMessage : IDisposable
	{
		readonly HttpResponseHeaderCollection _headers = new HttpResponseHeaderCollection();

		public HttpResponseMessage()
		{
		}

		public HttpResponseHeaderCollection Headers
		{
			get { return _headers; }
		}

		public HttpRequestMessage RequestMessage { get; set; }

		public HttpResponseMessageSource Source { get; set; }

		public HttpStatusCode StatusCode { get; set; }

		public string ReasonPhrase { get; set; }

		public IHttpContent Content { get; set; }

		public void Dispose()
		{
			if (Content != null) {
				Content.Dispose();
				Content = null;
			}
		}

		public override string ToString()
		{
			return (int)StatusCode + " " + ReasonPhrase;
		}
	}
}
