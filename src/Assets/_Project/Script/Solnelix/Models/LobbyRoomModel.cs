using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;

namespace Solnelix.Models
{
    /// <summary>
    /// ロビー部屋: the list of lobby rooms, whether one can be entered, and joining one.
    /// </summary>
    public class LobbyRoomModel : ModelBase
    {
        private static AutoSingleton<LobbyRoomModel> _sInstance = new AutoSingleton<LobbyRoomModel>();
        public static LobbyRoomModel Instance
        {
            get { return _sInstance; }
        }

        /// <summary>
        /// The room list of the last GetRoomInfo.
        /// </summary>
        public LobbyRoomContentsList _current = new LobbyRoomContentsList();

        [UseApi("GET", "/api/lobby/room_list")]
        private Operation<JsonResponse<LobbyRoomContentsList>> ApiRoomList()
        {
            return CallApi().DeserializeAs<LobbyRoomContentsList>();
        }

        [UseApi("GET", "/api/lobby/check")]
        private Operation<JsonResponse<LobbyRoomEnable>> ApiCheck(int roomNo)
        {
            var query = new HttpQueryString();
            query["room_id"] = roomNo.ToString();
            return CallApi(query).DeserializeAs<LobbyRoomEnable>();
        }

        [UseApi("POST", "/api/lobby/join")]
        private Operation<JsonResponse<LobbyRoomJoin>> ApiJoin(int roomNo)
        {
            var content = new HttpFormUrlEncodedContent();
            content.Data["room_id"] = roomNo.ToString();
            return CallApi(content).DeserializeAs<LobbyRoomJoin>();
        }

        public Operation GetRoomInfo()
        {
            return ApiRoomList().ContinueWith(api =>
            {
                _current = api.Result.Result ?? new LobbyRoomContentsList();
            });
        }

        public Operation<LobbyRoomEnable> CheckLobby(int roomNo)
        {
            return ApiCheck(roomNo).Select(result => result);
        }

        public Operation JoinLobby(int roomNo)
        {
            return ApiJoin(roomNo).ContinueWith(api =>
            {
                var result = api.Result.Result;
                if (result != null && result.hostData != null)
                {
                    HostData._currentHost[1] = result.hostData;
                }
                Solnelix.Net.NetworkSettings.LobbyRoomNumber = roomNo;
            });
        }
    }
}
