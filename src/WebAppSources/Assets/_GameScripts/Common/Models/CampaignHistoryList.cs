using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーン応募履歴一覧
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignHistoryList
    {
        [JsonProperty("list")]
        public List<CampaignHistory> list;
    }
}
