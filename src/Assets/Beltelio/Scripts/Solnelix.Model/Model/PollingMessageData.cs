using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// A chat message with the profile of its writer.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class PollingMessageData
	{
		[JsonProperty("message")]
		public MessageContents Message { get; private set; }

		[JsonProperty("user")]
		public BasicProfile User { get; private set; }
	}
}
