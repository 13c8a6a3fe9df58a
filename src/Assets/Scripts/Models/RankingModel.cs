/*
 * Wraps the ranking endpoints of the game server behind one shared model object. Each public Get
 * method calls a private Api method, which sends a GET with no body or a POST with a form-encoded
 * body through CallApi and deserializes the JSON reply into the target type. The Get method then
 * reduces that request operation to one that completes with just the payload. Callers chain on the
 * returned Operation rather than blocking.
 */
using Beltelio;

namespace Solnelix.Models
{
	public class RankingModel : ModelBase
	{
		/// <summary>
		/// Backs Instance; returning it as a RankingModel relies on an implicit conversion from
		/// AutoSingleton, so every caller shares one model.
		/// </summary>
		private static Beltelio.Util.Specialized.AutoSingleton<RankingModel> _sInstance = new Beltelio.Util.Specialized.AutoSingleton<RankingModel>();
		public static RankingModel Instance { get { return _sInstance; } }

		public MessageContentsList _current_message = new MessageContentsList();

		/// <summary>
		/// ランキングの総掲載数を取得
		/// </summary>
		public Operation<RankingTotalPageData> GetTotalPage()
		{
			// Reduce waits for the request operation and hands it to the lambda, whose returned
			// operation becomes the result callers see.
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingTotalPageData>>, RankingTotalPageData>(
				ApiRankingGetTotalPage(),
				api =>
				{
					// The outer Result is the JsonResponse wrapper and the inner Result is the
					// deserialized payload handed on unchanged.
					RankingTotalPageData r = api.Result.Result;
					return Operation<RankingTotalPageData>.Complete(r);
				});
		}

		[UseApi("GET", "/api/ranking/total_page")]
		Operation<JsonResponse<RankingTotalPageData>> ApiRankingGetTotalPage()
		{
			// A GET with no arguments, so nothing narrows the query.
			return CallApi().DeserializeAs<RankingTotalPageData>();
		}

		/// <summary>
		/// ランキングページを取得
		/// </summary>
		public Operation<RankingPageData> GetPage(int page, int type)
		{
			// Same unwrap as GetTotalPage, but the request carries the page and type chosen by the
			// caller.
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingPageData>>, RankingPageData>(
				ApiRankingGetPage(page, type),
				api =>
				{
					RankingPageData r = api.Result.Result;
					return Operation<RankingPageData>.Complete(r);
				});
		}

		[UseApi("POST", "/api/ranking/get_page")]
		Operation<JsonResponse<RankingPageData>> ApiRankingGetPage(int page, int type)
		{
			Beltelio.Net.Http.HttpFormUrlEncodedContent body = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
			// Both values go into the form as plain decimal strings, for example page 3 becomes
			// "3", and no range check happens here.
			body.Data["page"] = page.ToString();
			body.Data["type"] = type.ToString();

			return CallApi(body).DeserializeAs<RankingPageData>();
		}

		/// <summary>
		/// 自分周辺のランキングページを取得
		/// </summary>
		public Operation<RankingPageData> GetMyPage(int type)
		{
			// Only the type is sent, so which rows come back is left to the server's view of the
			// current player.
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingPageData>>, RankingPageData>(
				ApiRankingMyPage(type),
				api =>
				{
					RankingPageData r = api.Result.Result;
					return Operation<RankingPageData>.Complete(r);
				});
		}

		[UseApi("POST", "/api/ranking/me")]
		Operation<JsonResponse<RankingPageData>> ApiRankingMyPage(int type)
		{
			Beltelio.Net.Http.HttpFormUrlEncodedContent body = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
			body.Data["type"] = type.ToString();

			return CallApi(body).DeserializeAs<RankingPageData>();
		}

		/// <summary>
		/// 指定IDのフレンド周辺のランキングを取得
		/// </summary>
		public Operation<RankingPageData> GetFriendPage(int[] ids, int type)
		{
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingPageData>>, RankingPageData>(
				ApiRankingFriendPage(ids, type),
				api =>
				{
					RankingPageData r = api.Result.Result;
					return Operation<RankingPageData>.Complete(r);
				});
		}
		/// <param name="user_id_list">Csv形式の{userid,userid,userid}</param>
		[UseApi("POST", "/api/ranking/friend")]
		Operation<JsonResponse<RankingPageData>> ApiRankingFriendPage(int[] user_id_list, int type)
		{
			Beltelio.Net.Http.HttpFormUrlEncodedContent body = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
			// Builds the comma-separated list by string concatenation, cost grows with the number
			// of ids.
			string csv = string.Empty;
			// A null array throws here when Length is read, before any request is made.
			for (int i = 0; i < user_id_list.Length; i++)
			{
				// The comma goes before every id except the first, so [3, 15, 8] becomes "3,15,8"
				// with no trailing comma, and an empty array sends an empty string.
				if (i > 0) { csv += ","; }
				csv += user_id_list[i].ToString();
			}
			body.Data["user_id_list"] = csv;
			body.Data["type"] = type.ToString();

			return CallApi(body).DeserializeAs<RankingPageData>();
		}

		/// <summary>
		/// ランキング報酬リストを取得
		/// </summary>
		public Operation<RankingRewardContentList> GetRankingRewardList()
		{
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingRewardContentList>>, RankingRewardContentList>(
				ApiRankingRewardList(),
				api =>
				{
					// Same unwrap pattern as the other Get methods.
					RankingRewardContentList r = api.Result.Result;
					return Operation<RankingRewardContentList>.Complete(r);
				});
		}

		[UseApi("GET", "/api/ranking/reward_list")]
		Operation<JsonResponse<RankingRewardContentList>> ApiRankingRewardList()
		{
			return CallApi().DeserializeAs<RankingRewardContentList>();
		}

		/// <summary>
		/// ランキング情報を取得
		/// </summary>
		public Operation<RankingInfoList> GetRankingInfo()
		{
			// Like the other parameterless getters, this only forwards the payload of a GET.
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingInfoList>>, RankingInfoList>(
				ApiGetRankingInfo(),
				api =>
				{
					RankingInfoList r = api.Result.Result;
					return Operation<RankingInfoList>.Complete(r);
				});
		}

		[UseApi("GET", "/api/ranking/info")]
		Operation<JsonResponse<RankingInfoList>> ApiGetRankingInfo()
		{
			return CallApi().DeserializeAs<RankingInfoList>();
		}

		/// <summary>
		/// ランキング順位を取得
		/// </summary>
		public Operation<RankingOrderList> GetRankingOrder()
		{
			return OperationSequenceExtensions.Reduce<Operation<JsonResponse<RankingOrderList>>, RankingOrderList>(
				ApiGetRankingOrder(),
				api =>
				{
					RankingOrderList r = api.Result.Result;
					return Operation<RankingOrderList>.Complete(r);
				});
		}

		/// <summary>
		/// Takes no player id or type, so the request carries nothing beyond what CallApi adds
		/// itself.
		/// </summary>
		[UseApi("GET", "/api/ranking/order_of")]
		Operation<JsonResponse<RankingOrderList>> ApiGetRankingOrder()
		{
			return CallApi().DeserializeAs<RankingOrderList>();
		}

	}
}
