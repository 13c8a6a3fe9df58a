/*
 * Declares the JSON shapes of the NG list endpoints and a singleton model that calls those
 * endpoints. Each public method calls a private method marked with UseApi, which sends the request
 * through CallApi and deserializes the JSON reply. Reduce then unwraps the JsonResponse and passes
 * on a completed operation that holds only the inner result. IsNG sends many ids as one
 * comma-joined "targets" field, while Regist and Remove send one id as "target".
 */
using System;
using System.Collections.Generic;
using Beltelio;
using LitJson;
using Newtonsoft.Json;
using Beltelio.Util.Specialized;
using Beltelio.Net.Http;

namespace Solnelix.Models
{
	/// <summary>
	/// OptIn serialization maps only the members marked with JsonProperty, here and in every class
	/// below.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class NGResult
	{
		[JsonProperty("status")]
		public int status;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class NGUser
	{
		[JsonProperty("user")]
		public PlayerInfo BasicInfo { get; private set; }

		[JsonProperty("user_avatar")]
		public AvatarAppearance Avatar { get; private set; }
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class NGUserList
	{
		[JsonProperty("ng_list")]
		public List<NGUser> NgUsers { get; private set; }
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class NGUserIDList
	{
		[JsonProperty("ng_list")]
		public List<int> NgIDs { get; private set; }

		/// <summary>
		/// Returns false when "ng_list" was absent from the reply and left null. Otherwise it does
		/// a linear Contains search.
		/// </summary>
		public bool isNgId(int id){
			if (NgIDs == null) {return false;}
			return NgIDs.Contains(id);
			}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class NGCheckID
	{
		[JsonProperty("target_user_id")]
		public int target_user_id;

		[JsonProperty("status")]
		public int status;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class NGCheckIDList
	{
		[JsonProperty("ng_list")]
		public List<NGCheckID> NgCheckIDList { get; private set; }
	}

	public class NGListModel : ModelBase
	{
		/// <summary>
		/// The `new` keyword hides ModelBase's Instance, so callers get an NGListModel-typed value,
		/// which is taken from the AutoSingleton field.
		/// </summary>
		new public static NGListModel Instance { get { return _sInstance; } }
		private static AutoSingleton<NGListModel> _sInstance = new AutoSingleton<NGListModel>();

		/// <summary>
		/// NGリストを取る
		/// </summary>
		public Operation<NGUserList> GetNGUserList()
		{
			// In the continuation, api.Result is the JsonResponse and its Result is the
			// deserialized NGUserList. That payload is passed on as a completed operation.
			return ApiGetNGUserList().Reduce(api =>
			                                 {
				var result = api.Result.Result;
				return Operation<NGUserList>.Complete(result);
			});
		}

		[UseApi("GET", "/api/ng/list")]
		private Operation<JsonResponse<NGUserList>> ApiGetNGUserList()
		{
			// The GET request is sent with no form data.
			return CallApi().DeserializeAs<NGUserList>();
		}

		/// <summary>
		/// NGリストを取る
		/// </summary>
		public Operation<NGUserIDList> GetNGUserIDList()
		{
			return ApiGetNGUserIDList().Reduce(api =>
			                                   {
				var result = api.Result.Result;
				return Operation<NGUserIDList>.Complete(result);
			});
		}

		[UseApi("GET", "/api/ng/id_list")]
		private Operation<JsonResponse<NGUserIDList>> ApiGetNGUserIDList()
		{
			return CallApi().DeserializeAs<NGUserIDList>();
		}

		/// <summary>
		/// NGかどうか
		/// </summary>
		public Operation<NGCheckIDList> IsNG( int[] ids )
		{
			return ApiIsNG( ids ).Reduce(api =>
			                             {
				var result = api.Result.Result;
				return Operation<NGCheckIDList>.Complete(result);
			});
		}

		[UseApi("POST", "/api/ng/is_ng")]
		private Operation<JsonResponse<NGCheckIDList>> ApiIsNG(int[] ids)
		{
			// The form body carries the single field "targets".
			var query = new HttpFormUrlEncodedContent();
			string target = string.Empty;
			// Joins the ids with commas and puts none before the first, so {3, 15, 7} gives
			// "3,15,7". An empty array leaves the empty string. A null array throws at ids.Length.
			for( int i = 0 ; i < ids.Length ; i++ ){
				if(0<i){ target+=","; }
				target+=ids[i].ToString();
			}
			query.Data["targets"] = target;
			return CallApi(query).DeserializeAs<NGCheckIDList>();
		}

		/// <summary>
		/// NG登録
		/// </summary>
		public Operation<NGResult> Regist( int id )
		{
			return ApiRegist( id ).Reduce(api =>
			                              {
				var result = api.Result.Result;
				return Operation<NGResult>.Complete(result);
			});
		}

		[UseApi("POST", "/api/ng/regist")]
		private Operation<JsonResponse<NGResult>> ApiRegist(int id)
		{
			var query = new HttpFormUrlEncodedContent();
			// The field name is singular here, unlike IsNG's "targets". Remove sends its id the
			// same way.
			query.Data["target"] = id.ToString();
			return CallApi(query).DeserializeAs<NGResult>();
		}

		/// <summary>
		/// NG削除
		/// </summary>
		public Operation<NGResult> Remove( int id )
		{
			return ApiRemove( id ).Reduce(api =>
			                              {
				var result = api.Result.Result;
				return Operation<NGResult>.Complete(result);
			});
		}

		[UseApi("POST", "/api/ng/remove")]
		private Operation<JsonResponse<NGResult>> ApiRemove(int id)
		{
			var query = new HttpFormUrlEncodedContent();
			query.Data["target"] = id.ToString();
			return CallApi(query).DeserializeAs<NGResult>();
		}
	}
}
