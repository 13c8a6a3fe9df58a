using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーンの抽選結果
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignResult
    {
        [JsonProperty("win")]
        public List<CamaignResultContents> win;

        [JsonProperty("lose")]
        public List<CampaignLineupContent> lose = new List<CampaignLineupContent>();

        [JsonProperty("not_show_finish")]
        public List<CampaignLineupContent> notShowFinish = new List<CampaignLineupContent>();
    }
}
