using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// The bonus given when every daily mission of the day is cleared.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMissionCompleteAllReward : RewardData
	{
		public DailyMissionCompleteAllReward()
		{
		}
	}
}
