using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ItemSetExchangeDetailData : IUnique<int>
	{
		public ItemSetExchangeDetailData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("set_item_id")]
		public int CommodityId { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		[JsonProperty("item_id")]
		public int ItemId { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("detail")]
		public string Detail { get; private set; }
	}
}
