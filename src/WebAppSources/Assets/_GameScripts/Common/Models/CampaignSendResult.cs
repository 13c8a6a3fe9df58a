using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CampaignSendResult
	{
		[JsonProperty("status")]
		public int status;
	}
}
