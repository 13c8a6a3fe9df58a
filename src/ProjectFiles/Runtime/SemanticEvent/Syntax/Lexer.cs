using System.Collections.Generic;

namespace Beltelio.SemanticEvent.Syntax
{
	/// <summary>
	/// Splits a behavior source into tokens: words (letters, digits, _ ' -), the keywords when, and, or (a word written
	/// with a trailing ' such as and' stays a word), the separator , and the terminators . and ;.
	/// '#' starts a comment to the end of the line.
	/// </summary>
	static class Lexer
	{
		static readonly HashSet<string> _sKeywords = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase) { "when", "and", "or" };

		public static List<Token> Scan(string source)
		{
			var tokens = new List<Token>();
			int i = 0;
			while (i < source.Length)
			{
				char c = source[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (c == '#')
				{
					while (i < source.Length && source[i] != '\n')
					{
						i++;
					}
				}
				else if (c == ',')
				{
					tokens.Add(new Token(TokenType.Separator, c.ToString(), i++));
				}
				else if (c == ';' || c == '.')
				{
					tokens.Add(new Token(TokenType.Terminator, c.ToString(), i++));
				}
				else if (IsWordChar(c))
				{
					int start = i;
					while (i < source.Length && IsWordChar(source[i]))
					{
						i++;
					}
					var word = source.Substring(start, i - start);
					tokens.Add(_sKeywords.Contains(word)
						? new Token(TokenType.Keyword, word.ToLowerInvariant(), start)
						: new Token(TokenType.Word, word, start));
				}
				else
				{
					throw new System.FormatException(string.Format("Unexpected character '{0}' at {1}.", c, i));
				}
			}
			return tokens;
		}

		static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '\'' || c == '-';
		}
	}
}
