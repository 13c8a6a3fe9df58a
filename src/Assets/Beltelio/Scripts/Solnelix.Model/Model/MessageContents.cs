using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MessageContents
	{
		[JsonProperty("id")]
		public int id;

		[JsonProperty("user_id")]
		public int user_id;

		[JsonProperty("message_type")]
		public int message_type;

		[JsonProperty("message_body")]
		public string message_body;

		[JsonProperty("updated_at")]
		public int updated_at;
	}
}
