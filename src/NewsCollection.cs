using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class NewsCollection
	{
		public NewsCollection()
		{
		}
	}
}
