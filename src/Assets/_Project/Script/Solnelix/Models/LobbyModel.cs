/// <summary>
/// ロビー関連情報
/// </summary>

using UnityEngine;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Data;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// <summary>
    /// ロビー部屋情報
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LobbyRoomContentsList
    {
        /// <summary>
        /// Holds whatever the response's "room_list" array contains; the field stays null when the
        /// key is absent.
        /// </summary>
        [JsonProperty("room_list")]
        public LobbyRoomContent[] list;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LobbyRoomContent
    {
        [JsonProperty("id")]
        public int id;
        [JsonProperty("world_id")]
        public int world_id;
        [JsonProperty("room_id")]
        public int room_id;
        [JsonProperty("room_name")]
        public string room_name;
        [JsonProperty("friend_num")]
        public int friend_num;
        [JsonProperty("host")]
        public string host;
        /// <summary>
        /// Json.NET leaves this initializer in place when the response has no "amenity" key, so a
        /// missing value reads as 1.
        /// </summary>
        [JsonProperty("amenity")]
        public int amenity = 1;
    }

    /// <summary>
    /// 部屋が利用可能か APIレスポンス
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LobbyRoomEnable
    {
        /// <summary>
        /// Kept as the raw integer from the response; it is not converted to bool.
        /// </summary>
        [JsonProperty("enable")]
        public int enable;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LobbyRoomJoin
    {
        [JsonProperty("result")]
        public int result;
        /// <summary>
        /// The JSON key "host" maps to hostData here, whereas LobbyRoomContent reads the same key
        /// as a plain string.
        /// </summary>
        [JsonProperty("host")]
        public HostData hostData;
    }
}
