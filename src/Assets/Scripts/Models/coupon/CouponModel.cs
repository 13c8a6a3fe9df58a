using System.Collections.Generic;

using Beltelio;
using Beltelio.Net;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;

using UnityEngine;

using Yahoo.Games.Shopping;

namespace Solnelix.Models
{
	public class CouponModel : ModelBase
	{
		private static AutoSingleton<CouponModel> _sInstance = new AutoSingleton<CouponModel>();
		
		public static CouponModel Instance {
			get { return _sInstance; }
		}
		
		[UseApi( "GET", "/api/coupon/lineup" )]
		private Operation<JsonResponse<CouponContentLineupList>> ApiGetCouponLineupList()
		{
			return CallApi().DeserializeAs<CouponContentLineupList>();
		}

		public Operation<CouponContentLineupList> GetCouponLineupList()
		{
			return ApiGetCouponLineupList().Reduce(api => Operation.Complete(api.Result.Result));
		}

		public bool GetDetail( CouponContentBase coupon, ShoppingController.DoneDelegate done, ShoppingController.FailDelegate fail, MonoBehaviour mono )
		{
			Debug.Log( "YConnectController.Instance.CheckSignUp() :" + YConnectController.Instance.CheckSignUp() );
			if( YConnectController.Instance.CheckSignUp() == 0 ) {
				return false;
			}

			Debug.Log( "coupon.coupon_id:" + coupon.coupon_id );
			ShoppingController ctrl = ShoppingController.getInstance( mono );
			ctrl.OnDone = done;
			ctrl.OnFail = fail;
			ctrl.GetCouponDetail( YConnectController.Instance._user_info.accessToken, coupon.coupon_id );
			return true;
		}

		public bool AddCoupon( string coupon_id, ShoppingController.DoneDelegate done, ShoppingController.FailDelegate fail, MonoBehaviour mono )
		{
			if( YConnectController.Instance.CheckSignUp() == 0 ) {
				return false;
			}

			#if DEBUG
			Debug.Log( "coupon.coupon_id:" + coupon_id );
			#endif
			ShoppingController ctrl = ShoppingController.getInstance( mono );
			ctrl.OnDone = done;
			ctrl.OnFail = fail;
			List<string> cids = new List<string>();
			cids.Add( coupon_id );
			ctrl.AddCoupon( YConnectController.Instance._user_info.accessToken, cids );
			return true;
		}

		[UseApi( "POST", "/api/coupon/my_coupon" )]
		private Operation<JsonResponse<CouponContentOwnList>> ApiGetCouponMyList(int page)
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			req.Data["page"] = page.ToString();
			return CallApi(req).DeserializeAs<CouponContentOwnList>();
		}
		
		public Operation<CouponContentOwnList> GetCouponMyList(int page = 0)
		{
			return ApiGetCouponMyList(page).Reduce(api => Operation.Complete(api.Result.Result));
		}

		[UseApi( "POST", "/api/coupon/history" )]
		private Operation<JsonResponse<CouponContentHistoryList>> ApiGetCouponHistoryList(int page)
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			req.Data["page"] = page.ToString();
			return CallApi(req).DeserializeAs<CouponContentHistoryList>();
		}
		
		public Operation<CouponContentHistoryList> GetCouponHistoryList(int page = 0)
		{
			return ApiGetCouponHistoryList(page).Reduce(api => Operation.Complete(api.Result.Result));
		}

		[UseApi( "GET", "/api/banner_coupon/list" )]
		private Operation<JsonResponse<BannerCouponList>> ApiBannerCouponList()
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			return CallApi(req).DeserializeAs<BannerCouponList>();
		}

		public Operation<BannerCouponList> GetBannerCouponList()
		{
			return ApiBannerCouponList().Reduce(api => Operation.Complete(api.Result.Result));
		}
		
		[UseApi( "POST", "/api/coupon/get" )]
		private Operation<JsonResponse<CouponResult>> ApiGetCouponGet(int couponID, string token = "")
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			req.Data["coupon_id"] = couponID.ToString();
			req.Data["token"] = token;
			return CallApi(req).DeserializeAs<CouponResult>();
		}
		
		public Operation<CouponResult> GetCouponGet(int couponID, string token = "")
		{
			return ApiGetCouponGet(couponID, token).Reduce(api => Operation.Complete(api.Result.Result));
		}
		
		[UseApi( "POST", "/api/coupon/use" )]
		private Operation<JsonResponse<CouponResult>> ApiCouponUse(int couponID)
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			req.Data["coupon_id"] = couponID.ToString();
			return CallApi(req).DeserializeAs<CouponResult>();
		}
		
		public Operation<CouponResult> CouponUse(int couponID)
		{
			return ApiCouponUse(couponID).Reduce(api => Operation.Complete(api.Result.Result));
		}

		[UseApi( "POST", "/api/coupon/delete" )]
		private Operation<JsonResponse<CouponDeleteResultList>> ApiCouponUse(int[] couponIDs)
		{
			HttpFormUrlEncodedContent req = new HttpFormUrlEncodedContent();
			string cids = string.Empty;
			
			for( int i = 0; i < couponIDs.Length; i++ ) {
				if( i > 0 )
					cids += ",";
				cids += couponIDs[i].ToString();
			}
			
			req.Data["coupon_ids"] = cids;
			return CallApi(req).DeserializeAs<CouponDeleteResultList>();
		}
		
		public Operation<CouponDeleteResultList> CouponDelete(int[] couponIDs)
		{
			return ApiCouponUse(couponIDs).Reduce(api => Operation.Complete(api.Result.Result));
		}
	}
}
