/*
 * Defines the JSON shapes that two holdover GET endpoints return, along with a singleton model
 * that fetches them. Each public Get method calls its private Api method. That method sends the
 * request with CallApi and deserializes the body into a JsonResponse<TakeOverResult>. Reduce then
 * unwraps the inner TakeOverResult into an already-completed operation. TakeOverRank keeps the
 * grades as letter strings, and ConvStrToNum turns one chosen grade into a number.
 */
using System;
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
	/// <summary>
	/// OptIn means Json.NET reads and writes only the fields marked with [JsonProperty].
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class TakeOverResult
	{
		// 引き継ぎポイント
		[JsonProperty("point")]
		public TakeOverPoint point;

		// ランキング
		[JsonProperty("rank")]
		public TakeOverRank rank;

		/// <summary>
		/// シリアルコード
		/// </summary>
		[JsonProperty("serial_code")]
		public string serial_code;

		/// <summary>
		/// ステータス
		/// </summary>
		[JsonProperty("status")]
		public int status;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class TakeOverPoint
	{
		/// <summary>
		/// ダイヤ数
		/// </summary>
		[JsonProperty("diamond")]
		public int diamond;

		/// <summary>
		/// フレンドポイント
		/// </summary>
		[JsonProperty("friend_point")]
		public int friend_point;

		/// <summary>
		/// レベル
		/// </summary>
		[JsonProperty("level")]
		public int level;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class TakeOverRank
	{
		public enum Type
		{
			DIAMOND,
			FRIEND,
			LEVEL
		}
		
		/// <summary>
		/// ダイヤ
		/// </summary>
		[JsonProperty("diamond")]
		public string diamond;
		
		/// <summary>
		/// フレンドポイント
		/// </summary>
		[JsonProperty("friend_point")]
		public string friend_point;
		
		/// <summary>
		/// レベル
		/// </summary>
		[JsonProperty("level")]
		public string level;

		private static Dictionary<string, int> _rankDict;

		/// <summary>
		/// 表示タイプ毎に変換.
		/// </summary>
		/// <returns>The string to number.</returns>
		/// <param name="t">T.</param>
		public int ConvStrToNum(Type t)
		{
			string rankStr = string.Empty;
			int rankNum = 0;

			switch(t)
			{
			case Type.DIAMOND:rankStr = diamond;break;
			case Type.FRIEND:rankStr = friend_point;break;
			case Type.LEVEL:rankStr = level;break;
			}

			switch(rankStr)
			{
			case "S":rankNum = 1;break;
			case "A":rankNum = 2;break;
			case "B":rankNum = 3;break;
			case "C":rankNum = 4;break;
			case "D":rankNum = 5;break;
			default:
				Debug.Log("!!!!! No Data !!!!!");
				rankNum = 5;break;
			}
			return rankNum;
		}
	
	}

	public class TakeOverModel : ModelBase
	{
		public TakeOverModel()
		{
		}

		/// <summary>
		/// Instance hands out this AutoSingleton field where a TakeOverModel is expected, so it
		/// relies on AutoSingleton&lt;T&gt; converting implicitly to T.
		/// </summary>
		private static AutoSingleton<TakeOverModel> _sInstance = new AutoSingleton<TakeOverModel>();
		public static TakeOverModel Instance
		{
			get { return _sInstance; }
		}
		
		/// <summary>
		/// 引き継ぎ登録データ取得
		/// </summary>
		/// <returns>引き継ぎデータ（TakeOverResult）</returns>
		public Operation<TakeOverResult> GetTakeOverRegist()
		{
			// api.Result is the JsonResponse and its Result is the deserialized body. That object
			// is passed on unchanged as the completed value.
			return ApiGetTakeOverRegist()
				.Reduce(api =>
				        {
					TakeOverResult value = api.Result.Result;
					
					return Operation<TakeOverResult>.Complete(value);
				});
		}
		
		/// <summary>
		/// UseApi pairs this method with a GET on the holdover regist path. CallApi is given no
		/// form, so the request has no body.
		/// </summary>
		[UseApi("GET", "/api/holdover/regist")]
		private Operation<JsonResponse<TakeOverResult>> ApiGetTakeOverRegist()
		{
			return CallApi()
				.DeserializeAs<TakeOverResult>();
		}

		/// <summary>
		/// 引き継ぎデータ取得
		/// </summary>
		/// <returns>引き継ぎデータ（TakeOverResult）</returns>
		public Operation<TakeOverResult> GetTakeOverShow()
		{
			return ApiGetTakeOverShow()
				.Reduce(api =>
				        {
					TakeOverResult value = api.Result.Result;
					
					return Operation<TakeOverResult>.Complete(value);
				});
		}
		
		/// <summary>
		/// Same pattern as ApiGetTakeOverRegist, differing only in the path.
		/// </summary>
		[UseApi("GET", "/api/holdover/show")]
		private Operation<JsonResponse<TakeOverResult>> ApiGetTakeOverShow()
		{
			return CallApi()
				.DeserializeAs<TakeOverResult>();
		}
	}
}
