using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestProgress
	{
		public MonthlyQuestProgress()
		{
		}

		[JsonProperty("monthly_quest_id")]
		public int QuestId { get; private set; }

		[JsonProperty("clear_count")]
		public int CurrentMonthClearCount { get; private set; }
	}
}
