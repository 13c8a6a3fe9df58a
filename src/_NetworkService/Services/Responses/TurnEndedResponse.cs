/*
 * Event data for the turn-ended notification, carrying a correctness flag together with the JSON
 * that goes to the base class.
 */
using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class TurnEndedEventArgs : CompressedJsonEventArgs
	{
		/* accessors */
		public bool IsCorrect { get; private set; }
		internal TurnEndedEventArgs(int correct, string json) : base(json) 
		{
			// Any nonzero value, such as 1 or -1, counts as correct.
			IsCorrect = (correct == 0) ? false : true;
			
		}
		

	}
}
