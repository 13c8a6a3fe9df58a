using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class RoomItemExchange : IUnique<int>
	{
		public RoomItemExchange()
		{
		}

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("sort")]
		public int Sort { get; set; }

		[JsonProperty("item_type")]
		public int ItemType { get; set; }

		[JsonProperty("item_id")]
		public int ItemId { get; set; }

		[JsonProperty("amount")]
		public int Amount { get; set; }

		[JsonProperty("need_item")]
		public ShopItemExchangeTypeEnum NeedItem { get; set; }

		[JsonProperty("need_item_num")]
		public int Price { get; set; }

		[JsonProperty("start_at")]
		public long StartAt { get; set; }

		[JsonProperty("end_at")]
		public long EndAt { get; set; }

		public FurnitureData Data
		{
			get { return GameDb.From<FurnitureData>().Get(ItemId); }
		}
	}
}
