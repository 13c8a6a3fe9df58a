/*
 * Collects source texts and compiles them into SemanticBehavior objects. Compile runs each source
 * through Lexer.Scan, a TokenStream and Parser.Parse, then collects every behavior from each root
 * in source order. Compile does not clear the sources, so calling it again recompiles all of them.
 */
using System.Collections.Generic;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent
{
	class Compilation
	{
		List<string> _sources;

		/// <summary>
		/// The params overload chains to the IEnumerable overload, which chains to the
		/// parameterless one, so the list exists before AddRange runs.
		/// </summary>
		public Compilation(params string[] sources) : this((IEnumerable<string>)sources) 
		{
		}

		public Compilation(IEnumerable<string> sources) : this()
		{
			_sources.AddRange(sources);
		}

		public Compilation()
		{
			_sources = new List<string>();
		}

		public void AddSource(IEnumerable<string> sources)
		{
			foreach (var source in sources)
			{
				this.AddSource(source);
			}
		}

		public void AddSource(string source)
		{
			_sources.Add(source);
		}

		public SemanticBehavior[] Compile()
		{
			var list = new List<SemanticBehavior>();
			foreach (var source in _sources)
			{
				var tokens = Lexer.Scan(source);
				var stream = new TokenStream(tokens);
				var stmt = Parser.Parse(stream);
				list.AddRange(SemanticBehavior.CreateFromRoot(stmt));
			}
			return list.ToArray();
		}
	}
}
