using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ShopIcon : IUnique<int>
	{
		public ShopIcon()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("icon_id")]
		public int IconId { get; private set; }

		[JsonProperty("shop_id")]
		public int ShopId { get; private set; }

		[JsonProperty("start_at")]
		public long StartAt { get; private set; }

		[JsonProperty("end_at")]
		public long EndAt { get; private set; }
	}
}
