using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class LoginBornusDailyData : IUnique<int>
	{
		public LoginBornusDailyData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("day")]
		public int Day { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		[JsonProperty("item_id")]
		public int ItemId { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }
	}
}
