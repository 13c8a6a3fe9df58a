using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMissionClearReward
	{
		public DailyMissionClearReward()
		{
		}

		[JsonProperty("type")]
		public DailyMissionType DailyMissionType { get; private set; }

		[JsonProperty("clear_count")]
		public int ClearCount { get; private set; }

		[JsonProperty("message")]
		public string ClearMessage { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("complete_all_reward")]
		public DailyMissionCompleteAllReward CompleteAllReward { get; private set; }
	}
}
