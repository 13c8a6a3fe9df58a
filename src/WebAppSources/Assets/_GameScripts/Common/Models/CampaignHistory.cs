using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーン応募履歴
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignHistory
    {
        [JsonProperty("id")]
        public int id;

        [JsonProperty("detail")]
        public CampaignLineupContent detail;

        [JsonProperty("entry_at")]
        public long entry_at;
    }
}
