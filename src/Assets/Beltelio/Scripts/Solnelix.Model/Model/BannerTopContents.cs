using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class BannerTopContents
	{
		[JsonProperty("banner_list")]
		public BannerTopContent[] banners;
	}
}
