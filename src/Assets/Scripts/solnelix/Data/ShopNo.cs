using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ShopNo : IUnique<int>
	{
		public ShopNo()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("sort")]
		public int Sort { get; private set; }

		[JsonProperty("start_at")]
		public long StartAt { get; private set; }

		[JsonProperty("end_at")]
		public long EndAt { get; private set; }
	}
}
