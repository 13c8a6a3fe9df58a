/*
 * Event data for the begin-answering notification; the constructor passes its JSON string
 * unchanged to CompressedJsonEventArgs.
 */
using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BeginAnsweringEventArgs : CompressedJsonEventArgs
	{
		internal BeginAnsweringEventArgs(string json) : base(json) { }
	}
}
