using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ItemExchangeOptionData : IUnique<int>
	{
		public ItemExchangeOptionData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("icon")]
		public string Icon { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("diamond")]
		public int RequiredDiamond { get; private set; }

		[JsonProperty("sort")]
		public int Sort { get; private set; }
	}
}
