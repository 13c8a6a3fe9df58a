/*
 * Event data for the time-up notification; the constructor passes its JSON string unchanged to
 * CompressedJsonEventArgs.
 */
using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class TimeupEventArgs : CompressedJsonEventArgs
	{
		internal TimeupEventArgs(string json) : base(json) { }
	}
}
