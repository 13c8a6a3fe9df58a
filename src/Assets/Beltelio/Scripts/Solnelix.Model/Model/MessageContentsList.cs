using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MessageContentsList
	{
		[JsonProperty("message_list")]
		public MessageContents[] list;
	}
}
