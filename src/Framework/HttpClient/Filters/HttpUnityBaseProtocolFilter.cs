/*
 * Sends GET and POST requests through Unity's WWW class, running each as a coroutine through
 * ScriptRunner that reports progress on every step and turns the finished WWW into an
 * HttpResponseMessage. Request and content headers are merged into one HeaderDictionary before the
 * WWW is built. Each request's CancellationToken is kept in a shared list so that Dispose can
 * cancel, and thereby dispose, every WWW still in flight; the coroutine takes its token out of
 * that list when it ends.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Beltelio.Net.Http.Internal;
using Beltelio.Net.Http.Headers;

using Beltelio.Diagnostics;

using Regex = System.Text.RegularExpressions.Regex;
using Match = System.Text.RegularExpressions.Match;


namespace Beltelio.Net.Http.Filters
{
	public sealed class HttpUnityBaseProtocolFilter : IHttpFilter
	{
		/// <summary>
		/// Splits a WWW error string into leading digits and the text after them, e.g. "404 Not
		/// Found" gives code 404 and reason "Not Found".
		/// </summary>
		static readonly Regex _sStatusPattern = new Regex(@"(?<code>\d+)\s+(?<reason>.+)");


		sealed class WwwContent : HttpContentBase
		{
			readonly WWW _www;
			byte[] _bytes;


			public WwwContent(WWW www)
			{
				Dbg.Assert(www != null && www.isDone, "WWW should be done.");
				_www = www;
				// The bytes are read once here, after the download is done, and every Read method
				// serves this same array.
				_bytes = _www.bytes;
			}

			public override byte[] ReadAsBytes()
			{
				return _bytes;
			}

			public override Stream ReadAsStream()
			{
				return new MemoryStream(_bytes, false);
			}

			public override string ReadAsString()
			{
				return System.Text.Encoding.UTF8.GetString(_bytes);
			}

			public override void Dispose()
			{
				_www.Dispose();
				base.Dispose();
			}
		}


		readonly List<CancellationToken> _pendingRequests = new List<CancellationToken>();

		public HttpUnityBaseProtocolFilter()
		{
			Timeout = TimeSpan.FromSeconds(100);
		}

		public TimeSpan Timeout { get; set; }

		public void Dispose()
		{
			foreach (CancellationToken token in _pendingRequests)
				token.Cancel();
			_pendingRequests.Clear();
		}

		public Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			if (request.Method != HttpMethod.Get && request.Method != HttpMethod.Post)
				throw new NotSupportedException("Only GET and POST method is supported.");

			if (!request.RequestUri.IsAbsoluteUri)
				throw new ArgumentException("Request URI must not be a relative URI.");

			var headers = GetHeaders(request);
			var url = Uri.EscapeUriString(request.RequestUri.ToString());
			WWW www;

			if (request.Method == HttpMethod.Get) {
				www = new WWW(url, null, headers);
			} else {
				byte[] postData;

				var content = request.Content;

				if (content != null) {
					postData = content.ReadAsBytes();
				} else {
					postData = new byte[0];
				}

				www = new WWW(url, postData, headers);
			}

			// The WWW has already been given the headers, so they are freed right after it is
			// built.
			headers.Free();

			var ct = new CancellationToken();
			_pendingRequests.Add(ct);
			
			return ScriptRunner.Run<HttpResponseMessage>(GetResponse(request, www, ct));
		}

		IEnumerator GetResponse(HttpRequestMessage request, WWW www, CancellationToken ct)
		{
			// Cancelling the token disposes the WWW, and the next step then throws from
			// ThrowIfCancellationRequested.
			ct.Register(() => { www.Dispose(); });
			try {

			float startTime = Time.realtimeSinceStartup;

			while (!www.isDone) {
				ct.ThrowIfCancellationRequested();

				// Elapsed time comes from realtimeSinceStartup and Timeout is read on every step,
				// so a timeout changed mid-request applies to that request.
				if (TimeSpan.FromSeconds(Time.realtimeSinceStartup - startTime) > Timeout) {
					www.Dispose();
					throw new TimeoutException("Request timeout: " + request.RequestUri);
				}

				yield return new Progress(www.progress);
			}

			var response = new HttpResponseMessage();

			foreach (var header in www.responseHeaders) {
				response.Headers[header.Key] = header.Value;
			}

			response.RequestMessage = request;
			response.Source = HttpResponseMessageSource.Network;

			// A null error is reported as 200 OK, and only this path sets Content.
			if (www.error == null) {
				response.StatusCode = HttpStatusCode.Ok;
				response.ReasonPhrase = "OK";
				response.Content = new WwwContent(www);
			} else {
				var m = _sStatusPattern.Match(www.error);

				if (m.Success) {
					response.StatusCode = (HttpStatusCode)int.Parse(m.Groups["code"].Value);
					response.ReasonPhrase = m.Groups["reason"].Value;
				} else {
					// An error without a leading status code faults the operation instead of
					// producing a response.
					throw new System.Net.WebException(www.error);
				}
			}

			_pendingRequests.Remove(ct);
			yield return response;
			} finally {
				_pendingRequests.Remove(ct);
			}
		}

		static HeaderDictionary GetHeaders(HttpRequestMessage request)
		{
			var headers = HeaderDictionary.Create();

			foreach (var name in request.Headers.Keys) {
				headers[name] = request.Headers[name];
			}

			// Content headers are copied after request headers, so a name present in both takes
			// the content header's value.
			if (request.Content != null) {
				foreach (var name in request.Content.Headers.Keys) {
					headers[name] = request.Content.Headers[name];
				}
			}

			return headers;
		}
	}
}
