using System;

using Beltelio.Net.Http.Headers;


namespace Beltelio.Net.Http
{
	public sealed class HttpRequestMessage : IDisposable
	{
		readonly HttpRequestHeaderCollection _headers = new HttpRequestHeaderCollection();

		public HttpRequestMessage(HttpMethod method, Uri requestUri)
		{
			if (method == null) throw new ArgumentNullException("method");
			if (requestUri == null) throw new ArgumentNullException("requestUri");

			Method = method;
			RequestUri = requestUri;
		}

		public HttpMethod Method { get; private set; }

		public Uri RequestUri { get; private set; }

		public IHttpContent Content { get; set; }

		public HttpRequestHeaderCollection Headers
		{
			get { return _headers; }
		}

		public void Dispose()
		{
			if (Content != null) {
				Content.Dispose();
				Content = null;
			}
		}

		public override string ToString()
		{
			return Method + " " + RequestUri;
		}
	}
}
