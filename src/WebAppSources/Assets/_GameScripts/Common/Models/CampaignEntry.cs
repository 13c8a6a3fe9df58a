using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーン応募の結果
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignEntry
    {
        [JsonProperty("status")]
        public int status;
    }
}
