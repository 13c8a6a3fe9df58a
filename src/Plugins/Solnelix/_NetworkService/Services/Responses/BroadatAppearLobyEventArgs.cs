/*
 * Event data for the BroadcastAppearLoby notification, holding a user index and a message string
 * that are set once in the internal constructor.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BroadcastAppearLobyEventArgs : EventArgs
	{
		/* accessors */
		public int UserIndex { get; private set; }
		public string Message { get; private set; }
		/* constructor */
		internal BroadcastAppearLobyEventArgs(int userIndex, string message)
		{
			this.UserIndex = userIndex;
			this.Message = message;
		}
	}
}
