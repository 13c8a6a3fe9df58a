using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// 受け取っていない賞品があるか
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignHavePrizeResult
    {
        [JsonProperty("have")]
        public int have;
    }
}
