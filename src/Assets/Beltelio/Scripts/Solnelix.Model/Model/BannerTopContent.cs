using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class BannerTopContent
	{
		[JsonProperty("id")]
		public int id;

		[JsonProperty("assetbundle_name")]
		public string assetbundle_name;

		[JsonProperty("transfer")]
		public int transfer;

		[JsonProperty("banner_url")]
		public string banner_url;
	}
}
