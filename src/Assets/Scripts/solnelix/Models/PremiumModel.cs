/*
 * Defines the JSON shapes of the premium membership endpoints and a singleton model that fetches
 * them. Each public method calls its private GET method, whose UseApi attribute names the path and
 * whose body is deserialized into the matching type. The public method then unwraps the inner
 * Result into a completed Operation, so callers get the payload directly. The list and get
 * responses both split entries into current items and next ones. Each group carries its item list
 * and the user's my_data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Beltelio;
using Beltelio.Util.Specialized;

//##############################################################################
// プレミアム機能
//##############################################################################

namespace Solnelix.Models
{
	/// <summary>
	/// OptIn means only members marked with JsonProperty are read; classes below without it use
	/// Newtonsoft's default, which also maps public fields, so each annotated field binds the same
	/// way either way.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class PremiumList
	{
		[JsonProperty("status")]
		public int status;
		[JsonProperty("next")]
		public List<PremiumListContent> next;
		[JsonProperty("items")]
		public List<PremiumListContent> items;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class PremiumListContent
	{
		[JsonProperty("group_id")]
		public int group_id;
		[JsonProperty("list")]
		public List<PremiumItem> list;
		[JsonProperty("my_data")]
		public PremiumMyData my_data;
	}
	public class PremiumItem
	{
		[JsonProperty("item_id")]
		public int item_id;
		[JsonProperty("item_param")]
		public int item_param;
		[JsonProperty("item_type")]
		public int item_type;
		[JsonProperty("item_amount")]
		public int item_amount;
	}
	public class PremiumMyData
	{
		/// <summary>
		/// The JSON key id fills order_no.
		/// </summary>
		[JsonProperty("id")]
		public int order_no;
		[JsonProperty("member_month")]
		public int member_month;
	}

	public class PremiumIsReceived
	{
		[JsonProperty("status")]
		public int status;
	}

	public class PremiumMonthlyCheck
	{
		[JsonProperty("status")]
		public int status;
	}

	public class PremiumGet
	{
		[JsonProperty("status")]
		public int status;
		[JsonProperty("items")]
		public List<PremiumGetItems> items;
		[JsonProperty("next")]
		public List<PremiumGetItems> next;
	}

	public class PremiumGetItems
	{
		[JsonProperty("my_data")]
		public PremiumMyData my_data;
		[JsonProperty("list")]
		public List<PremiumGetContent> items;
	}

	public class PremiumGetContent
	{
		[JsonProperty("item_id")]
		public int item_id;
		[JsonProperty("item_amount")]
		public int item_amount;
		[JsonProperty("item_type")]
		public int item_type;
		/// <summary>
		/// This class reads item_para while PremiumItem reads item_param, so a response must use
		/// the key of the class it is parsed into.
		/// </summary>
		[JsonProperty("item_para")]
		public int item_para;
	}

	/// <summary>
	/// Premium の説明文取得レスポンスを格納する
	/// </summary>
	public class PremiumCaption
	{
		[JsonProperty("status")]
		public int status;
		[JsonProperty("caption")]
		public string caption;
	}

	public class PremiumModel : ModelBase
    {
		private static readonly AutoSingleton<PremiumModel> _sInstance = new AutoSingleton<PremiumModel>();
		public static PremiumModel Instance { get { return (PremiumModel)_sInstance; } }

		//------------------------------------------------------------------------
		public Operation<PremiumList> GetPremiumList()
		{
			// Result.Result is the payload inside the JsonResponse; every public method below
			// repeats this same unwrap.
			return ApiGetPremiumList().Reduce(api => 
			{
				var item = api.Result.Result;
				return Operation<PremiumList>.Complete (item);
			});
		}
		[UseApi("GET", "/api/premium/list")]
		Operation<JsonResponse<PremiumList>> ApiGetPremiumList()
		{
			// Unlike the paint calls, CallApi gets no content here, so no form field is attached.
			return CallApi().DeserializeAs<PremiumList>();
		}
		//------------------------------------------------------------------------
		public Operation<PremiumIsReceived> GetPremiumIsReceived()
		{
			return ApiGetPremiumIsReceived().Reduce(api => 
				{
				var item = api.Result.Result;
					return Operation<PremiumIsReceived>.Complete (item);
				});
		}
		[UseApi("GET", "/api/premium/is_received")]
		Operation<JsonResponse<PremiumIsReceived>> ApiGetPremiumIsReceived()
		{
			return CallApi().DeserializeAs<PremiumIsReceived>();
		}
		//------------------------------------------------------------------------
		public Operation<PremiumGet> GetPremiumGet()
		{
			return ApiGetPremiumGet().Reduce(api => 
				{
					var item = api.Result.Result;
					return Operation<PremiumGet>.Complete (item);
				});
		}
		[UseApi("GET", "/api/premium/get")]
		Operation<JsonResponse<PremiumGet>> ApiGetPremiumGet()
		{
			return CallApi().DeserializeAs<PremiumGet>();
		}
		//------------------------------------------------------------------------
		public Operation<PremiumCaption> GetPremiumGetCapition()
		{
			return ApiGetPremiumGetCapition().Reduce(api => 
				{
					var item = api.Result.Result;
					return Operation<PremiumCaption>.Complete (item);
				});
		}

		[UseApi("GET", "/api/premium/get_caption")]
		Operation<JsonResponse<PremiumCaption>> ApiGetPremiumGetCapition()
		{
			return CallApi().DeserializeAs<PremiumCaption>();
		}

		//------------------------------------------------------------------------
		/// <summary>
		/// 月額課金会員ボーナス処理
		/// </summary>
		/// <returns>The premium monthly check.</returns>
		public Operation<PremiumMonthlyCheck> GetPremiumGetMonthlyCheck()
		{
			// Reads the status from is_show_monthly_check into PremiumMonthlyCheck, the same type
			// the hide call below returns.
			return ApiGetPremiumGetMonthlyCheck().Reduce(api => 
				{
					var item = api.Result.Result;
					return Operation<PremiumMonthlyCheck>.Complete (item);
				});
		}

		[UseApi("GET", "/api/premium/is_show_monthly_check")]
		Operation<JsonResponse<PremiumMonthlyCheck>> ApiGetPremiumGetMonthlyCheck()
		{
			return CallApi().DeserializeAs<PremiumMonthlyCheck>();
		}
		//------------------------------------------------------------------------
		public Operation<PremiumMonthlyCheck> UpdatePremiumMonthlyCheck()
		{
			// This is a GET to hide_monthly_check with no content, parsed into the same
			// PremiumMonthlyCheck status type as the check above.
			return ApiUpdatePremiumMonthlyCheck().Reduce(api => 
				{
					var item = api.Result.Result;
					return Operation<PremiumMonthlyCheck>.Complete (item);
				});
		}

		[UseApi("GET", "/api/premium/hide_monthly_check")]
		Operation<JsonResponse<PremiumMonthlyCheck>> ApiUpdatePremiumMonthlyCheck()
		{
			return CallApi().DeserializeAs<PremiumMonthlyCheck>();
		}
    }
}
