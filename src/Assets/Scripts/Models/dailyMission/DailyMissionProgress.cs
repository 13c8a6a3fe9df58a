using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMissionProgress
	{
		public DailyMissionProgress()
		{
		}

		[JsonProperty("daily_board_detail_id")]
		public int MissionId { get; private set; }

		[JsonProperty("clear_count")]
		public int ClearCount { get; private set; }
	}
}
