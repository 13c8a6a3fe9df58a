using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーンのラインナップ一覧
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignLineupContentList
    {
        [JsonProperty("lineup")]
        public List<CampaignLineupContent> lineup;

        [JsonProperty("twitter_flg")]
        public int twitterFlg;
    }
}
