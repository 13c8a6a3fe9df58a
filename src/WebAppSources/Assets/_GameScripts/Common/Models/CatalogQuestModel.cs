/*
 * Defines the JSON shapes for catalog quest lists, per-quest details, completion results and
 * top-screen banners, plus a singleton model with three parameterless GET calls that return them.
 * Every data class uses opt-in serialization, so only fields marked JsonProperty are read from or
 * written to JSON, and keys missing from a response leave fields at their defaults (0 or null).
 * Each call follows one path: a public Get method calls a private Api method tagged with its
 * route, CallApi issues the request, DeserializeAs parses the body, and Reduce unwraps the
 * response into an Operation of that type.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltelio;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;
using Beltelio.Net.Http;
using Beltelio.Core;
using Beltelio.Security;

namespace Solnelix.Models
{
    /// 図鑑クエストデータ
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestList
    {
        /// 初心者
        [JsonProperty("beginner")]
        public List<CatalogQuestContent> beginner;

        /// 通常
        [JsonProperty("normal")]
        public List<CatalogQuestContent> normal;

        /// 期間限定
        [JsonProperty("event")]
        public List<CatalogQuestContent> events;
    }

    /// もの
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestContent
    {
        /// ID
        [JsonProperty("id")]
        public int id;
        /// 図鑑クエストタブ (1:初級、2:定期、3:期間限定)
        [JsonProperty("quest_tab")]
        public int quest_tab;
        /// シリーズ内の順序
        [JsonProperty("series_sort")]
        public int series_sort;
        /// 図鑑クエスト種類 (1:定期、2:リセット)
        [JsonProperty("quest_type")]
        public int quest_type;
        /// イベントID
        [JsonProperty("event_ID")]
        public int event_ID;
        /// 図鑑クエスト達成条件種類 (1:タップ数、2:時間経過、3:捨て、4:クエスト進行、5:クエスト後初回起動、6:図鑑クエスト進行(リセットタイプ) 5,6の場合はメッセージだけ送って下さい。
        [JsonProperty("norma_type")]
        public int norma_type;
        /// 図鑑クエスト達成条件1 (1:数、2:クエストID、3:時間、4:図鑑クエストID、5:ステージID)
        [JsonProperty("norma_target1")]
        public int norma_target1;
        /// 図鑑クエスト達成条件2
        [JsonProperty("norma_target2")]
        public string norma_target2;
        /// 図鑑クエスト達成条件3
        [JsonProperty("norma_target3")]
        public string norma_target3;
        /// 図鑑クエスト達成条件追加項目 (対象種類ごとの細かい達成条件に使用する)
        [JsonProperty("norma_target_opt")]
        public int norma_target_opt;
        /// 図鑑クエスト達成条件数
        [JsonProperty("norma_num")]
        public int norma_num;
        /// クリア可能回数
        [JsonProperty("clear_num")]
        public int clear_num;
        /// リセット可能回数
        [JsonProperty("reset_num")]
        public int reset_num;
        /// 遷移先
        [JsonProperty("transfer")]
        public int transfer;
        /// 見出し名
        [JsonProperty("caption")]
        public string caption;
        /// 開始時間
        [JsonProperty("start_at")]
        public long start_at;
        /// 終了時間
        [JsonProperty("end_at")]
        public long end_at;
        /// 週間クエストのID
        [JsonProperty("week_id")]
        public string week_id;
        /// 再オープン時間
        [JsonProperty("open_time")]
        public string open_time;

        /// 報酬種別
        public int reward_type;
        /// 報酬ID
        public int reward_id;
        /// 報酬数
        public int reward_count;
        /// クリア済み回数
        public int cleared_num;
        /// 残りクリア可能回数
        public int rest_count;
        /// あと何秒でクリア可能
        [JsonProperty("sec_to_go")]
        public int sec_to_go;

        /// 報酬
        [JsonProperty("reward")]
        public CatalogQuestReward[] reward;
        /// 回数情報
        [JsonProperty("clear_remainder")]
        public CatalogQuestRemainder clear_remainder;
        /// 進捗状況 日次・週間
        [JsonProperty("progress")]
        public CatalogQuestProgress progress;
        /// クエストの個数 
        [JsonProperty("number_of_quest")]
        public CatalogQuestNumberOfQuest number_of_quest;
    }

    /// 進捗状況 日次・週間
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestProgress
    {
        /// 日次・週間の進捗数
        [JsonProperty("progress")]
        public int progress;
        /// 日次・週間の目標値
        [JsonProperty("goal")]
        public int goal;
    }
    /// クエストの個数
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestNumberOfQuest
    {
        /// イベント図鑑クエスト総数
        [JsonProperty("event_all")]
        public int event_all;
        /// 初心者図鑑クエスト総数
        [JsonProperty("beginner_all")]
        public int beginner_all;
        /// 通常図鑑クエストクリア総数
        [JsonProperty("normal_cleared")]
        public int normal_cleared;
        /// イベント図鑑クエストクリア総数
        [JsonProperty("event_cleared")]
        public int event_cleared;
        /// 通常図鑑クエスト総数
        [JsonProperty("normal_all")]
        public int normal_all;
        /// 初心者図鑑クエストクリア総数
        [JsonProperty("beginner_cleared")]
        public int beginner_cleared;
    }

    /// 報酬
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestReward
    {
        /// アイテムログID
        [JsonProperty("id")]
        public int id;
        /// クエストID
        [JsonProperty("quest_id")]
        public int quest_id;
        /// アイテムID
        [JsonProperty("item_id")]
        public int item_id;
        /// 付与率
        [JsonProperty("item_per")]
        public int item_per;
        /// アイテム付与条件パラメータ
        [JsonProperty("item_para")]
        public int item_para;
        /// アイテムタイプ
        [JsonProperty("item_type")]
        public int item_type;
        /// 個数
        [JsonProperty("amount")]
        public int amount;
    }

    /// 回数情報
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestRemainder
    {
        /// 残りクリア可能回数
        [JsonProperty("remainder")]
        public int remainder;
        /// クリア可能回数
        [JsonProperty("limit")]
        public int limit;
    }


    /// クエスト達成時、次のクエストが選択可能になった図鑑クエスト情報
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestNewComp
    {
        /// 報酬
        [JsonProperty("reward")]
        public CatalogQuestNewCompContent[] reward;
        /// クエストの個数
        [JsonProperty("number_of_quest")]
        public CatalogQuestNumberOfQuest number_of_quest;
    }
    /// <summary>
    /// One item of CatalogQuestNewComp.reward, pairing a prize with a story_id. Unlike
    /// CatalogQuestReward, its prize detail type also carries a caption string.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestNewCompContent
    {
        /// 報酬の詳細
        [JsonProperty("prize")]
        public CatalogQuestNewCompContentIn prize;
        /// StoryモジュールのファイルID
        [JsonProperty("story_id")]
        public int story_id;
    }
    /// 報酬の詳細
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestNewCompContentIn
    {
        /// アイテムログID
        [JsonProperty("id")]
        public int id;
        /// クエストID
        [JsonProperty("quest_id")]
        public int quest_id;
        /// アイテムタイプ
        [JsonProperty("item_type")]
        public int item_type;
        /// アイテムID
        [JsonProperty("item_id")]
        public int item_id;
        /// アイテム付与条件パラメータ
        [JsonProperty("item_para")]
        public int item_para;
        /// 個数
        [JsonProperty("amount")]
        public int amount;
        /// 付与率
        [JsonProperty("item_per")]
        public int item_per;
        /// 説明文
        [JsonProperty("caption")]
        public string caption;
    }

    // ==================================================================================

    /// 図鑑クエストバナーデータ
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestBanners
    {
        /// Banners
        [JsonProperty("banners")]
        public List<CatalogQuestBannerContent> banners;
    }

    /// もの
    [JsonObject(MemberSerialization.OptIn)]
    public class CatalogQuestBannerContent
    {
        /// id
        [JsonProperty("id")]
        public int id;
        /// アセットバンドル名
        [JsonProperty("assetbundle_name")]
        public string assetbundle_name;
        /// タイトル
        [JsonProperty("title")]
        public string title;
        /// <summary>
        /// Opted in through JsonProperty, so the "picture" key is read into this string as sent, or
        /// left null when the key is absent.
        /// </summary>
        [JsonProperty("picture")]
        public string picture;
        /// 表示日数
        [JsonProperty("view_day")]
        public int view_day;
        /// ソート順
        [JsonProperty("sort")]
        public int sort;
        /// キャプション
        [JsonProperty("caption")]
        public string caption;
        /// 開始時間
        [JsonProperty("start_at")]
        public long start_at;
        /// 終了時間
        [JsonProperty("end_at")]
        public long end_at;
    }

    // ==================================================================================
    /// <summary>
    /// 図鑑クエストデータ
    /// </summary>
    public class CatalogQuestModel : ModelBase
    {

        /// シングルトンパターン
        ///
        static AutoSingleton<CatalogQuestModel> _sInstance = new AutoSingleton<CatalogQuestModel>();
        /// <summary>
        /// Callers reach the model only through this property. The static field is created once
        /// when the class initializes, and AutoSingleton's implicit conversion supplies the
        /// CatalogQuestModel returned.
        /// </summary>
        public static CatalogQuestModel Instance { get { return _sInstance; } }

        // ==================================================================================
        #region 図鑑クエスト一覧
        /// 図鑑クエストデータ取得
        public Operation<CatalogQuestList> GetList() {
            // Fetches the quests open now, grouped into the beginner, normal and event lists that
            // CatalogQuestList declares. The event list lands in the field events because event is
            // a C# keyword, which is why its JsonProperty name differs from the field name.
            return ApiGetList()
                .Reduce((api) => {
                    // Because CatalogQuestContent is opt-in, reward_type, reward_id, reward_count,
                    // cleared_num and rest_count have no JsonProperty and arrive here as 0. Any
                    // category key missing from the JSON leaves that list null rather than empty.
                    var result = api.Result.Result;
                    // Complete wraps the already parsed list so the caller's Operation finishes
                    // with it. No filtering or sorting happens between the response and the
                    // caller, so each list keeps the order it arrived in.
                    return Operation<CatalogQuestList>.Complete(result);
                });
        }

        /// <summary>
        /// This route is the only link between ApiGetList and its endpoint, since CallApi below is
        /// given no path.
        /// </summary>
        [UseApi("GET", "/api/catalog_quest/open_now")]
        Operation<JsonResponse<CatalogQuestList>> ApiGetList()
        {
            // No request body or query is built here, so the request depends only on the route and
            // what CallApi itself adds.
            return CallApi()
                .DeserializeAs<CatalogQuestList>();
        }

        #endregion

        // ==================================================================================
        #region クエスト達成時、次のクエストが選択可能になった図鑑クエスト情報
        /// 図鑑クエストデータ取得
        public Operation<CatalogQuestNewComp> GetNewComp()
        {
            // Reads completion results: an array of prize and story_id pairs, plus updated quest
            // counts in number_of_quest.
            return ApiGetNewComp()
                .Reduce((api) =>
                {
                    // number_of_quest uses the same CatalogQuestNumberOfQuest type as each quest
                    // entry. Counts from a completion can therefore be set against those from the
                    // list field by field, for example normal_cleared against normal_all.
                    var result = api.Result.Result;
                    // When the response has no reward key, reward stays null rather than an empty
                    // array, so code that loops over it needs a null check.
                    return Operation<CatalogQuestNewComp>.Complete(result);
                });
        }

        /// <summary>
        /// GET with no parameters; the completion data is taken from the route alone.
        /// </summary>
        [UseApi("GET", "/api/catalog_quest/now_complete")]
        Operation<JsonResponse<CatalogQuestNewComp>> ApiGetNewComp()
        {
            return CallApi()
                .DeserializeAs<CatalogQuestNewComp>();
        }

        #endregion

        // ==================================================================================
        #region TOP画面の図鑑クエストバナー情報
        /// 図鑑クエストバナーデータ取得
        public Operation<CatalogQuestBanners> GetBannerList() {
            // Banner fetch follows the same unwrap path. result.banners is null if the response
            // lacks the key and an empty list when the response sends [].
            return ApiGetBannerList()
                .Reduce((api) => {
                    var result = api.Result.Result;
                    // The list arrives in response order; each banner's sort value is not used in
                    // this method.
                    return Operation<CatalogQuestBanners>.Complete(result);
                });
        }

        /// <summary>
        /// banner_catalog_quest sits under a different route prefix from the catalog_quest calls
        /// above, so the two cannot share one base path.
        /// </summary>
        [UseApi("GET", "/api/banner_catalog_quest/list")]
        Operation<JsonResponse<CatalogQuestBanners>> ApiGetBannerList()
        {
            // Deserializes straight into CatalogQuestBanners, whose only mapped key is "banners";
            // other top-level keys in the response are not read.
            return CallApi()
                .DeserializeAs<CatalogQuestBanners>();
        }

        #endregion

    }
}
