using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class StaminaDiscountData : IUnique<int>
	{
		[JsonProperty("start_at")]
		private long _startAt;
		[JsonProperty("end_at")]
		private long _endAt;

		public StaminaDiscountData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("rate")]
		public int DiscountPercent { get; private set; }

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}

		public int Apply(int stamina)
		{
			return stamina * (100 - DiscountPercent) / 100;
		}
	}
}
