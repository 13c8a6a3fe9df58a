/*
 * Maps JSON records for avatar parts and for item exchange offers; each exposes an integer Id
 * through IUnique<int>. Opt-in serialization reads only members marked JsonProperty, including the
 * private setters and the private flag field.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AvatarPartsData : IUnique<int>
	{
		/// <summary>
		/// Kept as the raw JSON integer. IsDefault treats any nonzero value as true, so 2 or -1
		/// counts the same as 1.
		/// </summary>
		[JsonProperty("is_default")]
		private int _isDefault;

		public AvatarPartsData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		[JsonProperty("price")]
		public int Price { get; private set; }

		[JsonProperty("item_type")]
		public AvatarPartsType Type { get; private set; }

		[JsonProperty("hiragana")]
		public string Hiragana { get; private set; }

		public bool IsDefault
		{
			get { return !(_isDefault == 0); }
		}
	}

	/// <summary>
	/// Unlike AvatarPartsData, every property has a public setter, so callers can change an offer
	/// after it is deserialized. StartAt and EndAt stay raw longs, and nothing here checks them.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AvaterItemExchange : IUnique<int>
	{
		public AvaterItemExchange()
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

		/// <summary>
		/// The JSON count of the needed item is surfaced as Price. NeedItem says what that count is
		/// measured in.
		/// </summary>
		[JsonProperty("need_item_num")]
		public int Price { get; set; }

		[JsonProperty("start_at")]
		public long StartAt { get; set; }

		[JsonProperty("end_at")]
		public long EndAt { get; set; }

		[JsonProperty("item_para")]
		public int item_para { get; set; }
	}
}
