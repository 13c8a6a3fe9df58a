using System;

namespace Beltelio.SemanticEvent.Syntax
{
	/// <summary>
	/// Parses behaviors:
	///   behavior := ON event { | event } DO action { , action } [ ; ]
	///   event    := phrase | LEAVE phrase [ TO phrase ] | ENTER phrase [ FROM phrase ]
	///   action   := phrase,  phrase := word { word }
	/// e.g. "ON game start | ENTER answering FROM selecting DO show question, start timer;"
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
			Expect(stream, TokenType.Keyword, "ON");
			var behavior = new Statement(StatementType.SemanticBehavior);

			var events = new Statement(StatementType.EventList);
			do
			{
				events.Children.Add(ParseEvent(stream));
			}
			while (Accept(stream, TokenType.Separator, "|"));
			behavior.Children.Add(events);

			Expect(stream, TokenType.Keyword, "DO");
			var actions = new Statement(StatementType.ActionList);
			do
			{
				actions.Children.Add(Wrap(StatementType.ActionReference, ParsePhrase(stream)));
			}
			while (Accept(stream, TokenType.Separator, ","));
			behavior.Children.Add(actions);

			Accept(stream, TokenType.Terminator, ";");
			return behavior;
		}

		static Statement ParseEvent(TokenStream stream)
		{
			Statement inner;
			if (Accept(stream, TokenType.Keyword, "LEAVE"))
			{
				inner = ParseStates(stream, StatementType.Leave, "TO");
			}
			else if (Accept(stream, TokenType.Keyword, "ENTER"))
			{
				inner = ParseStates(stream, StatementType.Enter, "FROM");
			}
			else
			{
				inner = Wrap(StatementType.EventReference, ParsePhrase(stream));
			}
			return Wrap(StatementType.Event, inner);
		}

		static Statement ParseStates(TokenStream stream, StatementType type, string other)
		{
			var statement = Wrap(type, Wrap(StatementType.StateReference, ParsePhrase(stream)));
			if (Accept(stream, TokenType.Keyword, other))
			{
				statement.Children.Add(Wrap(StatementType.StateReference, ParsePhrase(stream)));
			}
			return statement;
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
				throw Unexpected(stream.Peek(), "'" + content + "'");
			}
		}

		static FormatException Unexpected(Token token, string expected)
		{
			return new FormatException(string.Format("Expected {0} but found {1}.",
				expected, token != null ? token.ToString() : "the end"));
		}
	}
}
