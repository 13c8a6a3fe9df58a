using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// キャンペーンのラインナップ
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignLineupContent
    {
        [JsonProperty("id")]
        public int Id;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("explanation")]
        public string explanation;

        [JsonProperty("caption")]
        public string caption;

        [JsonProperty("provider_name")]
        public string provider_name;

        [JsonProperty("provider_url")]
        public string provider_url;

        [JsonProperty("url")]
        public string url;

        [JsonProperty("acceptance_url")]
        public string acceptance_url;

        [JsonProperty("campaign_id")]
        public string campaign_id;

        [JsonProperty("icon_name")]
        public string icon_name;

        [JsonProperty("point")]
        public int point;

        [JsonProperty("discount")]
        public float discount;

        [JsonProperty("exclusive_code")]
        public int exclusive_code;

        [JsonProperty("limited_number_people")]
        public int limited_number_people;

        [JsonProperty("all_of_entry")]
        public int all_of_entry;

        [JsonProperty("limited_number_times")]
        public int limited_number_times;

        [JsonProperty("entry_count")]
        public int entry_count;

        [JsonProperty("winners_number")]
        public int winners_number;

        [JsonProperty("status")]
        public int status;

        [JsonProperty("start_at")]
        public long start_at;

        [JsonProperty("lottery_start")]
        public long lottery_start;

        [JsonProperty("lottery_end")]
        public long lottery_end;

        [JsonProperty("input_end")]
        public long input_end;

        [JsonProperty("new_icon")]
        public int new_icon;

        [JsonProperty("twitter_application")]
        public string twitter_application;

        [JsonProperty("twitter_receive")]
        public string twitter_receive;
    }
}
