namespace Beltelio.SemanticEvent.Syntax
{
	class Token
	{
		public Token(TokenType type, string content, int position)
		{
			Type = type;
			Content = content;
			Position = position;
		}

		public TokenType Type { get; private set; }

		public string Content { get; private set; }

		public int Position { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} '{1}' at {2}", Type, Content, Position);
		}
	}
}
