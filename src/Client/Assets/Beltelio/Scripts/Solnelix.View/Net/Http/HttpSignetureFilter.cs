using System;
using System.Text;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;
using Beltelio.Util;
using Solnelix.Models;

namespace Solnelix.Net.Http
{
	// Signs each request: X-Signature = HMAC-SHA256 hex of "METHOD\npath?query\nbody\ntimestamp",
	// keyed with the player's token (the app key before sign-up).
	public sealed class HttpSignetureFilter : ChainedHttpFilter
	{
		public const string SignatureHeader = "X-Signature";
		public const string TimestampHeader = "X-Timestamp";
		private const string AppKey = "YOUR_APP_KEY";

		public HttpSignetureFilter(IHttpFilter innerFilter)
			: base(innerFilter)
		{ }

		public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			var session = SessionContext.Current as SolnelixSessionContext;
			var key = (session != null && !string.IsNullOrEmpty(session.Token)) ? session.Token : AppKey;
			var timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
			var body = request.Content != null ? Encoding.UTF8.GetString(request.Content.ReadAsBytes()) : string.Empty;
			var message = request.Method + "\n" + request.RequestUri.PathAndQuery + "\n" + body + "\n" + timestamp;

			request.Headers[TimestampHeader] = timestamp;
			request.Headers[SignatureHeader] = DigestUtill.HmacSha256Hex(message, key);
			return base.SendRequestAsync(request);
		}
	}
}
