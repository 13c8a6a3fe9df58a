/*
 * Models the per-scene ad reward settings and two watch-status calls, all through the shared
 * Api-then-Reduce pattern. GetUnityAdsIncentive fetches the whole settings list, and callers pick
 * one entry from it with GetContent. GetUnityAdsIsWatch and SetUnityAdsWatch each post their int
 * argument to a separate endpoint. Each unwraps the UnityAdsIsWatch reply from its JsonResponse.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltelio;
using Solnelix.Net;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Beltelio.Threading;
using Beltelio.Diagnostics;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	public class UnityAdsIncentiveList
	{
		/// <summary>
		/// リスト（UnityAdsIncentive）
		/// </summary>
		[JsonProperty("list")]
		public List<UnityAdsIncentive> list;

		/// <summary>
		/// These numbers are compared with scene_id values from the server, so they must match
		/// those ids: LOBBY is 1 and GACHA is 2.
		/// </summary>
		public enum SCENE
		{
			LOBBY = 1,
			GACHA = 2,
		}

		/// <summary>
		/// Linear scan that returns the first entry whose scene_id equals the enum's number. If
		/// several entries share a scene, the earliest wins. Returns null when list was absent from
		/// the JSON or nothing matches. Example: GACHA returns the first entry with scene_id 2.
		/// </summary>
		public UnityAdsIncentive GetContent(SCENE scene)
		{
			if (list == null)
				return null;

			for(int i = 0 ; i < list.Count ; i++)
			{
				if (list[i].scene_id == (int)scene)
					return list[i];
			}

			return null;
		}
	}

	public class UnityAdsIncentive
	{
		/// <summary>
		/// Unity Ads設定ID
		/// </summary>
		[JsonProperty("id")]
		public int id;

		/// <summary>
		/// 場所設定ID
		/// </summary>
		[JsonProperty("scene_id")]
		public int scene_id;

		/// <summary>
		/// ギフトID
		/// </summary>
		[JsonProperty("gift_id")]
		public int gift_id;

		/// <summary>
		/// アイテム種類
		/// </summary>
		[JsonProperty("item_type")]
		public int item_type;

		/// <summary>
		/// アイテムID
		/// </summary>
		[JsonProperty("item_id")]
		public int item_id;

		/// <summary>
		/// 付与パラメータ
		/// </summary>
		[JsonProperty("item_para")]
		public int item_para;

		/// <summary>
		/// 増減値
		/// </summary>
		[JsonProperty("amount")]
		public int amount;
	}

	public class UnityAdsIsWatch
	{
		/// <summary>
		/// 広告を見たかどうか
		/// </summary>
		[JsonProperty("is_watched")]
		public int is_watched;
	}

	public class UnityAdsIncentiveModel : ModelBase
	{
		public UnityAdsIncentiveModel()
		{
		}

		private static AutoSingleton<UnityAdsIncentiveModel> _sInstance = new AutoSingleton<UnityAdsIncentiveModel>();
		public static UnityAdsIncentiveModel Instance
		{
			get { return _sInstance; }
		}

		/// <summary>
		/// UnityAds情報取得
		/// </summary>
		/// <returns>UnityAds情報（UnityAdsIncentiveList）</returns>
		public Operation<UnityAdsIncentiveList> GetUnityAdsIncentive()
		{
			return ApiGetUnityAdsIncentive()
				.Reduce(api =>
				        {
					UnityAdsIncentiveList value = api.Result.Result;
					
					return Operation<UnityAdsIncentiveList>.Complete(value);
				});
		}
		
		[UseApi("GET", "/api/ads_incentive/list")]
		private Operation<JsonResponse<UnityAdsIncentiveList>> ApiGetUnityAdsIncentive()
		{
			return CallApi()
				.DeserializeAs<UnityAdsIncentiveList>();
		}

		/// <summary>
		/// 受取確認
		/// </summary>
		/// <returns> 広告を見たかどうか（UnityAdsIsWatch）</returns>
		public Operation<UnityAdsIsWatch> GetUnityAdsIsWatch(int scene)
		{
			return ApiGetUnityAdsIsWatch(scene)
				.Reduce(api => 
				        {
					UnityAdsIsWatch value = api.Result.Result;
					
					return Operation<UnityAdsIsWatch>.Complete(value);
				});
		}
		
		[UseApi("POST", "/api/unity_ads/is_watched")]
		private Operation<JsonResponse<UnityAdsIsWatch>> ApiGetUnityAdsIsWatch(int scene)
		{
			var form = new HttpFormUrlEncodedContent();
			// The int argument, named scene here, is sent under the form field name unity_ads_id.
			form.Data["unity_ads_id"] = scene.ToString();

			return CallApi(form)
				.DeserializeAs<UnityAdsIsWatch>();
		}

		/// <summary>
		/// 視聴登録
		/// </summary>
		/// <returns>広告を見たかどうか（UnityAdsIsWatch）</returns>
		public Operation<UnityAdsIsWatch> SetUnityAdsWatch(int scene)
		{
			return ApiSetUnityAdsWatch(scene)
				.Reduce(api =>
				        {
					UnityAdsIsWatch value = api.Result.Result;
					
					return Operation<UnityAdsIsWatch>.Complete(value);
				});
		}
		
		/// <summary>
		/// Builds the same form as ApiGetUnityAdsIsWatch but posts to the watched path, which
		/// records a view rather than only checking one.
		/// </summary>
		[UseApi("POST", "/api/unity_ads/watched")]
		private Operation<JsonResponse<UnityAdsIsWatch>> ApiSetUnityAdsWatch(int scene)
		{
			var form = new HttpFormUrlEncodedContent();
			form.Data["unity_ads_id"] = scene.ToString();

			return CallApi(form)
				.DeserializeAs<UnityAdsIsWatch>();
		}
	}
}
