/*
 * Event data for the turn-user broadcast, holding a user index and a message string set once by
 * the internal constructor.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BroadcastTurnUserEventArgs : EventArgs
	{
		/* accessors */
		public int UserIndex { get; private set; }
		public string Message { get; private set; }
		/* constructor */
		internal BroadcastTurnUserEventArgs(int userIndex, string message)
		{
			this.UserIndex = userIndex;
			this.Message = message;
		}
	}
}
