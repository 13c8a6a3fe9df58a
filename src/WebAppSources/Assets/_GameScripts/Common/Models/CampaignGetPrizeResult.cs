using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignGetPrizeResult
	{
		[JsonProperty("prize")]
		public List<CamaignResultContents> prize;
	}
}
