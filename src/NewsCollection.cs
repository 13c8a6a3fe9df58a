using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class NewsCollection
	{
		public NewsCollection()
		{
		}

		[JsonProperty("event_news")]
		public EventNewsItem[] EventNews { get; private set; }

		[JsonProperty("player_news")]
		public PlayerNewsItem[] PlayerNews { get; private set; }

		[JsonProperty("admin_news")]
		public SchoolNewsItem[] SchoolNews { get; private set; }
	}
}
