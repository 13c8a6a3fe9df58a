using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class NewsCollection
	{
		public NewsCollection()
		{
		}

		[JsonProperty("admin_news")]
		public SchoolNewsItem[] SchoolNews { get; private set; }
	}
}
