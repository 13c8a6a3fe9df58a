/*
 * Event arguments carrying a single player id, set once at construction.
 */
using System;

namespace Solnelix.Net.Services
{
    internal class PlayerEventArgs : System.EventArgs
    {
        internal PlayerEventArgs(int playerId)
        {
            this.PlayerId = playerId;
        }

        public int PlayerId { get; private set; }
    }
}
