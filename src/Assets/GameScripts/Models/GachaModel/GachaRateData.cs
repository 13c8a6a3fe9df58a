using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class GachaRateData
	{
		public GachaRateData()
		{
		}

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("rate")]
		public float Rate { get; private set; }
	}
}
