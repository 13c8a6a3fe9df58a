using System;
using System.Globalization;


namespace Beltelio.Net.Http.Internal
{
	// The header-value scanner of RFC 2616 (tokens, quoted strings, separators and comments).
	sealed class Lexer
	{
		const string Separators = "()<>@,;:\\\"/[]?={} \t";

		static readonly string[] _sDateFormats = {
			"r",
			"dddd, dd'-'MMM'-'yy HH:mm:ss 'GMT'",
			"ddd MMM d HH:mm:ss yyyy",
			"d MMM yy H:m:s",
			"ddd, d MMM yyyy H:m:s zzz",
		};

		readonly string _s;
		int _pos;

		public Lexer(string stream)
		{
			_s = stream ?? string.Empty;
		}

		public int Position
		{
			get { return _pos; }
			set { _pos = value; }
		}

		static bool IsTokenChar(char ch)
		{
			return ch > 32 && ch < 127 && Separators.IndexOf(ch) < 0;
		}

		public static bool IsValidToken(string input)
		{
			if (string.IsNullOrEmpty(input)) {
				return false;
			}

			foreach (char ch in input) {
				if (!IsTokenChar(ch)) {
					return false;
				}
			}

			return true;
		}

		public static bool TryGetDateValue(string text, out DateTimeOffset value)
		{
			if (!string.IsNullOrEmpty(text) && text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"') {
				text = text.Substring(1, text.Length - 2);
			}

			return DateTimeOffset.TryParseExact(text, _sDateFormats, CultureInfo.InvariantCulture,
				DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeUniversal, out value);
		}

		public string GetStringValue(Token token)
		{
			return _s.Substring(token.StartPosition, token.EndPosition - token.StartPosition);
		}

		void SkipWhiteSpace()
		{
			while (_pos < _s.Length && char.IsWhiteSpace(_s[_pos])) {
				++_pos;
			}
		}

		public bool ScanCommentOptional(out string value)
		{
			value = null;
			SkipWhiteSpace();

			if (_pos >= _s.Length || _s[_pos] != '(') {
				return false;
			}

			int start = _pos;
			int depth = 0;

			while (_pos < _s.Length) {
				char ch = _s[_pos++];

				if (ch == '\\') {
					++_pos;
				} else if (ch == '(') {
					++depth;
				} else if (ch == ')' && --depth == 0) {
					value = _s.Substring(start, _pos - start);
					SkipWhiteSpace();
					return _pos >= _s.Length;
				}
			}

			return false;
		}

		public Token Scan(bool recognizeDash = false)
		{
			SkipWhiteSpace();

			int start = _pos;

			if (_pos >= _s.Length) {
				return new Token(Token.Type.End, start, start);
			}

			char ch = _s[_pos++];

			switch (ch) {
				case '=':
					return new Token(Token.Type.SeparatorEqual, start, _pos);
				case ';':
					return new Token(Token.Type.SeparatorSemicolon, start, _pos);
				case '/':
					return new Token(Token.Type.SeparatorSlash, start, _pos);
				case ',':
					return new Token(Token.Type.SeparatorComma, start, _pos);
				case '(':
					return new Token(Token.Type.OpenParens, start, _pos);
				case '-':
					if (recognizeDash) {
						return new Token(Token.Type.SeparatorDash, start, _pos);
					}
					break;
				case '"':
					while (_pos < _s.Length) {
						ch = _s[_pos++];

						if (ch == '\\') {
							++_pos;
						} else if (ch == '"') {
							return new Token(Token.Type.QuotedString, start, _pos);
						}
					}

					return new Token(Token.Type.Error, start, _pos);
			}

			if (!IsTokenChar(ch)) {
				return new Token(Token.Type.Error, start, _pos);
			}

			while (_pos < _s.Length && IsTokenChar(_s[_pos]) && !(recognizeDash && _s[_pos] == '-')) {
				++_pos;
			}

			return new Token(Token.Type.Token, start, _pos);
		}
	}
}
