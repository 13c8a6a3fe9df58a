/*
 * Draws gacha through the server and applies the results locally. GachaAsync posts the draw, then,
 * in its continuation, pushes the returned player info into the current profile, inserts any new
 * equipment into the local game database and records analytics before completing with the rewards.
 * GachaMaxAsync only picks the count and hands off to GachaAsync. The other public getters each
 * wrap one endpoint, throw OperationCanceledException when the call fails, and turn the payload
 * into a discount count, a rookie flag or a rate list. Available gacha groups are read from the
 * local database with no request.
 */
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.Models
{
    public sealed class GachaModel : ModelBase {
	    static Beltelio.Util.Specialized.AutoSingleton<GachaModel> _sInstance = new Beltelio.Util.Specialized.AutoSingleton<GachaModel>();

        /// <summary>
        /// Builds a new list on every call, so callers can reorder or trim it without touching the
        /// database query.
        /// </summary>
        public List<GachaGroupData> GetAvailableGachaGroups() 
		{
			// 期限切れを除いて"ID"順でリストを返す
			return GameDb
                .From<GachaGroupData>()
                .Where(g => g.WithinTimeWindow)
                .OrderBy(g => g.Id)
                .ToList() ;
        }

		/// <summary>
		/// The draw count comes from the option for the given discount flag, and the same flag is
		/// also sent to the server.
		/// </summary>
		public Operation<SetReward[]> GachaMaxAsync(GachaOptionData option, int a_IsDiscount) 
		{
			// 天井
			return GachaAsync(option, option.CurrentPossibleDrawCount(a_IsDiscount), a_IsDiscount);
		}

		public Operation<SetReward[]> GachaAsync(GachaOptionData option, int count,int a_discount) 
		{
            // A failed request completes with null rewards instead of throwing, unlike the getters
            // further down this class.
            return ApiDraw(option.Id, count,a_discount).Reduce(draw =>
            {
                if (!draw.Success) { return Operation<SetReward[]>.Complete(null); }

                var result = draw.Result.Result;
				// Diamond balances are captured before UpdatePlayerInfo runs, so the later
				// comparisons measure what the draw cost. For example, paid 100 before and 70
				// after gives a paid spend of 30.
				int paid = ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond;
				int free = ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond;

                if (result.PlayerInfo == null) 
				{
					// Returning here skips the profile update, the equipment insert and all
					// analytics.
					return null;
				}

                ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo(result.PlayerInfo);
				Debug.Log( result.PlayerInfo ) ;

                // 獲得アイテム
                if (result.Rewards == null) 
				{
                    Debug.Log("受け取れなかった");
					return null;
				}

                if (result.Equipments == null)
                {
                    Debug.Log("Equipmentsなし");
                }
                else
                {
                    // Equipment won in the draw is inserted so the local equipment table reflects
                    // the draw.
                    GameDb.From<Equipment>().InsertRange(result.Equipments);
                    Debug.Log(result.Equipments);
                }

                //ガチャリザルトは、アイテムの一覧を返却、処理終了
				if(option.CostType == GameItemType.Diamond) 
				{
					// 記録
					if(option.Type == GachaType.Set) {
						MetapsAnalyticsScript.TrackEvent("Gacha", "Gacha2Count", 1);	
					} else {
						MetapsAnalyticsScript.TrackEvent("Gacha", "Gacha1Count", 1);	
					}
		
					// Spend is reported only when a balance actually changed, so a draw paid
					// entirely from the other currency logs no zero entry for this one.
					if(paid != ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond) {
						MetapsAnalyticsScript.TrackSpend("Gacha", "paid", paid - ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond);	
					}
					if(free != ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond) {
						MetapsAnalyticsScript.TrackSpend("Gacha", "free", free - ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);	
					}
				} else {
					// 記録
					if(option.Type == GachaType.Set) {
						MetapsAnalyticsScript.TrackEvent("Gacha", "Gacha4Count", 1);	
					} else {
						MetapsAnalyticsScript.TrackEvent("Gacha", "Gacha3Count", 1);	
					}
				}

                return Operation<SetReward[]>.Complete(result.Rewards);
            });
		}

		public static GachaModel Instance {
			get { return (GachaModel)_sInstance; }
		}

		/// <summary>
		/// Sends the ID, count and discount flag as form fields, and the response body maps onto
		/// GachaDrawResult.
		/// </summary>
		[UseApi("POST", "/api/gacha/draw")]
        Operation<JsonResponse<GachaDrawResult>> ApiDraw(int gachaId, int num,int a_discount)
        {
            var data = new HttpFormUrlEncodedContent();
            data.Data["gacha_id"] = gachaId.ToString();
            data.Data["num"] = num.ToString();
            data.Data["is_discount"] = a_discount.ToString();
            return CallApi(data).DeserializeAs<GachaDrawResult>();
        }

		[JsonObject(MemberSerialization.OptIn)]
		class GachaDrawResult
		{
			[JsonProperty("user")]
			public PlayerInfo PlayerInfo { get; private set; }

			[JsonProperty("reward")]
			public SetReward[] Rewards { get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment[] Equipments { get; private set; } 
		}
        //割引情報取得
        [UseApi("POST", "/api/gacha/is_discount")]
        Operation<JsonResponse<ApiGetDiscountStatus>> Api_IsDiscount(int a_gacha_id) {
			var data = new HttpFormUrlEncodedContent() ;
			data.Data["gacha_id"] = a_gacha_id.ToString();
			return CallApi(data).DeserializeAs<ApiGetDiscountStatus>() ;
		}

		
		[JsonObject(MemberSerialization.OptIn)]
		class ApiGetDiscountCount {
			[JsonProperty("count_today")]
			public int Count_today = 0;
			[JsonProperty("count_one_day")]
			public int Count_one_day = 0;
		}

		[JsonObject(MemberSerialization.OptIn)]
		class ApiGetDiscountStatus {
			[JsonProperty("status")]
			public int Status = 0 ;
			[JsonProperty("cost")]
			public int Cost = 0 ;
			[JsonProperty("count")]
			public ApiGetDiscountCount Count = null ;
		}

		public Operation<int> Get_IsDiscount(int a_gacha_id){
			return Api_IsDiscount(a_gacha_id).Reduce(api => 
			{
				if (!api.Success) { throw new System.OperationCanceledException(); }
				var deserialized = api.Result.Result ;
				// Discounted draws left today are count_one_day minus count_today, forced to 0
				// when the status is zero or below or when the difference is negative. For
				// example, 3 per day with 1 used gives 2, and 3 per day with 5 used gives 0.
				int left = deserialized.Count.Count_one_day - deserialized.Count.Count_today ;
				if( deserialized.Status <= 0 ) {
					left = 0 ;
				}
				if( left <= 0 ) {
					left = 0 ;
				}
				return Operation<int>.Complete(left) ;
			});
		}

		//初心者かどいか
		[UseApi("GET", "/api/is_rookie")]
        Operation<JsonResponse<ApiGetStatus>> Api_IsRookie() {
			return CallApi().DeserializeAs<ApiGetStatus>() ;
		}
		
		[JsonObject(MemberSerialization.OptIn)]
		class ApiGetStatus {
			[JsonProperty("status")]
			public int Status = 0 ;
		}

		public Operation<bool> Get_IsRookie(){
			return Api_IsRookie().Reduce(api => 
			{
				if (!api.Success) { throw new System.OperationCanceledException(); }
				var deserialized = api.Result.Result ;

				// Only a status of exactly 1 counts as rookie. Any other value gives false,
				// including the initializer's 0 when the field is absent.
				return Operation<bool>.Complete(deserialized.Status == 1) ;
			});
		}
		
		//獲得確率一覧
        [UseApi("POST", "/api/gacha/rate_info")]
        Operation<JsonResponse<List<GachaRateData>>> Api_GachaPercent(int a_gacha_id) {
			var data = new HttpFormUrlEncodedContent() ;
			data.Data["gacha_id"] = a_gacha_id.ToString();
			return CallApi(data).DeserializeAs<List<GachaRateData>>() ;
		}

		/// <summary>
		/// Passes the deserialized rate list through unchanged.
		/// </summary>
		public Operation<List<GachaRateData>> Get_GachaPercent(int a_gacha_id){
			return Api_GachaPercent(a_gacha_id).Reduce(api => 
			{
				if (!api.Success) { throw new System.OperationCanceledException(); }
				var deserialized = api.Result.Result ;

				return Operation<List<GachaRateData>>.Complete(deserialized) ;
			});
		}
    }
}
