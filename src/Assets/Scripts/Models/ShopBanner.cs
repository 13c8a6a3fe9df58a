using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ShopBanner
	{
		public ShopBanner()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("caption")]
		public string Caption { get; private set; }

		[JsonProperty("assetbundle_name")]
		public string AssetbundleName { get; private set; }

		[JsonProperty("picture")]
		public string Picture { get; private set; }

		[JsonProperty("transfer")]
		public int Transfer { get; private set; }

		[JsonProperty("banner_url")]
		public string BannerUrl { get; private set; }
	}
}
