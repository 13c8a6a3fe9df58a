/*
 * Builds HTTP requests and hands them to a single IHttpFilter, by default the Unity WWW filter.
 * The GET convenience methods chain onto GetAsync with Reduce, reading the response content on
 * success and passing the failure on as a faulted operation otherwise. DefaultRequestHeaders are
 * applied both when a request is created here and again when any request is sent.
 */
using System;
using System.IO;

using Beltelio.Net.Http.Headers;
using Beltelio.Net.Http.Filters;


namespace Beltelio.Net.Http
{
	public sealed class HttpClient : IDisposable
	{
		readonly IHttpFilter _filter;
		readonly HttpRequestHeaderCollection _defaultRequestHeaders;


		/// <summary>
		/// That filter accepts only GET and POST, so PutAsync and DeleteAsync throw
		/// NotSupportedException with it.
		/// </summary>
		public HttpClient()
			: this(new HttpUnityBaseProtocolFilter())
		{
		}

		public HttpClient(IHttpFilter filter)
		{
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			_filter = filter;
			_defaultRequestHeaders = new HttpRequestHeaderCollection();
		}

		public HttpRequestHeaderCollection DefaultRequestHeaders
		{
			get { return _defaultRequestHeaders; }
		}

		public TimeSpan Timeout
		{
			get { return _filter.Timeout; }
			// The timeout lives on the filter, so it is shared with anything else using the same
			// filter instance.
			set { _filter.Timeout = value; }
		}

		public Operation<HttpResponseMessage> GetAsync(Uri uri)
		{
			var request = CreateRequest(uri, HttpMethod.Get);
			return SendRequestAsync(request);
		}

		public Operation<byte[]> GetBytesAsync(Uri uri)
		{
			return GetAsync(uri)
				.Reduce<Operation<HttpResponseMessage>, byte[]>(get => {
					if (get.Success) {
						return get.Result.Content.ReadAsBytesAsync();
					} else {
						return Operation<byte[]>.Fault(get.Exception);
					}
				});
		}

		public Operation<Stream> GetStreamAsync(Uri uri)
		{
			return GetAsync(uri)
				.Reduce<Operation<HttpResponseMessage>, Stream>(get => {
					if (get.Success) {
						return get.Result.Content.ReadAsStreamAsync();
					} else {
						return Operation<Stream>.Fault(get.Exception);
					}
				});
		}

		public Operation<string> GetStringAsync(Uri uri)
		{
			return GetAsync(uri)
				.Reduce<Operation<HttpResponseMessage>, string>(get => {
					if (get.Success) {
						return get.Result.Content.ReadAsStringAsync();
					} else {
						return Operation<string>.Fault(get.Exception);
					}
				});
		}

		public Operation<HttpResponseMessage> PostAsync(Uri uri, IHttpContent content)
		{
			var request = CreateRequest(uri, HttpMethod.Post);
			request.Content = content;
			return SendRequestAsync(request);
		}

		public Operation<HttpResponseMessage> PutAsync(Uri uri, IHttpContent content)
		{
			var request = CreateRequest(uri, HttpMethod.Put);
			request.Content = content;
			return SendRequestAsync(request);
		}

		public Operation<HttpResponseMessage> DeleteAsync(Uri uri)
		{
			var request = CreateRequest(uri, HttpMethod.Delete);
			return SendRequestAsync(request);
		}

		public Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			if (DefaultRequestHeaders.Count > 0) {
				foreach (var header in DefaultRequestHeaders) {
					// Only missing headers are added, so headers already set on the request win
					// over defaults; this also covers requests not built by CreateRequest.
					if (!request.Headers.ContainsKey(header.Key)) {
						request.Headers.Add(header.Key, header.Value);
					}
				}
			}

			return _filter.SendRequestAsync(request);
		}

		public HttpRequestMessage CreateRequest(Uri uri, HttpMethod method)
		{
			var request = new HttpRequestMessage(method, uri);

			foreach (var key in _defaultRequestHeaders.Keys) {
				// The defaults are copied now, though SendRequestAsync still adds any default
				// added later that the request lacks.
				request.Headers[key] = _defaultRequestHeaders[key];
			}

			return request;
		}

		public void Dispose()
		{
			// Disposing the client disposes the filter, which for the default filter cancels
			// requests still pending.
			_filter.Dispose();
		}
	}
}
