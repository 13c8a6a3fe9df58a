using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestReward : RewardData
	{
		public MonthlyQuestReward()
		{
		}

		[JsonProperty("need_count")]
		public int RequiredItemCount { get; private set; }

		[JsonProperty("assetbundle_name")]
		public string AssetBundleName { get; private set; }
	}
}
