/*
 * Declares the JSON shapes used for ranking data. Opt-in serialization means only members marked
 * with JsonProperty are read. RankingPageData holds one page of ranked users plus paging fields.
 * RankingInfo and RankingOrderContent describe ranking periods with time fields and reward tiers.
 * RankingTotalPageData carries one count per mini game. None of these classes fetches or computes
 * anything.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using Beltelio;
using Beltelio.Gui.HttpRequest;
using Beltelio.Net.Http;

using UnityEngine;

namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RankingTotalPageData
    {
        /// <summary>
        /// The field names differ from the JSON keys, for example counted_high_slot is read into
        /// rank_high_slot, so only the attribute strings govern parsing.
        /// </summary>
        [JsonProperty("counted_high_slot")]
        public int rank_high_slot;
        [JsonProperty("counted_total_slot")]
        public int rank_total_slot;
        [JsonProperty("counted_high_word")]
        public int rank_high_word;
        [JsonProperty("counted_total_word")]
        public int rank_total_word;
        [JsonProperty("counted_high_daifugo")]
        public int rank_high_daifugo;
        [JsonProperty("counted_total_daifugo")]
        public int rank_total_daifugo;
        [JsonProperty("counted_high_bingo")]
        public int rank_high_bingo;
        [JsonProperty("counted_total_bingo")]
        public int rank_total_bingo;
        [JsonProperty("counted_high_truck")]
        public int rank_high_truck;
        [JsonProperty("counted_total_truck")]
        public int rank_total_truck;
        [JsonProperty("counted_high_pacman")]
        public int rank_high_pacman;
        [JsonProperty("counted_total_pacman")]
        public int rank_total_pacman;
        [JsonProperty("counted_high_yokaisweeper")]
        public int rank_high_yokaisweeper;
        [JsonProperty("counted_total_yokaisweeper")]
        public int rank_total_yokaisweeper;
        [JsonProperty("counted_total_like")]
        public int rank_total_like;

        /// <summary>
        /// Delivered alongside the counts; nothing in these classes interprets it.
        /// </summary>
        [JsonProperty("error")]
        public int error;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingPageData
    {
        /// <summary>
        /// The entries for current_page; per_page and max_page describe the paging around them.
        /// </summary>
        [JsonProperty("rank_list")]
        public RankingUserContent[] rank_list;
        [JsonProperty("per_page")]
        public int per_page;
        [JsonProperty("current_page")]
        public int current_page;
        [JsonProperty("max_page")]
        public int max_page;
        [JsonProperty("error")]
        public int error;
        [JsonProperty("order_of")]
        public int order_of;
	    [JsonProperty("counted_date")]
	    public string counted_date;
        /// <summary>
        /// Uses the same RankingInfo element type as RankingInfoList, under the key ranking rather
        /// than ranking_info.
        /// </summary>
        [JsonProperty("ranking")]
        public List<RankingInfo> ranking_info;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingUserContent
    {
        [JsonProperty("user_id")]
        public int user_id;
        [JsonProperty("nickname")]
        public string nickname;
        [JsonProperty("score")]
        public int score;
        [JsonProperty("rank")]
        public int rank;
        [JsonProperty("serial")]
        public int serial;
        /// <summary>
        /// Json.NET leaves an initialized field untouched when the key is absent, so a reply
        /// without appeal_mark keeps the value 1.
        /// </summary>
        [JsonProperty("appeal_mark")]
        public int appeal_mark_id = 1;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingRewardContentList
    {
        [JsonProperty("reward_list")]
        public List<RankingRewardContent> reward_list;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingRewardContent
    {
        [JsonProperty("id")]
        public int id;
        [JsonProperty("upper_limit")]
        public int upper_limit;
        [JsonProperty("lower_limit")]
        public int lower_limit;
        [JsonProperty("amount")]
        public int amount;
        [JsonProperty("item_id")]
        public int item_id;
        [JsonProperty("item_type")]
        public int item_type;
        [JsonProperty("item_para")]
        public int item_para;
        [JsonProperty("group_id")]
        public int group_id;
        [JsonProperty("caption")]
        public string caption;
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class RankingInfoList
    {
      [JsonProperty("ranking_info")]
      public List<RankingInfo> ranking_info;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingInfo
    {
        [JsonProperty("id")]
        public int id;
        [JsonProperty("group_id")]
        public int group_id;
        [JsonProperty("ranking_type")]
        public int ranking_type;
        [JsonProperty("minigame_id")]
        public int minigame_id;
        /// <summary>
        /// The times are long values; nothing in these classes converts them.
        /// </summary>
        [JsonProperty("start_at")]
        public long start_at;
        [JsonProperty("end_at")]
        public long end_at;
        [JsonProperty("result_end")]
        public long result_end;
        [JsonProperty("send_at")]
        public long send_at;
        [JsonProperty("reward")]
        public List<RankingRewardContent> reward;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingOrderList
    {
        [JsonProperty("list")]
        public List<RankingOrderContent> list;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class RankingOrderContent
    {
        [JsonProperty("id")]
        public int id;
        [JsonProperty("minigame_id")]
        public int minigame_id;
        [JsonProperty("order_of")]
        public int order_of;
        [JsonProperty("ranking_type")]
        public int ranking_type;
        [JsonProperty("group_id")]
        public int group_id;
        [JsonProperty("start_at")]
        public long start_at;
        [JsonProperty("end_at")]
        public long end_at;
        [JsonProperty("send_at")]
        public long send_at;
        [JsonProperty("result_end")]
        public long result_end;

        /// <summary>
        /// NOT is 0 and the others follow in declaration order as 1 to 3, so inserting a member
        /// renumbers every later one.
        /// </summary>
        public enum Order
        {
            NOT = 0,   // 集計予定無し
            NOW,       // 集計中
            CALC,      // 集計済み / 結果丸見え期間
            RESULT,    // 結果公開期間 確定済み
        }
    }
}
