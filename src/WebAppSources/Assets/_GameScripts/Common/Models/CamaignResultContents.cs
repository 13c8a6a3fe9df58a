using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// 当選したキャンペーン
    [JsonObject(MemberSerialization.OptIn)]
    public class CamaignResultContents
    {
        [JsonProperty("id")]
        public int id;

        [JsonProperty("detail")]
        public CampaignLineupContent detail;

        [JsonProperty("regist_at")]
        public long regist_at;

        [JsonProperty("is_send_info")]
        public int is_send_info;
    }
}
