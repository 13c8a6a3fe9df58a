/*
 * Handles gifts and serial-code campaigns against the server and mirrors their effects locally.
 * Listing gifts for a source stores that list's first gift ID and the per-source counts in
 * Session. AcceptManyAsync reads that stored ID back, so a listing for the same source should come
 * before a bulk accept. Single and bulk accepts both update the current player from the response
 * and insert any returned equipment and paint pieces before completing with the rewards.
 */
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    public sealed class GiftModel : ModelBase {
		/// <summary>
		/// Session keys under which GetReceivedGiftsAsync records the newest gift ID per source,
		/// read back by AcceptManyAsync.
		/// </summary>
		const string LatestSchoolGiftIdSessionKey = "LatestSchoolGiftId";
		const string LatestUserGiftIdSessionKey = "LatestUserGiftId";

	    static Beltelio.Util.Specialized.AutoSingleton<GiftModel> _sInstance = new Beltelio.Util.Specialized.AutoSingleton<GiftModel>();

		/// <summary>
		/// Stored in Session rather than a field, and overwritten by each gift listing.
		/// </summary>
		public int SchoolGiftsCount {
			get { return Session.GetValue<int>("SchoolGiftsCount", 0); }
			set { Session.SetValue("SchoolGiftsCount", value); }
		}

		public int UserGiftsCount {
			get { return Session.GetValue<int>("UserGiftsCount", 0); }
			set { Session.SetValue("UserGiftsCount", value); }
		}

		/// <summary>
		/// Completes with the server's campaign array, typed as an IList.
		/// </summary>
		public Operation<IList<RedeemOption>> GetAvailableRedeemOptionsAsync() {
			return ApiSerialCampaignListInfo().Reduce(api => {
				var result = api.Result.Result;
				return Operation<IList<RedeemOption>>.Complete(result.RedeemOptions);
			});
		}

		/// <summary>
		/// Only the campaign ID and the code reach the server, and server errors go through
		/// HandleServerError.
		/// </summary>
		public Operation RedeemItemAsync(RedeemOption option, string redeemCode) {
			return ApiSerialCampaignUseSerial(option.Id, redeemCode);
		}

		public Operation<Reward> AcceptOneAsync(Gift gift) {
			// The gift's Source, set during listing, is cast to int and sent as the type field
			// alongside the gift ID.
			return ApiGiftReceive(gift.Id, (int)gift.Source).Reduce(api => {
				var deserialized = api.Result.Result;
				// Each part of the response is optional and only non-null parts are applied. A
				// gift with no equipment therefore leaves the equipment table untouched.
				if (deserialized.UpdatedPlayerInfo != null) {
					Session.CurrentPlayer.UpdatePlayerInfo(deserialized.UpdatedPlayerInfo);
				}
				if (deserialized.ReceivedEquipments != null) {
					GameDb.From<Equipment>().InsertRange(deserialized.ReceivedEquipments);
				}
				if (deserialized.ReceivedPieces != null) {
					GameDb.From<PaintPieceCollectionInfo>().InsertRange(deserialized.ReceivedPieces);
				}
				return Operation<Reward>.Complete(deserialized.Reward);
			});
		}

		public Operation<IList<Reward>> AcceptManyAsync(GiftSource source) {
			if (source == GiftSource.School) {
				// Asserts that at least one gift is pending for the chosen source, judged by the
				// counts saved from the last listing.
				Beltelio.Diagnostics.Dbg.Assert(SchoolGiftsCount > 0, "School gift count should not be zero.");
			} else {
				Beltelio.Diagnostics.Dbg.Assert(UserGiftsCount > 0, "User gift count should not be zero.");
			}
			var latestKey = source == GiftSource.School ? LatestSchoolGiftIdSessionKey : LatestUserGiftIdSessionKey;
			// The stored newest ID is sent as user_gift_id, tying the bulk receive to the list
			// last fetched for this source.
			var latestId = Session.GetValue<int>(latestKey);
			
			return ApiGiftReceiveMulti(latestId, (int)source).Reduce(api => {
				var deserialized = api.Result.Result;
				if (deserialized.UpdatedPlayerInfo != null) {
					Session.CurrentPlayer.UpdatePlayerInfo(deserialized.UpdatedPlayerInfo);
				}
				if (deserialized.ReceivedEquipments != null) {
					GameDb.From<Equipment>().InsertRange(deserialized.ReceivedEquipments);
				}
				if (deserialized.ReceivedPieces != null) {
					GameDb.From<PaintPieceCollectionInfo>().InsertRange(deserialized.ReceivedPieces);
				}
				return Operation<IList<Reward>>.Complete(deserialized.Rewards);
			});
		}

		public Operation<IList<Gift>> GetReceivedGiftsAsync(GiftSource source) {
			return ApiGiftListInfo((int)source).Reduce(api => {
				var result = api.Result.Result;
				var gifts = result.Gifts;
				// The first gift's ID becomes the newest-ID marker. An empty list leaves the
				// previous marker in place, while the counts below are still overwritten.
				if (gifts.Length > 0) {
					var latestKey = source == GiftSource.School ? LatestSchoolGiftIdSessionKey : LatestUserGiftIdSessionKey;
					Session.SetValue(latestKey, gifts[0].Id);
					// Tagging each gift with the requested source lets AcceptOneAsync send it back
					// as the type.
					foreach (var gift in gifts) {
						gift.SetSource(source);
					}
				}
				SchoolGiftsCount = result.FromSchoolCount;
				UserGiftsCount = result.FromUserCount;
				return Operation<IList<Gift>>.Complete(gifts);
			});
		}

		public Operation<DailyMissionClearReward> SendGiftAsync<TItemData>(PlayerInfoSlim targetUserInfo, GameItemType type, TItemData itemData)
			where TItemData : class, IUnique<int>
		{
			return ApiGiftSend(targetUserInfo.Id, (int)type, itemData.Id)
				.Select(result => {
					// First throws if the response has no piece whose data ID matches the sent
					// item, so nothing is inserted in that case.
					var updatedPieceInfo = result.UpdatedPieceInfo.First(p => p.Data.Id == itemData.Id);
					GameDb.From<PaintPieceCollectionInfo>().Insert(updatedPieceInfo);
					return result.GetReward();
				});
		}

		public static GiftModel Instance {
			get { return (GiftModel)_sInstance; }
		}

		/// <summary>
		/// Response classes use opt-in serialization, so only members marked JsonProperty are read,
		/// and Json.NET fills their private setters.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class SerialCampaignListInfoResult
		{
			[JsonProperty("serial_campaign_list")]
			public RedeemOption[] RedeemOptions { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class GiftListInfoResult
		{
			[JsonProperty("item_infos")]
			public Gift[] Gifts { get; private set; }

			[JsonProperty("type_admin_gift_count")]
			public int FromSchoolCount { get; private set; }

			[JsonProperty("type_user_gift_count")]
			public int FromUserCount { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class GiftReceiveResult
		{
			[JsonProperty("item_info")]
			public Reward Reward { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo UpdatedPlayerInfo { get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment[] ReceivedEquipments { get; private set; }

			[JsonProperty("user_paint_piece")]
			public PaintPieceCollectionInfo[] ReceivedPieces { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class GiftReceiveMultiResult
		{
			[JsonProperty("item_infos")]
			public Reward[] Rewards { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo UpdatedPlayerInfo { get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment[] ReceivedEquipments { get; private set; }

			[JsonProperty("user_paint_piece")]
			public PaintPieceCollectionInfo[] ReceivedPieces { get; private set; }
		}

		/// <summary>
		/// Extends the daily-mission result so GetReward can be called on it, and adds the updated
		/// paint pieces.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class GiftSendResult : DailyMissionClearResult
		{
			[JsonProperty("user_paint_piece")]
			public PaintPieceCollectionInfo[] UpdatedPieceInfo { get; private set; }
		}

		[UseApi("GET", "/api/serial_campaign/list_info")]
		Operation<JsonResponse<SerialCampaignListInfoResult>> ApiSerialCampaignListInfo() {
			return CallApi().DeserializeAs<SerialCampaignListInfoResult>();
		}

		[UseApi("POST", "/api/serial_campaign/use_serial")]
		Operation ApiSerialCampaignUseSerial(int serialCampaignId, string code) {
			var data = new HttpFormUrlEncodedContent();
			data.Data["serial_campaign_id"] = serialCampaignId.ToString();
			data.Data["code"] = code;
			return CallApi(data).HandleServerError();
		}

		[UseApi("GET", "/api/gift/list_info")]
		Operation<JsonResponse<GiftListInfoResult>> ApiGiftListInfo(int type) {
			// This endpoint is a GET, so the source type goes in the query string instead of a
			// form body.
			var data = new HttpQueryString();
			data["type"] = type.ToString();
			return CallApi(data).DeserializeAs<GiftListInfoResult>();
		}

		[UseApi("POST", "/api/gift/receive")]
		Operation<JsonResponse<GiftReceiveResult>> ApiGiftReceive(int giftId, int type)
		{
			var data = new HttpFormUrlEncodedContent();
			data.Data["user_gift_id"] = giftId.ToString();
			data.Data["type"] = type.ToString();
			return CallApi(data).DeserializeAs<GiftReceiveResult>();
		}

		/// <summary>
		/// Takes the same fields as a single receive, but user_gift_id carries the newest ID of the
		/// listed source.
		/// </summary>
		[UseApi("POST", "/api/gift/receive_multi")]
		Operation<JsonResponse<GiftReceiveMultiResult>> ApiGiftReceiveMulti(int giftId, int type)
		{
			var data = new HttpFormUrlEncodedContent();
			data.Data["user_gift_id"] = giftId.ToString();
			data.Data["type"] = type.ToString();
			return CallApi(data).DeserializeAs<GiftReceiveMultiResult>();
		}

		[UseApi("POST", "/api/gift/send")]
		Operation<JsonResponse<GiftSendResult>> ApiGiftSend(int userId, int itemType, int itemId) {
			var data = new HttpFormUrlEncodedContent();
			data.Data["user_id"] = userId.ToString();
			data.Data["item_type"] = itemType.ToString();
			data.Data["item_id"] = itemId.ToString();
			return CallApi(data).DeserializeAs<GiftSendResult>();
		}
	}
}
