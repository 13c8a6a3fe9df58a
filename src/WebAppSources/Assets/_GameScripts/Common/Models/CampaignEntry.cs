using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignEntry
	{
		[JsonProperty("status")]
		public int status;
	}
}
