namespace Beltelio.SemanticEvent.Syntax
{
	enum TokenType
	{
		Word,
		Keyword,
		Separator,
		Terminator,
	}
}
