using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// 正解時にドロップしたアイテム
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DropItemData
    {
        [JsonProperty("type")]
        public DropItemType Type { get; private set; }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("count")]
        public int Count { get; private set; }
    }
}
