using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class RedeemOption : IUnique<int>, IRequireAssetBundle
	{
		[JsonProperty("start_at")]
		private long _startAt;

		[JsonProperty("end_at")]
		private long _endAt;

		public RedeemOption()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("assetbundle_name")]
		public string AssetName { get; private set; }

		[JsonProperty("use_count")]
		public int CurrentRedeemCount { get; private set; }

		[JsonProperty("use_limit")]
		public int RedeemLimit { get; private set; }

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}
	}
}
