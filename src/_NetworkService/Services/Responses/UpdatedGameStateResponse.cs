/*
 * Event data for an updated game state, holding only the JSON string given to the internal
 * constructor.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class UpdatedGameStateEventArgs : EventArgs
	{
		/* accessors */
		public string Json{ get; private set; }

		internal UpdatedGameStateEventArgs(string json)
		{
			Json = json;
		}

	}
	
}
