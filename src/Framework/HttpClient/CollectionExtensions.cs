using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Beltelio.Net.Http.Headers;


// In Beltelio.Net.Http (not .Internal) so that callers in Beltelio.Net.Http.* find it before System.Collections.Generic's.
namespace Beltelio.Net.Http
{
	static class CollectionExtensions
	{
		public static bool SequenceEqual<TSource>(this List<TSource> first, List<TSource> second)
		{
			if (first == null) {
				return second == null || second.Count == 0;
			}

			if (second == null) {
				return first.Count == 0;
			}

			return Enumerable.SequenceEqual(first, second);
		}

		public static void SetValue(this List<HttpNameValueHeaderValue> parameters, string key, string value)
		{
			for (int i = 0; i < parameters.Count; ++i) {
				if (string.Equals(parameters[i].Name, key, StringComparison.OrdinalIgnoreCase)) {
					if (value == null) {
						parameters.RemoveAt(i);
					} else {
						parameters[i].Value = value;
					}

					return;
				}
			}

			if (!string.IsNullOrEmpty(value)) {
				parameters.Add(new HttpNameValueHeaderValue(key, value));
			}
		}

		public static string ToString(List<HttpNameValueHeaderValue> parameters)
		{
			if (parameters == null || parameters.Count == 0) {
				return null;
			}

			var sb = new StringBuilder();

			foreach (var p in parameters) {
				sb.Append("; ");
				sb.Append(p.ToString());
			}

			return sb.ToString();
		}
	}
}
