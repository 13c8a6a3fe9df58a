using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignHistoryList
	{
		[JsonProperty("list")]
		public List<CampaignHistory> list;
	}
}
