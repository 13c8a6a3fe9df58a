/*
 * Looks up furniture definitions in the local game database and wraps a set of server calls for a
 * player's room: loading and saving the furniture layout, selling an item, reading and setting a
 * room option, checking whether a visitor may enter, viewing another user's layout, sending and
 * collecting likes, and picking a random room to visit. Every server call is split in two: a
 * private method tagged with UseApi calls CallApi (with form content for the POST calls) and
 * deserializes the response into a nested result type, and a public wrapper chains it with Reduce,
 * throws OperationCanceledException when the response is not successful, and completes with the
 * unwrapped result. The sell, send-like and receive-like wrappers also push the returned user
 * record into Session.CurrentPlayer before completing. The nested classes use opt-in JSON, so only
 * members marked JsonProperty are read or written.
 */
using UnityEngine;
using System.Collections;
using Beltelio;
using Beltelio.Net;
using Beltelio.Net.Http;
using Beltelio.Data;
using System;
using Newtonsoft.Json;
using LitJson;
using System.Linq;
using System.Collections.Generic;

namespace Solnelix.Models
{
	/// <summary>
	/// 家具アイテム
	/// </summary>
	public class FurnitureModel : ModelBase
	{		
		// シングルトンインスタンス
		private static FurnitureModel _sInstance  = new FurnitureModel();
		
		/// <summary>
		/// シングルトンインスタンス
		/// </summary>
		public static FurnitureModel Instance { get{ return _sInstance; } }
		
		/// <summary>
		/// Returns every FurnitureData row from GameDb except null entries, as a new list built by
		/// ToList.
		/// </summary>
		public List<FurnitureData> GetFurnitureData ( )
		{
			return GameDb.From<FurnitureData>().Where(b => b != null).ToList();
		}
		public FurnitureData GetFurnitureData (int a_id)
		{
			IList<FurnitureData> Furniture = GameDb.From<FurnitureData>().Where(b => b.Id == a_id).ToList().AsReadOnly();
			
			// Returns the first row whose Id matches; if no row matches, the list is empty and
			// this index throws.
			return Furniture[0];

		}


		
		
		
		/// <summary>
		/// 家具データ取得
		/// </summary>
		[UseApi("GET", "/api/room/item_list")]
		private Operation<JsonResponse<Get_MyFurnitureDataResult[]>> ApiGet_MyFurnitureData()
		{
			// A GET with no form body; each array element pairs an owned item with its furniture
			// definition.
			return CallApi().DeserializeAs<Get_MyFurnitureDataResult[]>();
		}
		
