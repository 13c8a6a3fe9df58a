using System;
using Newtonsoft.Json;

namespace Solnelix.Models {
	/// <summary>
	/// The fields every coupon of the game's coupon shop carries; a Yahoo! Shopping coupon also carries its
	/// discount, combination rule, image and period.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentBase {
		[JsonObject(MemberSerialization.OptIn)]
		public class DiscountInfo {
			[JsonProperty("type")]
			public int Type;

			[JsonProperty("price")]
			public int Price;

			[JsonProperty("ratio")]
			public int Ratio;
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class Period {
			[JsonProperty("start")]
			public long Start;

			[JsonProperty("end")]
			public long End;
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class DateInfo {
			[JsonProperty("use")]
			public Period Use;
		}

		[JsonProperty("id")]
		public int Id;

		[JsonProperty("coupon_id")]
		public string coupon_id;

		[JsonProperty("name")]
		public string name;

		[JsonProperty("explanation")]
		public string explanation;

		[JsonProperty("caption")]
		public string caption;

		[JsonProperty("provider_name")]
		public string provider_name;

		[JsonProperty("provider_url")]
		public string provider_url;

		[JsonProperty("url")]
		public string Url;

		[JsonProperty("point")]
		public int point;

		[JsonProperty("discount")]
		public int discount;

		[JsonProperty("exchange_item_type")]
		public int exchange_item_type;

		[JsonProperty("exchange_item_id")]
		public int exchange_item_id;

		[JsonProperty("exchange_item_amount")]
		public int exchange_item_amount;

		[JsonProperty("item_type")]
		public int item_type;

		[JsonProperty("item_id")]
		public int item_id;

		[JsonProperty("item_amount")]
		public int item_amount;

		[JsonProperty("new_icon")]
		public int new_icon;

		[JsonProperty("discount_info")]
		public DiscountInfo Discount;

		[JsonProperty("combine")]
		public int Combine;

		[JsonProperty("image")]
		public string Image;

		[JsonProperty("date")]
		public DateInfo Date;
	}
}
