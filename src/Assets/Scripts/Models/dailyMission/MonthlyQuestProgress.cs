using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestProgress
	{
		public MonthlyQuestProgress()
		{
		}

		[JsonProperty("clear_count")]
		public int CurrentMonthClearCount { get; private set; }
	}
}
