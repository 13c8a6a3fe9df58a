/*
 * Event data for the turn-started notification; the constructor passes its JSON string unchanged
 * to CompressedJsonEventArgs.
 */
using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class TurnStartedEventArgs : CompressedJsonEventArgs
	{
		internal TurnStartedEventArgs(string json) : base(json) { }
	}
}
