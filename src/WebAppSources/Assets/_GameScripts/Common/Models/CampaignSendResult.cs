using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// 当選者情報送信の結果
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignSendResult
    {
        [JsonProperty("status")]
        public int status;
    }
}
