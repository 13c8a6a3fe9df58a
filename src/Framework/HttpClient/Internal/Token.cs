namespace Beltelio.Net.Http.Internal
{
	struct Token
	{
		public enum Type
		{
			Error,
			End,
			Token,
			QuotedString,
			SeparatorEqual,
			SeparatorSemicolon,
			SeparatorSlash,
			SeparatorDash,
			SeparatorComma,
			OpenParens,
		}

		public static readonly Token Empty = new Token(Type.Token, 0, 0);

		readonly Type _kind;

		public Token(Type kind, int startPosition, int endPosition)
			: this()
		{
			_kind = kind;
			StartPosition = startPosition;
			EndPosition = endPosition;
		}

		public int StartPosition { get; private set; }

		public int EndPosition { get; private set; }

		public Type Kind
		{
			get { return _kind; }
		}

		public static implicit operator Type(Token token)
		{
			return token._kind;
		}

		public override string ToString()
		{
			return _kind.ToString();
		}
	}
}
