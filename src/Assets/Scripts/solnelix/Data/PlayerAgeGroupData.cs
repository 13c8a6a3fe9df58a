using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PlayerAgeGroupData : IUnique<int>
	{
		public PlayerAgeGroupData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("min_age")]
		public int MinAge { get; private set; }

		[JsonProperty("max_age")]
		public int MaxAge { get; private set; }

		[JsonProperty("monthly_limit")]
		public int MonthlyPurchaseLimit { get; private set; }
	}
}
