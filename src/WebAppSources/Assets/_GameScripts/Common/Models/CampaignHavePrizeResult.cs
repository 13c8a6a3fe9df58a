using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignHavePrizeResult
	{
		[JsonProperty("have")]
		public int have;
	}
}
