using System;

namespace Beltelio.SemanticEvent.Runtime
{
	static class StringHelper
	{
		/// <summary>
		/// True when two words are the same regardless of case, or differ only by a plural "s"/"es".
		/// </summary>
		public static bool IsSimilarTo(string word, string other)
		{
			if (string.Equals(word, other, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			if (word == null || other == null)
			{
				return false;
			}
			return string.Equals(Stem(word), Stem(other), StringComparison.OrdinalIgnoreCase);
		}

		static string Stem(string word)
		{
			if (word.EndsWith("es", StringComparison.OrdinalIgnoreCase) && word.Length > 3)
			{
				return word.Substring(0, word.Length - 2);
			}
			if (word.EndsWith("s", StringComparison.OrdinalIgnoreCase) && word.Length > 2)
			{
				return word.Substring(0, word.Length - 1);
			}
			return word;
		}
	}
}
