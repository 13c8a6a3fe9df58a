using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;

using Beltelio.Net.Http.Headers;


namespace Beltelio.Net.Http
{
	public sealed class HttpFormUrlEncodedContent : HttpContentBase
	{
		// a key may stand more than once (Add appends, the indexer replaces), as a form's list fields do
		readonly NameValueCollection _data = new NameValueCollection();

		public HttpFormUrlEncodedContent()
		{
			Headers.ContentType = new HttpMediaTypeHeaderValue("application/x-www-form-urlencoded");
		}

		public NameValueCollection Data
		{
			get { return _data; }
		}

		public override byte[] ReadAsBytes()
		{
			return Encoding.UTF8.GetBytes(ReadAsString());
		}

		public override Stream ReadAsStream()
		{
			return new MemoryStream(ReadAsBytes(), false);
		}

		public override string ReadAsString()
		{
			var pairs = new List<KeyValuePair<string, string>>();
			foreach (string key in _data) {
				foreach (var value in _data.GetValues(key) ?? new string[] { null }) {
					pairs.Add(new KeyValuePair<string, string>(key, value));
				}
			}
			return Encode(pairs);
		}

		internal static string Encode(IEnumerable<KeyValuePair<string, string>> data)
		{
			var sb = new StringBuilder();

			foreach (var pair in data) {
				if (sb.Length > 0) {
					sb.Append('&');
				}

				sb.Append(Uri.EscapeDataString(pair.Key));
				sb.Append('=');
				sb.Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
			}

			return sb.ToString();
		}
	}
}
