/*
 * Maps a record with an Id and raw start and end values. WithinTimeWindow passes both values to
 * TimeWindowValidator, and nothing else here reads them.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMiniEventData : IUnique<int>
	{
		[JsonProperty("start_at")]
		private long _startAt;
		[JsonProperty("end_at")]
		private long _endAt;
		
		public DailyMiniEventData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }
		
		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}
	}
}
