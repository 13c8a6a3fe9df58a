/*
 * Event data for a user disconnect, holding the disconnected user's index and a JSON string, both
 * set once in the constructor.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class UserDisconnectedEventArgs : EventArgs
	{
		/* accessors */
		public int UserIndex { get; private set; }
		public string Json { get; private set; }
		/* constructor */
		internal UserDisconnectedEventArgs(int userIndex, string json)
		{
			UserIndex = userIndex;
			Json = json;
		}
	}
}
