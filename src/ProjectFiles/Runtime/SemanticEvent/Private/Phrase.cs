/*
 * Holds the words of a phrase. ParsePhrase reads only the first child statement and keeps the
 * content of its Word tokens in order, skipping other token types.
 */
using System;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class Phrase
	{
		string[] _words;

		public Phrase()
		{
		}

		public System.Collections.Generic.IList<string> Words
		{
			// Stays null until ParsePhrase finds a child statement.
			get { return _words; }
		}

		internal void ParsePhrase(Statement stmt)
		{
			foreach (var elem in stmt.Children)
			{
				var s = elem as Statement;
				if (s != null)
				{
					var list = new System.Collections.Generic.List<string>();
					// The foreach casts every child to Token, so a child of any other type throws
					// InvalidCastException.
					foreach (Token token in s.Children)
					{
						if (token.Type == TokenType.Word)
						{
							list.Add(token.Content);
						}
					}
					_words = list.ToArray();
					break;
				}
			}
		}

		public override string ToString()
		{
			return string.Join(" ", _words);
		}
	}
}
