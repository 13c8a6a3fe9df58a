/*
 * Describes the JSON shapes of the login bonus and monthly pack responses and fetches them through
 * a singleton model. Each public Get method calls a private GET wrapper, which runs CallApi with
 * no body and deserializes into the top-level class. Reduce then unwraps the JsonResponse and
 * completes with the bare object. Nothing is written to GameDb or the session: the caller receives
 * the data as it arrived.
 */
using System.Collections.Generic;
using UnityEngine;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Data;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    /// <summary>
    /// ログインボーナス
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LoginBonus
    {
        /// <summary>
        /// The "dailyBonus" object wraps three separate lists of entries, one each for the daily,
        /// total and event bonuses.
        /// </summary>
        [JsonProperty("dailyBonus")]
        public LoginBonusContents data;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LoginBonusContents
    {
        /// <summary>
        /// All three lists share the LoginBonusContent shape and stay null when their key is
        /// missing from the response.
        /// </summary>
        [JsonProperty("daily")]
        public List<LoginBonusContent> daily_list;
        [JsonProperty("total")]
        public List<LoginBonusContent> total_list;
        [JsonProperty("event")]
        public List<LoginBonusContent> event_list;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LoginBonusContent
    {
        [JsonProperty("id")]
        public int id;
        [JsonProperty("group_id")]
        public int group_id;
        [JsonProperty("loop_flg")]
        public int loop_flg;
        [JsonProperty("flash_id")]
        public int flash_id;
        [JsonProperty("background_id")]
        public int background_id;
        [JsonProperty("login_count")]
        public int login_count;
        [JsonProperty("item_type")]
        public int item_type;
        [JsonProperty("item_id")]
        public int item_id;
        [JsonProperty("item_para")]
        public int item_para;
        [JsonProperty("amount")]
        public int amount;
        [JsonProperty("serif")]
        public string serif;
        [JsonProperty("caption")]
        public string caption;
        /// <summary>
        /// start_at and end_at are kept as raw longs, exactly as they arrive; nothing here converts
        /// them.
        /// </summary>
        [JsonProperty("start_at")]
        public long start_at;
        [JsonProperty("end_at")]
        public long end_at;
        [JsonProperty("status")]
        public int status;
    }

    /// <summary>
    /// 月額パック
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MonthlyPackList
    {
        /// <summary>
        /// The response nests the pack array two levels deep: "monthly_pack" first, then "pack".
        /// </summary>
        [JsonProperty("monthly_pack")]
        public MonthlyPackContents monthly_pack;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MonthlyPackContents
    {
        [JsonProperty("pack")]
        public MonthlyPackContent[] pack;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MonthlyPackContent
    {
        [JsonProperty("pack_id")]
        public int pack_id;
        /// <summary>
        /// Kept as the raw integer from the response rather than a bool.
        /// </summary>
        [JsonProperty("is_fin")]
        public int is_fin;
        [JsonProperty("caption")]
        public string caption;
    }

    /// <summary>
    /// ログインボーナスModel
    /// </summary>
    public class LoginBonusModel : ModelBase
    {
        /// <summary>
        /// Shared instance, handed out through AutoSingleton's implicit conversion in the same way
        /// as the other models.
        /// </summary>
        private static AutoSingleton<LoginBonusModel> _sInstance = new AutoSingleton<LoginBonusModel>();
        public static LoginBonusModel Instance { get { return _sInstance; } }

        /// <summary>
        /// ログインボーナス情報取得
        /// </summary>
        /// <returns>ログインボーナス情報</returns>
        public Operation<LoginBonus> GetLoginBonusContents()
        {
            return
                ApiGetLoginBonusContents()
                .Reduce(api =>
                {
                    // Result is read twice: once from the operation and once from the JsonResponse
                    // it holds.
                    var result = api.Result.Result;
                    return Operation<LoginBonus>.Complete(result);
                });
        }
        [UseApi("GET", "/api/login_bonus/get")]
        private Operation<JsonResponse<LoginBonus>> ApiGetLoginBonusContents()
        {
            // With no argument, CallApi sends the request without form content, which fits this
            // GET endpoint.
            return CallApi().DeserializeAs<LoginBonus>();
        }

        /// <summary>
        /// 月額パック情報取得
        /// </summary>
        /// <returns>月額パック情報</returns>
        public Operation<MonthlyPackList> GetMonthlyPack()
        {
            return
                ApiGetMonthlyPack()
                .Reduce(api =>
                {
                    var result = api.Result.Result;
                    // Returns the deserialized object unchanged; nothing is cached, so each call
                    // makes a new request.
                    return Operation<MonthlyPackList>.Complete(result);
                });
        }
        [UseApi("GET", "/api/monthly_pack/get")]
        private Operation<JsonResponse<MonthlyPackList>> ApiGetMonthlyPack()
        {
            return CallApi().DeserializeAs<MonthlyPackList>();
        }
    }
}
