using System;
using System.Collections.Generic;


namespace Beltelio.Net.Http.Internal
{
	// Header names are case-insensitive; Cache keeps the parsed value objects of the headers.
	// Free leaves the names and values in place: WWW may still be reading them.
	sealed class HeaderDictionary : Dictionary<string, string>
	{
		readonly Dictionary<string, object> _cache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		HeaderDictionary()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public Dictionary<string, object> Cache
		{
			get { return _cache; }
		}

		public static HeaderDictionary Create()
		{
			return new HeaderDictionary();
		}

		public void Free()
		{
			_cache.Clear();
		}
	}
}
