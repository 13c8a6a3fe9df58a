using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Beltelio.Net.Http.Headers;


namespace Beltelio.Net.Http
{
	public sealed class HttpFormUrlEncodedContent : HttpContentBase
	{
		readonly Dictionary<string, string> _data = new Dictionary<string, string>();

		public HttpFormUrlEncodedContent()
		{
			Headers.ContentType = new HttpMediaTypeHeaderValue("application/x-www-form-urlencoded");
		}

		public IDictionary<string, string> Data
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
			return Encode(_data);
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
