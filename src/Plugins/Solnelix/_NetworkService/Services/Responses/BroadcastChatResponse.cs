/*
 * Event data for a chat broadcast, holding the sending user's index and the message text, both set
 * once in the constructor.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BroadcastChatEventArgs : EventArgs
	{
		/* accessors */
		public int UserIndex { get; private set; }
		public string Message { get; private set; }
		/* constructor */
		internal BroadcastChatEventArgs(int userIndex, string message)
		{
			this.UserIndex = userIndex;
			this.Message = message;
		}
	}
}
