using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MonthlyQuestLocation : IUnique<int>
	{
		public MonthlyQuestLocation()
		{
		}

		int IUnique<int>.Id
		{
			get { return LocationId; }
		}

		[JsonProperty("location_id")]
		public int LocationId { get; private set; }

		[JsonProperty("assetbundle_name")]
		public string AssetBundleName { get; private set; }

		[JsonProperty("is_cleared")]
		public bool IsCleared { get; private set; }
	}
}
