using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class LoginBornusEventData : IUnique<int>
	{
		public LoginBornusEventData()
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

		[JsonProperty("start_at")]
		public long StartAt { get; private set; }

		[JsonProperty("end_at")]
		public long EndAt { get; private set; }
	}
}
