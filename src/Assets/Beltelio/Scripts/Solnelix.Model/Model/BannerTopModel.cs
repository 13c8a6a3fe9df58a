using System;
using Beltelio;
using Beltelio.Util.Specialized;

namespace Solnelix.Models
{
	/// <summary>
	/// The banners of the home screen.
	/// </summary>
	public class BannerTopModel : ModelBase
	{
		private static AutoSingleton<BannerTopModel> _sInstance = new AutoSingleton<BannerTopModel>();
		public static BannerTopModel Instance
		{
			get { return _sInstance; }
		}

		[UseApi("GET", "/api/banner_top/list")]
		private Operation<JsonResponse<BannerTopContents>> ApiGetBannerTopContents()
		{
			return CallApi().DeserializeAs<BannerTopContents>();
		}

		public Operation<BannerTopContents> GetBannerTopContents()
		{
			return ApiGetBannerTopContents().Reduce(api => Operation<BannerTopContents>.Complete(api.Result.Result));
		}
	}
}
