using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// One day of the monthly quest: whether the player got the quest item that day.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestDailyInfo
	{
		public MonthlyQuestDailyInfo()
		{
		}

		[JsonProperty("day")]
		public int Day { get; private set; }

		[JsonProperty("is_get")]
		private int _isCleared;

		public bool IsCleared
		{
			get { return _isCleared != 0; }
		}
	}
}