		public Operation<IList<Get_MyFurnitureDataResult>> GetMyFurnitureData()
		{
			// Reduce runs after the request finishes; the returned operation completes with the
			// deserialized array itself, handed out as an IList.
			return this.ApiGet_MyFurnitureData().Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				return Operation<IList<Get_MyFurnitureDataResult>>.Complete( result );
				
			});
			
			
		}
		
		/// <summary>
		/// 家具データ
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Get_MyFurnitureDataResult
		{	
			/// <summary>
			/// The "furniture" key holds the player's owned copy, while "detail" below holds the
			/// shared definition, so each entry carries both.
			/// </summary>
			[JsonProperty("furniture")]
			public MyFurnitureData MyFurniture { get; private set; }
			
			[JsonProperty("detail")]
			public FurnitureData Furniture { get; private set; }
		}
		
		/// <summary>
		/// Outgoing layout row; the property names match the JSON keys exactly, which matters
		/// because SetMyFurnitureData serializes it with LitJson, which uses member names rather
		/// than the Newtonsoft JsonProperty names.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Out_MyFurnitureData
		{
			[JsonProperty("id")]
			public int id { get; set; }
			
			[JsonProperty("user_id")]
			public int user_id { get; set; }
			
			[JsonProperty("room_item_id")]
			public int room_item_id { get; set; }
			
			[JsonProperty("placed_id")]
			public int placed_id { get; set; }
			
			[JsonProperty("pos_x")]
			public int pos_x { get; set; }

			[JsonProperty("pos_y")]
			public int pos_y { get; set; }
			
			[JsonProperty("depth")]
			public int depth { get; set; }
			
			[JsonProperty("rot")]
			public int rot { get; set; }

			[JsonProperty("special_parent_placed_id")]
			public int special_parent_placed_id { get; set; }
		}
		
		
		[UseApi("POST", "/api/room/fix_over")]
		private Operation<JsonResponse<CampaignSendResult>> ApiSet_MyFurnitureData(string json)
		{
			var content = new HttpFormUrlEncodedContent();
			// The whole layout list travels as one JSON string in the single "furnish" form field,
			// not as separate fields.
			content.Data["furnish"] = json;
			return CallApi( content ).DeserializeAs<CampaignSendResult>();
		}
		public Operation<CampaignSendResult> SetMyFurnitureData(List<Out_MyFurnitureData> a_MyFurniture)
		{
			// An empty list still serializes to a JSON array and is sent.
			string json = JsonMapper.ToJson( a_MyFurniture );
			
			return this.ApiSet_MyFurnitureData(json).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				return Operation<CampaignSendResult>.Complete(  result );
				
			});
		}



		[UseApi("POST", "/api/room/sell")]
		private Operation<JsonResponse<SaleFurnitureResult>> ApiSellFurniture(int a_MyRoomData_Id)
		{
			var content = new HttpFormUrlEncodedContent();
			// Only the owned item's Id reaches the server; the rest of MyFurnitureData is not
			// sent.
			content.Data["id"] = a_MyRoomData_Id.ToString();
			
			return CallApi( content ).DeserializeAs<SaleFurnitureResult>();
		}
		public Operation<SaleFurnitureResult> SellFurniture(MyFurnitureData a_MyRoomData)
		{
			
			return this.ApiSellFurniture(a_MyRoomData.Id).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				// The server returns the updated user record, which is applied to the current
				// player before the operation completes.
				Session.CurrentPlayer.UpdatePlayerInfo(result.playerInfo);
				return Operation<SaleFurnitureResult>.Complete(  result );
				
			});
		}
		[JsonObject(MemberSerialization.OptIn)]
		public class SaleFurnitureResult
		{
			[JsonProperty("user")]
			public PlayerInfo playerInfo { get; set; }
		}
		
		
		[UseApi("GET", "/api/room/get_option")]
		private Operation<JsonResponse<MyRoomData[]>> ApiGet_RoomOption()
		{
			return CallApi().DeserializeAs<MyRoomData[]>();
		}
		public Operation<MyRoomData[]> Get_RoomOption()
		{
			return this.ApiGet_RoomOption().Reduce(api => {

				// Unlike the other wrappers, this one checks each layer in turn (response, success
				// flag, outer result, inner array) and returns null from Reduce with a log line at
				// the first missing layer; only the unsuccessful case throws.
				if(api == null){
					Debug.Log("Get_RoomOption() null");
					return null;
				}

				if(!api.Success){
					throw new OperationCanceledException();
				}
				if(api.Result == null){
					Debug.Log("Get_RoomOption().Result null");
					return null;
				}
				var result = api.Result.Result;
				if(result == null){
					Debug.Log("Get_RoomOption().Result.Result null");
					return null;
				}

				return Operation<MyRoomData[]>.Complete(  result );
				
			});
		}
		
		
		
		
		[UseApi("POST", "/api/room/set_option")]
		private Operation<JsonResponse<CampaignSendResult>> ApiSet_RoomOption(MyRoomData a_MyRoomData)
		{
			var content = new HttpFormUrlEncodedContent();
			// Only the "security" key is sent, with the Security value's ToString as its value; no
			// other MyRoomData member is sent.
			content.Data["key"] = "security";
			content.Data["value"] = a_MyRoomData.Security.ToString();
			return CallApi( content ).DeserializeAs<CampaignSendResult>();
		}
		public Operation<CampaignSendResult> Set_RoomOption(MyRoomData a_MyRoomData)
		{	
			return this.ApiSet_RoomOption(a_MyRoomData).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}

				var result = api.Result.Result;
				return Operation<CampaignSendResult>.Complete(  result );
				
			});
		}
		
		
		
		/// <summary>
		/// オレの部屋に入れるかどうか
		/// </summary>
		[UseApi("POST", "/api/room/receive_visitor")]
		private Operation<JsonResponse<IsInRoomResult>> ApiGet_IsInRoom(int visitor_user_id)
		{
			var content = new HttpFormUrlEncodedContent();
			// The visitor's id is sent as a form field; the server decides and returns is_ok.
			content.Data["visitor_user_id"] = visitor_user_id.ToString();
			return CallApi( content ).DeserializeAs<IsInRoomResult>();
		}
		
		public Operation<bool> Get_IsInRoom( int target_user_id )
		{
			return this.ApiGet_IsInRoom(target_user_id).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				// Only an is_ok of exactly 1 yields true; 0, 2 or any other integer yields false.
				return Operation<bool>.Complete( result.Is_ok == 1 );
				
			});
		}

		/// <summary>
		/// Private because Get_IsInRoom reduces it to a bool before it leaves the class.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class IsInRoomResult
		{
			[JsonProperty("is_ok")]
			public int Is_ok { get; private set; }
		}

		
		
		
		/// <summary>
		/// 家具データ取得
		/// </summary>
		[UseApi("POST", "/api/room/layout")]
		private Operation<JsonResponse<Get_MyFurnitureDataResult[]>> ApiGet_UserFurnitureData( int target_user_id  )
		{
			var content = new HttpFormUrlEncodedContent();
			// Same entry type as the player's own item list, but fetched by POST for the given
			// target_user_id.
			content.Data["target_user_id"] = target_user_id.ToString();
			
			return CallApi( content ).DeserializeAs<Get_MyFurnitureDataResult[]>();
		}
		
		public Operation<IList<Get_MyFurnitureDataResult>> GetUserFurnitureData( int target_user_id )
		{
			return this.ApiGet_UserFurnitureData(target_user_id).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				return Operation<IList<Get_MyFurnitureDataResult>>.Complete( result );
				
			});
		}

		/// <summary>
		/// いいね!送信可能数と贈ったいいねを見る
		/// </summary>
		[UseApi("POST", "/api/like/is_send")]
		private Operation<JsonResponse<IsSendNiceResult>> ApiGet_IsSendNice( int target_user_id )
		{
			var content = new HttpFormUrlEncodedContent();
			content.Data["target_user_id"] = target_user_id.ToString();
			
			return CallApi( content ).DeserializeAs<IsSendNiceResult>();
		}
		
		/// <summary>
		/// Returns the whole status object: today's send count, the daily maximum, a status code
		/// and the target's like total.
		/// </summary>
		public Operation<IsSendNiceResult> Get_IsSendNice( int target_user_id )
		{
			return this.ApiGet_IsSendNice(target_user_id).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				return Operation<IsSendNiceResult>.Complete( result );
				
			});
		}



		[JsonObject(MemberSerialization.OptIn)]
		public class IsSendNiceResult
		{
			[JsonProperty("send_max_a_day")]
			public int Send_Max { get; set; }

			[JsonProperty("today_send")]
			public int Today_Send { get; set; }

			[JsonProperty("status")]
			public int Status { get; set; }





			/// <summary>
			/// Read as a string, unlike the integer counts above.
			/// </summary>
			[JsonProperty("target_receive_like")]
			public string TotalLike { get; set; }

		}






		/// <summary>
		/// いいね!送信
		/// </summary>
		[UseApi("POST", "/api/like/send")]
		private Operation<JsonResponse<SendNiceResult>> Api_SendNice( int target_user_id )
		{
			// Sends one like to the target user; the response carries both the sender's reward and
			// the updated user record.
			var content = new HttpFormUrlEncodedContent();
			content.Data["target_user_id"] = target_user_id.ToString();
			
			return CallApi( content ).DeserializeAs<SendNiceResult>();
		}
		
		public Operation<LikeSendRewardResult> Get_SendNice( int target_user_id )
		{
			return this.Api_SendNice(target_user_id).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				// The user record is applied here, and only the reward is handed to the caller, so
				// the PlayerInfo does not leave this method.
				Session.CurrentPlayer.UpdatePlayerInfo(result.playerInfo);
				return Operation<LikeSendRewardResult>.Complete( result.Reward );
				
			});
		}

		/// <summary>
		/// 送信済 いいね!リスト取得
		/// </summary>
		[UseApi("GET", "/api/like/history")]
		private Operation<JsonResponse<NiceListResult[]>> Api_GetNiceList()
		{
			return CallApi().DeserializeAs<NiceListResult[]>();
		}
		
		public Operation<NiceListResult> Get_NiceList()
		{
			return this.Api_GetNiceList().Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				// The server answers with an array, but only its first element is returned; an
				// empty array makes this index throw.
				return Operation<NiceListResult>.Complete( result[0] );
				
			});
		}

		/// <summary>
		/// The reward shape shared by the send-like response and the history's rewards list.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class LikeSendRewardResult
		{
			[JsonProperty("item_type")]
			public int ItemType { get; set; }
			
			[JsonProperty("item_id")]
			public int ItemId { get; set; }
			
			[JsonProperty("amount")]
			public int Amount { get; set; }

			[JsonProperty("item_para")]
			public int ItemPara { get; set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class SendNiceResult
		{
			[JsonProperty("like_send_reward")]
			public LikeSendRewardResult Reward { get; set; }

			[JsonProperty("user")]
			public PlayerInfo playerInfo { get; set; }
		}

		/// <summary>
		/// Inherits the profile members of OthersSummaryProfile and adds the received flag and send
		/// time.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]		// いいね!履歴一覧
		public class NiceHistoryResult : OthersSummaryProfile
		{
			[JsonProperty("is_received")]
			public int IsReceived {	get;	protected set; }
			
			/// <summary>
			/// Unix time from the server. LocalTimeSendDate takes the time elapsed on the server
			/// clock and subtracts it from the local clock: if server now is 12:00 and the send was
			/// 11:30, 30 minutes have elapsed, so a local now of 20:05 gives 19:35.
			/// </summary>
			[JsonProperty("send_date")]
			public long SendDate { get; protected set; }					// 送信日時
			
			/// <summary>常に日付フォーマットを合わせる為に変換</summary>
			public DateTime ServerTimeSendDate { get { return ServerTime.FromUnixTime(SendDate); } }
			
			/// <summary>サーバー時間からローカル時間に逆算</summary>
			public DateTime LocalTimeSendDate { get { return DateTime.Now - (SessionContext.Current.ServerTime.Now - ServerTimeSendDate); } }		
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class NiceListResult
		{
			/// <summary>
			/// The totals and the daily allowance arrive as strings, not integers.
			/// </summary>
			[JsonProperty("receive_total")]
			public string RecvTotalLike { get; set;}
			
			[JsonProperty("send_total")]
			public string SendTotalLike { get; set;}

			[JsonProperty("can_send_like")]
			public string CanSendDayLike { get; set;}

			[JsonProperty("history")]
			public NiceHistoryResult[] History { get; set;}

			[JsonProperty("rewards")]
			public LikeSendRewardResult[] Reward { get; set;}
		}

		/// <summary>
		/// Same fields as LikeSendRewardResult plus sender_id, identifying which sender's like
		/// produced each reward.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class LikeRecvRewardResult
		{
			[JsonProperty("sender_id")]
			public int Sender_id { get; set; }

			[JsonProperty("item_type")]
			public int ItemType { get; set; }
			
			[JsonProperty("item_id")]
			public int ItemId { get; set; }
			
			[JsonProperty("amount")]
			public int Amount { get; set; }

			[JsonProperty("item_para")]
			public int ItemPara { get; set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class RecvNiceResult
		{
			/// <summary>
			/// One collection call returns how many likes were received, every reward earned from
			/// them, and the updated user record.
			/// </summary>
			[JsonProperty("receive_count")]
			public int ReceiveCount { get; set; }
			
			[JsonProperty("like_receive_rewards")]
			public LikeRecvRewardResult[] Reward { get; set; }

			[JsonProperty("user")]
			public PlayerInfo playerInfo { get; set; }
		}

		/// <summary>
		/// 受信いいね!獲得
		/// </summary>
		[UseApi("GET", "/api/like/receive")]
		private Operation<JsonResponse<RecvNiceResult>> Api_RecvNice()
		{
			// A GET with no parameters; the server picks which received likes are collected.
			return CallApi().DeserializeAs<RecvNiceResult>();
		}
		
		public Operation<RecvNiceResult> Get_RecvNice()
		{
			return this.Api_RecvNice().Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;
				// The user record is applied before completing, and unlike Get_SendNice, the full
				// result with its PlayerInfo is also returned.
				Session.CurrentPlayer.UpdatePlayerInfo(result.playerInfo);

				return Operation<RecvNiceResult>.Complete( result );
			});
		}

		/// <summary>
		/// 移動先ユーザー
		/// </summary>
		[UseApi("POST", "/api/room/random_visit")]
		private Operation<JsonResponse<RandomRoomUserResult>> Api_RandomRoomUser(int a_target_type)
		{
			var content = new HttpFormUrlEncodedContent();
			// target_type is forwarded as given; its values are not checked here.
			content.Data["target_type"] = a_target_type.ToString();
			
			return CallApi( content ).DeserializeAs<RandomRoomUserResult>();
		}
		
		public Operation<int> Get_RandomRoomUser(int a_target_type)
		{
			return this.Api_RandomRoomUser(a_target_type).Reduce(api => {
				if(!api.Success){
					throw new OperationCanceledException();
				}
				
				var result = api.Result.Result;

				// Only the chosen user's id is returned; the caller is expected to use it for the
				// visit.
				return Operation<int>.Complete( result.Target_user_id );
			});
		}
		[JsonObject(MemberSerialization.OptIn)]
		public class RandomRoomUserResult
		{
			[JsonProperty("target_user_id")]
			public int Target_user_id { get; set; }
		}

	}
}
