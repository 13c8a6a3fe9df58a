using System.Collections.Generic;

namespace Beltelio.SemanticEvent.Syntax
{
	/// <summary>
	/// A node of the syntax tree: its children are statements, or the tokens of a phrase.
	/// </summary>
	class Statement
	{
		readonly List<object> _children = new List<object>();

		public Statement(StatementType type)
		{
			Type = type;
		}

		public StatementType Type { get; private set; }

		public IList<object> Children
		{
			get { return _children; }
		}
	}
}
