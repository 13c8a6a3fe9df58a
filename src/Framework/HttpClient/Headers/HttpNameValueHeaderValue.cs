using System;
using System.Collections.Generic;

using Beltelio.Net.Http.Internal;


namespace Beltelio.Net.Http.Headers
{
	public class HttpNameValueHeaderValue : ICloneable
	{
		public HttpNameValueHeaderValue(string name, string value)
		{
			if (!Lexer.IsValidToken(name)) throw new FormatException(name);

			Name = name;
			Value = value;
		}

		protected internal HttpNameValueHeaderValue(HttpNameValueHeaderValue source)
		{
			if (source == null) throw new ArgumentNullException("source");

			Name = source.Name;
			Value = source.Value;
		}

		HttpNameValueHeaderValue()
		{
		}

		public string Name { get; private set; }

		public string Value { get; set; }

		object ICloneable.Clone()
		{
			return new HttpNameValueHeaderValue(this);
		}

		public override bool Equals(object obj)
		{
			var other = obj as HttpNameValueHeaderValue;

			if (other == null || !string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase)) {
				return false;
			}

			return string.Equals(other.Value, Value, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			int hash = Name.ToLowerInvariant().GetHashCode();

			if (!string.IsNullOrEmpty(Value)) {
				hash ^= Value.ToLowerInvariant().GetHashCode();
			}

			return hash;
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(Value) ? Name : Name + "=" + Value;
		}

		internal static bool TryParseParameters(Lexer lexer, out List<HttpNameValueHeaderValue> result, out Token t)
		{
			var list = new List<HttpNameValueHeaderValue>();
			result = null;

			while (true) {
				var attr = lexer.Scan();

				if (attr != Token.Type.Token) {
					t = Token.Empty;
					return false;
				}

				string value = null;
				t = lexer.Scan();

				if (t == Token.Type.SeparatorEqual) {
					t = lexer.Scan();

					if (t != Token.Type.Token && t != Token.Type.QuotedString) {
						return false;
					}

					value = lexer.GetStringValue(t);
					t = lexer.Scan();
				}

				list.Add(new HttpNameValueHeaderValue { Name = lexer.GetStringValue(attr), Value = value });

				if (t == Token.Type.SeparatorSemicolon) {
					continue;
				}

				result = list;
				return true;
			}
		}
	}
}
