using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Solnelix.Models {
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentLineup : CouponContentBase {
		[JsonProperty("have")]
		public int have;

		[JsonProperty("start_at")]
		public long start_at;

		[JsonProperty("end_at")]
		public long end_at;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentLineupList  {
		[JsonProperty("normal")]
		public List<CouponContentLineup> normal;
		
		[JsonProperty("event")]
		public List<CouponContentLineup> events;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentOwn : CouponContentBase {
		[JsonProperty("expire_at")]
		public long expire_at;
		
		[JsonProperty("receive_at")]
		public long receive_at;
		
		[JsonProperty("use_at")]
		public long use_at;
		
		[JsonProperty("my_id")]
		public int my_id;
		
		[JsonProperty("unique_item")]
		public string unique_item;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentPage {
		[JsonProperty("page_total")]
		public int page_total;
		
		[JsonProperty("current_page")]
		public int current_page;
		
		[JsonProperty("coupon_per_page")]
		public int coupon_per_page;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentOwnList  {
		[JsonProperty("my_coupon")]
		public List<CouponContentOwn> list;
		
		[JsonProperty("page")]
		public CouponContentPage page;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentHistory {
		[JsonProperty("coupon_id")]
		public int coupon_id;
		
		[JsonProperty("id")]
		public int id;
		
		[JsonProperty("expire_at")]
		public long expire_at;
		
		[JsonProperty("receive_at")]
		public long receive_at;
		
		[JsonProperty("used_at")]
		public long used_at;
		
		[JsonProperty("deleted_at")]
		public long deleted_at;
		
		[JsonProperty("type")]
		public int type;
		
		[JsonProperty("name")]
		public string name;
		
		[JsonProperty("explanation")]
		public string explanation;
		
		[JsonProperty("caption")]
		public string caption;
		
		[JsonProperty("point")]
		public int point;
		
		[JsonProperty("start_at")]
		public long start_at;
		
		[JsonProperty("end_at")]
		public long end_at;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponContentHistoryList  {
		[JsonProperty("history")]
		public List<CouponContentHistory> list;
		
		[JsonProperty("page")]
		public CouponContentPage page;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class CouponResult {
		public enum ERROR {	
			NONE,
			coupon3010,
			coupon3011,
			coupon3013,
			coupon3001,
			coupon3003,
			coupon3004,
			coupon3005,
			coupon3006,
			coupon3007,
			coupon3008,
			coupon3101,
			coupon3009,
			coupon3012,
			coupon1001,
			unknown,
			TOKEN,
		}
		
		[JsonProperty("status")]
		public int status;
		
		[JsonProperty("error")]
		public string error;

		public int ConvError() {
			if( error == null )
				return -1;
			
			if( error.Contains( "coupon-3010" ) )
				return (int)ERROR.coupon3010;
			if( error.Contains( "coupon-3011" ) )
				return (int)ERROR.coupon3011;
			if( error.Contains( "coupon-3013" ) )
				return (int)ERROR.coupon3013;
			if( error.Contains( "coupon-3001" ) )
				return (int)ERROR.coupon3001;
			if( error.Contains( "coupon-3003" ) )
				return (int)ERROR.coupon3003;
			if( error.Contains( "coupon-3004" ) )
				return (int)ERROR.coupon3004;
			if( error.Contains( "coupon-3005" ) )
				return (int)ERROR.coupon3005;
			if( error.Contains( "coupon-3006" ) )
				return (int)ERROR.coupon3006;
			if( error.Contains( "coupon-3007" ) )
				return (int)ERROR.coupon3007;
			if( error.Contains( "coupon-3008" ) )
				return (int)ERROR.coupon3008;
			if( error.Contains( "coupon-3101" ) )
				return (int)ERROR.coupon3101;
			if( error.Contains( "coupon-3009" ) )
				return (int)ERROR.coupon3009;
			if( error.Contains( "coupon-3012" ) )
				return (int)ERROR.coupon3012;
			if( error.Contains( "coupon-1001" ) )
				return (int)ERROR.coupon1001;
						
			#if DEBUG
			Debug.Log( error );
			#endif
			
			return (int)ERROR.unknown;
		}
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDeleteResult {
		[JsonProperty("id")]
		public int id;
		
		[JsonProperty("status")]
		public int status;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDeleteResultList {
		[JsonProperty("deleted")]
		public List<CouponDeleteResult> deleted;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailOrignResultSet {
		[JsonProperty("ResultSet")]
		public CouponDetailOrignResult[] ResultSet;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailOrignResult {
		[JsonProperty("Result")]
		public CouponDetailOrign Result;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailOrign {
		[JsonProperty("Id")]
		public string Id;
		
		[JsonProperty("Title")]
		public string Title;
		
		[JsonProperty("Description")]
		public string Description;
		
		[JsonProperty("Store")]
		public string Store;
		
		[JsonProperty("Image")]
		public string Image;
		
		[JsonProperty("Url")]
		public string Url;
		
		[JsonProperty("Type")]
		public int Type;
		
		[JsonProperty("Discount")]
		public CouponDetailDiscount Discount;
		
		[JsonProperty("Combine")]
		public int Combine;
		
		[JsonProperty("Count")]
		public CouponDetailCount Count;
		
		[JsonProperty("Date")]
		public CouponDetailDate Date;
		
		[JsonProperty("Public")]
		public int Public;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailCategory {
		[JsonProperty("Id")]
		public string Id;
		
		[JsonProperty("Name")]
		public string Name;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailDiscount {
		[JsonProperty("Type")]
		public int Type;
		
		[JsonProperty("Price")]
		public string Price;
		
		[JsonProperty("Ratio")]
		public string Ratio;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailCount {
		[JsonProperty("UserUseLimit")]
		public int UserUseLimit;
		
		[JsonProperty("AllUseLimit")]
		public int AllUseLimit;
		
		[JsonProperty("AllUseNum")]
		public int AllUseNum;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailDate {
		[JsonProperty("Pub")]
		public CouponDetailDateIn Pub;
		
		[JsonProperty("Use")]
		public CouponDetailDateIn Use;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailDateIn {
		[JsonProperty("Start")]
		public long Start;
		
		[JsonProperty("End")]
		public long End;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class CouponDetailOrder {
		[JsonProperty("Price")]
		public string Price;
		
		[JsonProperty("Count")]
		public string Count;
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class BannerCouponList {
		[JsonProperty("banners")]
		public List<BannerCoupon> banners;
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class BannerCoupon {
		[JsonProperty("id")]
		public int id;

		[JsonProperty("title")]
		public string title;

		[JsonProperty("view_day")]
		public int view_day;

		[JsonProperty("transfer")]
		public int transfer;

		[JsonProperty("sort")]
		public int sort;

		[JsonProperty("assetbundle_name")]
		public string assetbundle_name;

		[JsonProperty("banner_url")]
		public string banner_url;

		[JsonProperty("start_at")]
		public long start_at;

		[JsonProperty("end_at")]
		public long end_at;

		[JsonProperty("caption")]
		public string caption;

		[JsonProperty("picture")]
		public string picture;
	}

}
