using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ItemSetExchangeOptionData : IUnique<int>
	{
		public ItemSetExchangeOptionData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		public int CommodityId
		{
			get { return Id; }
		}

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("icon")]
		public string Icon { get; private set; }

		[JsonProperty("diamond")]
		public int RequiredDiamond { get; private set; }

		[JsonProperty("day_limit")]
		public int DayLimit { get; private set; }

		[JsonProperty("total_limit")]
		public int TotalLimit { get; private set; }

		[JsonProperty("sort")]
		public int Sort { get; private set; }

		[JsonProperty("start_at")]
		public long start_at { get; private set; }

		[JsonProperty("end_at")]
		public long end_at { get; private set; }
	}
}
