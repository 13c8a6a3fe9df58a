using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestInfo
	{
		public MonthlyQuestInfo()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("assetbundle_name")]
		public string AssetBundleName { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }
	}
}
