using System.Collections.Generic;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// Chat messages: the friends one can write to, the last message of each place, and the player's lobby room.
	/// </summary>
	public class MessageModel : ModelBase
	{
		public enum TYPE
		{
			ROOM = 0,
			PRIVATE = 1,
			GROUP = 2,
			CIRCLE = 3,
		}

		public enum PLACE
		{
			LOBBY = 1,
		}

		private static AutoSingleton<MessageModel> _sInstance = new AutoSingleton<MessageModel>();
		public static MessageModel Instance
		{
			get { return _sInstance; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class LastMessageResult
		{
			[JsonProperty("friend_last_message")]
			public PollingMessageData FriendLastMessage { get; private set; }

			[JsonProperty("circle_last_message")]
			public PollingMessageData CircleLastMessage { get; private set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		class LobbyRoomResult
		{
			[JsonProperty("room_num")]
			public int RoomNumber { get; private set; }
		}

		[UseApi("GET", "/api/message/friends")]
		private Operation<JsonResponse<OthersSummaryProfile[]>> ApiFriends()
		{
			return CallApi().DeserializeAs<OthersSummaryProfile[]>();
		}

		[UseApi("GET", "/api/message/last")]
		private Operation<JsonResponse<LastMessageResult>> ApiLastMessage(PLACE place)
		{
			var query = new HttpQueryString();
			query["place"] = ((int)place).ToString();
			return CallApi(query).DeserializeAs<LastMessageResult>();
		}

		[UseApi("GET", "/api/message/lobby_room")]
		private Operation<JsonResponse<LobbyRoomResult>> ApiLobbyRoom()
		{
			return CallApi().DeserializeAs<LobbyRoomResult>();
		}

		[UseApi("GET", "/api/message/list")]
		private Operation<JsonResponse<PollingMessageData[]>> ApiMessages(TYPE type, int targetId)
		{
			var query = new HttpQueryString();
			query["type"] = ((int)type).ToString();
			query["target_id"] = targetId.ToString();
			return CallApi(query).DeserializeAs<PollingMessageData[]>();
		}

		[UseApi("POST", "/api/message/send")]
		private Operation<JsonResponse<PollingMessageData>> ApiSend(TYPE type, int targetId, int messageType, string body)
		{
			var content = new HttpFormUrlEncodedContent();
			content.Data["type"] = ((int)type).ToString();
			content.Data["target_id"] = targetId.ToString();
			content.Data["message_type"] = messageType.ToString();
			content.Data["message_body"] = body;
			return CallApi(content).DeserializeAs<PollingMessageData>();
		}

		/// <summary>
		/// The messages written to a friend (PRIVATE, target = the friend's id) or a circle (CIRCLE, target = its id).
		/// </summary>
		public Operation<IList<PollingMessageData>> GetMessages(TYPE type, int target)
		{
			return ApiMessages(type, target).Select(result => (IList<PollingMessageData>)(result ?? new PollingMessageData[0]));
		}

		public Operation<PollingMessageData> PostMessage(TYPE type, int target, int messageType, string body)
		{
			return ApiSend(type, target, messageType, body).Select(result => result);
		}

		public Operation<IList<OthersSummaryProfile>> GetFriendsAsync()
		{
			return ApiFriends().Select(result => (IList<OthersSummaryProfile>)(result ?? new OthersSummaryProfile[0]));
		}

		public Operation<LastMessageResult> GetLastMessage(PLACE place)
		{
			return ApiLastMessage(place).Select(result => result);
		}

		/// <summary>
		/// Reads the lobby room the player is in, for the lobby's realtime connection.
		/// </summary>
		public Operation GetLobbyRoom()
		{
			return ApiLobbyRoom().ContinueWith(api =>
			{
				var result = api.Result.Result;
				if (result != null && result.RoomNumber > 0)
				{
					Solnelix.Net.NetworkSettings.LobbyRoomNumber = result.RoomNumber;
				}
			});
		}
	}
}
