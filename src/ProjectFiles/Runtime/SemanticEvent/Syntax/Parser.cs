using System;

namespace Beltelio.SemanticEvent.Syntax
{
	/// <summary>
	/// Parses behaviors, one sentence each:
	///   behavior := when events , actions [ . ] | actions when events [ . ]
	///   events   := phrase { or phrase },  actions := phrase { and phrase },  phrase := word { word }
	/// e.g. "when game start, show players" or "show quiz and' try answer when begin answering."
	/// </summary>
	static class Parser
	{
		public static Statement Parse(TokenStream stream)
		{
			var root = new Statement(StatementType.Root);
			while (!stream.IsEnd)
			{
				if (IsToken(stream.Peek(), TokenType.Terminator, null))
				{
					stream.Read();
					continue;
				}
				root.Children.Add(ParseBehavior(stream));
			}
			return root;
		}

		static Statement ParseBehavior(TokenStream stream)
		{
			var behavior = new Statement(StatementType.SemanticBehavior);
			Statement actions;
			if (Accept(stream, TokenType.Keyword, "when"))
			{
				behavior.Children.Add(ParseList(stream, StatementType.EventList, "or"));
				Expect(stream, TokenType.Separator, ",");
				actions = ParseList(stream, StatementType.ActionList, "and");
			}
			else
			{
				actions = ParseList(stream, StatementType.ActionList, "and");
				Expect(stream, TokenType.Keyword, "when");
				behavior.Children.Add(ParseList(stream, StatementType.EventList, "or"));
			}
			behavior.Children.Add(actions);

			if (!stream.IsEnd)
			{
				Expect(stream, TokenType.Terminator, null);
			}
			return behavior;
		}

		static Statement ParseList(TokenStream stream, StatementType type, string separator)
		{
			var list = new Statement(type);
			do
			{
				list.Children.Add(type == StatementType.EventList
					? Wrap(StatementType.Event, Wrap(StatementType.EventReference, ParsePhrase(stream)))
					: Wrap(StatementType.ActionReference, ParsePhrase(stream)));
			}
			while (Accept(stream, TokenType.Keyword, separator));
			return list;
		}

		static Statement ParsePhrase(TokenStream stream)
		{
			var phrase = new Statement(StatementType.Phrase);
			while (IsToken(stream.Peek(), TokenType.Word, null))
			{
				phrase.Children.Add(stream.Read());
			}
			if (phrase.Children.Count == 0)
			{
				throw Unexpected(stream.Peek(), "a phrase");
			}
			return phrase;
		}

		static Statement Wrap(StatementType type, Statement child)
		{
			var statement = new Statement(type);
			statement.Children.Add(child);
			return statement;
		}

		static bool IsToken(Token token, TokenType type, string content)
		{
			return token != null && token.Type == type && (content == null || token.Content == content);
		}

		static bool Accept(TokenStream stream, TokenType type, string content)
		{
			if (IsToken(stream.Peek(), type, content))
			{
				stream.Read();
				return true;
			}
			return false;
		}

		static void Expect(TokenStream stream, TokenType type, string content)
		{
			if (!Accept(stream, type, content))
			{
				throw Unexpected(stream.Peek(), content != null ? "'" + content + "'" : type.ToString());
			}
		}

		static FormatException Unexpected(Token token, string expected)
		{
			return new FormatException(string.Format("Expected {0} but found {1}.",
				expected, token != null ? token.ToString() : "the end"));
		}
	}
}
