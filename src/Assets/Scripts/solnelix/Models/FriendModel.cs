/*
 * Wraps the friend, yell and thanks HTTP endpoints behind one shared FriendModel instance. Each
 * private Api method names its verb and path through UseApi and builds a query string or form. It
 * passes that to CallApi, then either deserializes the JSON body into a nested result class or
 * only runs HandleServerError. Public async methods turn profiles and MiniGameType values into the
 * integer ids these wrappers take. Where a response has a body, they use Reduce to unwrap it into
 * a completed Operation holding the one field the caller needs.
 */
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    public sealed class FriendModel : ModelBase
    {
        public FriendModel()
        {
            // do nothing.
        }

        /// <summary>
        /// Process-wide holder; the Instance getter returns it typed as FriendModel, so
        /// AutoSingleton converts implicitly to the type it wraps.
        /// </summary>
        static AutoSingleton<FriendModel> _sInstance = new AutoSingleton<FriendModel>();
        public static FriendModel Instance
        {
            get { return _sInstance; }
        }

        [UseApi("GET", "/api/friend/list")]
        Operation<JsonResponse<FriendListResult>> ApiFriendList()
        { return CallApi().DeserializeAs<FriendListResult>(); }

        [UseApi("GET", "/api/friend/received_requests")]
        Operation<JsonResponse<FriendReceivedRequestsResult>> ApiFriendReceivedRequests()
        { return CallApi().DeserializeAs<FriendReceivedRequestsResult>(); }

        [UseApi("GET", "/api/friend/search")]
        Operation<JsonResponse<FriendSearchResult>> ApiFriendSearch(int userCode)
        {
            // The code goes in the query string because this endpoint is a GET with no body.
            var query = new HttpQueryString();
            query["user_code"] = userCode.ToString();
            return CallApi(query).DeserializeAs<FriendSearchResult>();
        }

        [UseApi("POST", "/api/friend/request")]
        Operation ApiFriendRequest(int userId)
        {
            var form = new HttpFormUrlEncodedContent();
            form.Data["user_id"] = userId.ToString();
            return CallApi(form).HandleServerError();
        }

        [UseApi("POST", "/api/friend/remove")]
        Operation ApiFriendRemove(IEnumerable<int> userIds)
        {
            var form = new HttpFormUrlEncodedContent();
            // One user_ids entry is added per id under the same key, so removing ids 3 and 7 sends
            // two user_ids values; an empty sequence sends the form without that key.
            foreach ( int userId in userIds ){
                form.Data.Add("user_ids", userId.ToString());
            }
            return CallApi(form).HandleServerError();
        }

        [UseApi("POST", "/api/friend/request/reject")]
        Operation ApiFriendRequestReject(IEnumerable<int> userIds)
        {
            var form = new HttpFormUrlEncodedContent();
            // Same shape as removal: one user_ids entry per rejected sender, none for an empty
            // sequence.
            foreach ( int userId in userIds ){
                form.Data.Add("user_ids", userId.ToString());
            }
            return CallApi(form).HandleServerError();
        }

        [UseApi("POST", "/api/friend/request/accept")]
        Operation ApiFriendRequestAccept(int userId)
        {
            var form = new HttpFormUrlEncodedContent();
            form.Data["user_id"] = userId.ToString();
            return CallApi(form).HandleServerError();
        }

		[UseApi("POST", "/api/thanks/send")]
		Operation ApiThanksSend(int userId, int type)
		{
			var form = new HttpFormUrlEncodedContent();
			// Thanks and yell name the recipient target_user_id, while the friend endpoints use
			// user_id.
			form.Data["target_user_id"] = userId.ToString();
			// type arrives as the integer value of a MiniGameType cast in SendThanksAsync.
			form.Data["game_type"] = type.ToString();
			return CallApi(form).HandleServerError();
		}

        [UseApi("POST", "/api/yell/send")]
        Operation<JsonResponse<DailyMissionClearResult>> ApiYellSend(int userId)
        {
            var form = new HttpFormUrlEncodedContent();
            form.Data["target_user_id"] = userId.ToString();
            return CallApi(form).DeserializeAs<DailyMissionClearResult>();
        }

		/// <summary>
		/// Unlike the other reads, history is fetched with POST and carries game_type in the form
		/// body.
		/// </summary>
		[UseApi("POST", "/api/thanks/history")]
		Operation<JsonResponse<HistoryListResult>> ApiGetThanksHisory(int type)
		{
			var form = new HttpFormUrlEncodedContent();
			form.Data["game_type"] = type.ToString();
			return CallApi(form).DeserializeAs<HistoryListResult>();
		}

		[UseApi("GET", "/api/thanks/is_send")]
		Operation<JsonResponse<ThanksIsSendResult>> ApiThanksIsSend()
		{
			return CallApi().DeserializeAs<ThanksIsSendResult>();
		}

        /// <summary>
        /// OptIn means only members marked JsonProperty are bound; the private setter still lets
        /// Newtonsoft fill the property during deserialization.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class FriendListResult
        {
            [JsonProperty("friends")]
            public OthersSummaryProfile[] Friends {
                get;
                private set;
            }
        }

        [JsonObject(MemberSerialization.OptIn)]
        class FriendReceivedRequestsResult
        {
            [JsonProperty("senders")]
            public OthersSummaryProfile[] Senders {
                get;
                private set;
            }
        }

        [JsonObject(MemberSerialization.OptIn)]
        class FriendSearchResult
        {
            [JsonProperty("target_user")]
            public OthersSummaryProfile TargetUser {
                get;
                private set;
            }
        }

		[JsonObject(MemberSerialization.OptIn)]
		class HistoryListResult
		{
			[JsonProperty("history")]
			public OthersSummaryProfile[] Histrory {
				get;
				private set;
			}
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class ThanksIsSendResult
		{
			/// <summary>
			/// Bound to the JSON keys exactly as spelled here, so renaming the key string breaks
			/// reading the response.
			/// </summary>
			[JsonProperty("stauts")]
			public int stauts;
			[JsonProperty("today_send")]
			public int today_send;
		}

        public Operation<IList<OthersSummaryProfile>> GetFriendsAsync()
        {
			return ApiFriendList()
			.Reduce(api =>
			{
				// api.Result is the JsonResponse from DeserializeAs, and its Result is the parsed
				// FriendListResult. The array itself is returned as the IList. If the friends key
				// is absent, Friends stays null and null is completed.
				var apiResult = api.Result.Result;
				return Operation<IList<OthersSummaryProfile>>.Complete(
					apiResult.Friends);
			});
        }

        public Operation<IList<OthersSummaryProfile>> GetFriendRequestsAsync()
        {
			return ApiFriendReceivedRequests()
				.Reduce(api =>
				{
					var apiResult = api.Result.Result;
					return Operation<IList<OthersSummaryProfile>>.Complete(
						apiResult.Senders);
				});
        }

        public Operation<OthersSummaryProfile> FindPlayerByCodeAsync(int userCode)
        {
			return ApiFriendSearch(userCode)
				.Reduce(api =>
				{
					var apiResult = api.Result.Result;
					return Operation<OthersSummaryProfile>.Complete(
						apiResult.TargetUser);
				});
        }

        public Operation SendFriendRequestAsync(PlayerInfoSlim targetPlayerProfile)
        {
			// Only the Id of the slim profile is sent; nothing else from it reaches the server.
			return ApiFriendRequest(targetPlayerProfile.Id);
        }

        public Operation AcceptFriendRequestAsync(OthersSummaryProfile requestSenderProfile)
        {
            return ApiFriendRequestAccept(requestSenderProfile.PlayerInfo.Id);
        }

        public Operation RejectFriendRequestAsync(IEnumerable<OthersSummaryProfile> requestSenderProfiles)
        {
            // Select is deferred, so the PlayerInfo.Id lookups run inside the foreach in
            // ApiFriendRequestReject, before CallApi. A profile without PlayerInfo therefore fails
            // while the form is being built.
            return ApiFriendRequestReject(requestSenderProfiles.Select(p => p.PlayerInfo.Id));
        }

        public Operation RemoveFriendAsync(IEnumerable<OthersSummaryProfile> targetPlayerProfiles)
        {
			return ApiFriendRemove(targetPlayerProfiles.Select(p => p.PlayerInfo.Id));
        }

        public Operation<DailyMissionClearReward> SendYellAsync(int userId)
        {
            // Select maps the response through GetReward, so the caller receives the reward rather
            // than the raw JSON response.
            return ApiYellSend(userId).Select(r => r.GetReward());
        }

		/// <summary>
		/// Sends the thanks async.
		/// </summary>
		/// <param name="userId">User identifier.</param>
		/// <param name="type">MiniGameType.</param>
		public Operation SendThanksAsync(int userId, MiniGameType type)
		{
			// The enum cast sends the numeric MiniGameType value as game_type.
			return ApiThanksSend(userId, (int)type);
		}

		/// <summary>
		/// Gets the thanks history.
		/// </summary>
		/// <returns>The thanks history.</returns>
		/// <param name="type">MiniGameType.</param>
		public Operation<IList<OthersSummaryProfile>> GetThanksHistory(MiniGameType type)
		{
			return ApiGetThanksHisory((int)type)
				.Reduce(api =>
				{
					var apiResult = api.Result.Result;
					return Operation<IList<OthersSummaryProfile>>.Complete(
						apiResult.Histrory);
				});
		}

		public Operation<ThanksIsSendResult> GetThanksIsSend()
		{
			return ApiThanksIsSend()
				.Reduce(api =>
				{
					// Unlike the other readers, this returns the whole result object rather than
					// one field of it.
					var apiResult = api.Result.Result;
					return Operation<ThanksIsSendResult>.Complete(
						apiResult);
				});
		}
    }
}
