using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// 当選した賞品の受け取り結果
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignGetPrizeResult
    {
        [JsonProperty("prize")]
        public List<CamaignResultContents> prize;
    }
}
