using System;
using System.Collections.Generic;


namespace Beltelio.Net.Http
{
	public sealed class HttpQueryString
	{
		readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public HttpQueryString()
		{
		}

		public string this[string key]
		{
			get
			{
				string value;
				return _values.TryGetValue(key, out value) ? value : null;
			}

			set { _values[key] = value; }
		}

		public int Count
		{
			get { return _values.Count; }
		}

		public Uri AppendToUri(Uri uri)
		{
			if (uri == null) throw new ArgumentNullException("uri");

			if (_values.Count == 0) {
				return uri;
			}

			var text = uri.OriginalString;
			var separator = text.IndexOf('?') < 0 ? "?" : "&";

			return new Uri(text + separator + ToString(), uri.IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative);
		}

		public override string ToString()
		{
			return HttpFormUrlEncodedContent.Encode(_values);
		}
	}
}
