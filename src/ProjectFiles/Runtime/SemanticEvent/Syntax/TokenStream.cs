using System.Collections.Generic;

namespace Beltelio.SemanticEvent.Syntax
{
	class TokenStream
	{
		readonly List<Token> _tokens;
		int _position;

		public TokenStream(IEnumerable<Token> tokens)
		{
			_tokens = new List<Token>(tokens);
		}

		public bool IsEnd
		{
			get { return _position >= _tokens.Count; }
		}

		/// <summary>
		/// The next token, or null at the end.
		/// </summary>
		public Token Peek()
		{
			return IsEnd ? null : _tokens[_position];
		}

		public Token Read()
		{
			var token = Peek();
			if (token != null)
			{
				_position++;
			}
			return token;
		}
	}
}
