/*
 * Static helpers that check or convert HTTP header value text. Each nested class pairs a TryParse,
 * which reports failure through its bool result, with Check methods that throw instead. Token,
 * quoted-string and comment checks are decided by Lexer, and numbers are parsed with the invariant
 * culture. The Check methods share one failure rule: null gives ArgumentNullException, empty text
 * gives ArgumentException, and any other rejected text gives a FormatException that carries the
 * input.
 */
using System;
using System.Globalization;

namespace Beltelio.Net.Http.Internal
{
	static class Parser
	{
		public static class Token
		{
			public static bool TryParse(string input, out string result)
			{
				// Null is rejected here so it never reaches Lexer.IsValidToken.
				if (input != null && Lexer.IsValidToken(input))
				{
					result = input;
					return true;
				}

				result = null;
				return false;
			}

			public static void Check(string s)
			{
				if (s == null) { throw new ArgumentNullException(); }
				if (!Lexer.IsValidToken(s))
				{
					// Empty input is told apart from malformed input by the exception type.
					if (s.Length == 0) { throw new ArgumentException(); }
					else { throw new FormatException(s); }
				}
			}

			public static bool TryCheck(string s)
			{
				if (s == null) { return false; }

				return Lexer.IsValidToken(s);
			}

			public static void CheckQuotedString(string s)
			{
				if (s == null) { throw new ArgumentNullException(); }
				var lexer = new Lexer(s);
				var type = lexer.Scan(false);
				if (type == Beltelio.Net.Http.Internal.Token.Type.QuotedString)
				{
					// The input passes only if the quoted string is all of it: a second scan must
					// reach End, so any text after the closing quote fails.
					if (lexer.Scan(false) == Beltelio.Net.Http.Internal.Token.Type.End)
					{
						return;
					}
				}
				if (s.Length == 0) { throw new ArgumentException(); }
				else { throw new FormatException(s); }
			}

			public static void CheckComment(string s)
			{
				if (s == null) { throw new ArgumentNullException(); }
				var lexer = new Lexer(s);
				string comment;
				// Only the bool result matters here; the scanned comment text is discarded.
				if (!lexer.ScanCommentOptional(out comment))
				{
					if (s.Length == 0) { throw new ArgumentException(); }
					else { throw new FormatException(s); }
				}
			}
		}

		public static class DateTime
		{
			public static readonly Func<object, string> ToString = (l) =>
			{
				// The cast needs a boxed DateTimeOffset, and any other type throws
				// InvalidCastException. The "r" pattern gives the RFC 1123 form.
				return ((System.DateTimeOffset)l).ToString("r", CultureInfo.InvariantCulture);
			};

			public static bool TryParse(string input, out System.DateTimeOffset result)
			{
				return Lexer.TryGetDateValue(input, out result);
			}
		}

		public static class Int
		{
			public static bool TryParse(string input, out int result)
			{
				// NumberStyles.None accepts digits only: "42" parses, while "-1", "+1", " 42",
				// "1,000" and any value above int.MaxValue fail.
				return System.Int32.TryParse(input,
					System.Globalization.NumberStyles.None,
					System.Globalization.CultureInfo.InvariantCulture,
					out result);
			}
		}

		public static class Long
		{
			public static bool TryParse(string input, out long result)
			{
				return System.Int64.TryParse(input,
					System.Globalization.NumberStyles.None,
					System.Globalization.CultureInfo.InvariantCulture,
					out result);
			}
		}

		public static class MD5
		{
			public static readonly Func<object, string> ToString = (l) =>
			{
				return Convert.ToBase64String((byte[])l);
			};

			public static bool TryParse(string input, out byte[] result)
			{
				try
				{
					// Convert.FromBase64String throws on null or malformed Base64, and the catch
					// turns either case into false.
					result = Convert.FromBase64String(input);
					return true;
				}
				catch
				{
					result = null;
					return false;
				}
			}
		}

		public static class TimeSpanSeconds
		{
			public static bool TryParse(string input, out System.TimeSpan result)
			{
				int i;
				if (Parser.Int.TryParse(input,
					out i))
				{
					// Only whole seconds are accepted: "90" becomes 1 minute 30 seconds, while
					// negative or fractional text fails in Int.TryParse.
					result = System.TimeSpan.FromSeconds(i);
					return true;
				}
				else
				{
					result = System.TimeSpan.Zero;
					return false;
				}
			}
		}

		public static class Uri
		{
			public static bool TryParse(string input, out System.Uri result)
			{
				// RelativeOrAbsolute accepts relative references such as "/a/b" as well as
				// absolute URIs.
				return System.Uri.TryCreate(input, UriKind.RelativeOrAbsolute, out result);
			}

			public static void Check(string s)
			{
				if (s == null) { throw new ArgumentNullException(); }
				System.Uri result;
				if (!TryParse(s, out result))
				{
					if (s.Length == 0) { throw new ArgumentException(); }
					else { throw new FormatException(s); }
				}
			}
		}
	}
}
