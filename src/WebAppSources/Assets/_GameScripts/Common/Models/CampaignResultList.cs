using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignResultList
	{
		[JsonProperty("win")]
		public List<CamaignResultContents> win;
	}
}
