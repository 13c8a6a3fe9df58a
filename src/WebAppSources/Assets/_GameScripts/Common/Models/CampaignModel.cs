/*
 * Wraps the campaign HTTP endpoints (lineup, entry, result, notice, send info, history and the two
 * prize checks) behind a single shared model. Each public Get method calls a private Api method
 * tagged with a UseApi verb and path. That method builds a form body for the POST calls, calls
 * CallApi and deserializes the JSON into the target type. Reduce then unwraps the response so
 * callers receive an Operation of the plain result type. The class keeps no fields besides the
 * singleton, so nothing is cached between calls.
 */
using UnityEngine;
using Beltelio;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;
using Beltelio.Net.Http;
using Beltelio.Core;
using Beltelio.Security;

namespace Solnelix.Models
{
    /// キャンペーン
    public class CampaignModel : ModelBase
    {
        /// シングルトンパターン
        ///
        static AutoSingleton<CampaignModel> _sInstance = new AutoSingleton<CampaignModel>();
        /// <summary>
        /// Returning _sInstance where a CampaignModel is expected compiles only through an implicit
        /// conversion defined on AutoSingleton, so callers get the instance that conversion yields
        /// rather than the wrapper.
        /// </summary>
        public static CampaignModel Instance { get { return _sInstance; } }

        // ==================================================================================
        #region GetCampaignLineup
        /// ラインナップ画像一覧
        public Operation<CampaignLineupContentList> GetCampaignLineupList()
        {
            // Reduce turns the raw JSON response operation into one typed as the lineup list, so
            // callers never handle the JsonResponse wrapper.
            return ApiGetCampaignLineupList()
                .Reduce((api) =>
                {
                    // The first Result reaches the JsonResponse and the second its deserialized
                    // body; nothing here checks for null, so a null body passes through unchanged.
                    var result = api.Result.Result;
                    return Operation<CampaignLineupContentList>.Complete(result);
                });
        }

        /// <summary>
        /// CallApi below receives no path, so this attribute is the only place in this class that
        /// names the verb and endpoint; changing the route means changing it here.
        /// </summary>
        [UseApi("GET", "/api/campaign/lineup")]
        Operation<JsonResponse<CampaignLineupContentList>> ApiGetCampaignLineupList()
        {
            return CallApi()
                .DeserializeAs<CampaignLineupContentList>();
        }
        #endregion

        // ==================================================================================
        #region GetCampaignEntry
        /// キャンペーン参加
        public Operation<CampaignEntry> GetCampaignEntry(int id, string code)
        {
            // Entry is a POST, unlike the lineup read, and the id and code given here are sent as
            // they are, without checks in this class.
            return ApiGetCampaignEntry(id, code)
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignEntry>.Complete(result);
                });
        }
        [UseApi("POST", "/api/campaign/entry")]
        Operation<JsonResponse<CampaignEntry>> ApiGetCampaignEntry(int id, string code)
        {
            // Form-url-encoded body: for GetCampaignEntry(3, "ABC") the Data map holds id = "3"
            // and code = "ABC".
            var content = new HttpFormUrlEncodedContent();
            content.Data["id"] = id.ToString();
            content.Data["code"] = code;

            // The content object is handed to CallApi as the request body; the GET methods in this
            // class call CallApi with no argument.
            return CallApi(content)
                .DeserializeAs<CampaignEntry>();
        }
        #endregion

        // ==================================================================================
        #region GetCampaignResult
        /// キャンペーン抽選
        public Operation<CampaignResult> GetCampaignResult()
        {
            return ApiGetCampaignResult()
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignResult>.Complete(result);
                });
        }

        [UseApi("GET", "/api/campaign/result")]
        Operation<JsonResponse<CampaignResult>> ApiGetCampaignResult()
        {
            return CallApi()
                .DeserializeAs<CampaignResult>();
        }
        #endregion

        // ==============================================================================
        #region GetCampaignNotice
        /// キャンペーンによる未チェックのお知らせ数
        public Operation<CampaignResult> GetCampaignNotice()
        {
            // The notice response is read into CampaignResult, the same type GetCampaignResult
            // returns, so callers handle both through one type.
            return ApiGetCampaignNotice()
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignResult>.Complete(result);
                });
        }

        [UseApi("GET", "/api/campaign/notice")]
        Operation<JsonResponse<CampaignResult>> ApiGetCampaignNotice()
        {
            return CallApi()
                .DeserializeAs<CampaignResult>();
        }
        #endregion

        // ==================================================================================
        #region GetCampaignSendResult
        /// キャンペーン送信情報取得
        public Operation<CampaignSendResult> GetCampaignSendResult(int id)
        {
            return ApiGetCampaignSendResult(id)
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignSendResult>.Complete(result);
                });
        }
        /// <summary>
        /// The method name says Get, but the request is a POST to send_my_info that carries only
        /// the campaign id.
        /// </summary>
        [UseApi("POST", "/api/campaign/send_my_info")]
        Operation<JsonResponse<CampaignSendResult>> ApiGetCampaignSendResult(int id)
        {
            var content = new HttpFormUrlEncodedContent();
            // For id 7 the body holds the single field id = "7"; no code field is sent here,
            // unlike the entry call.
            content.Data["id"] = id.ToString();
            return CallApi(content)
                .DeserializeAs<CampaignSendResult>();
        }
        #endregion

        // ==================================================================================
        #region GetCampaignHistory
        /// キャンペーン履歴
        public Operation<CampaignHistoryList> GetCampaignHistory()
        {
            return ApiGetCampaignHistory()
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignHistoryList>.Complete(result);
                });
        }

        [UseApi("GET", "/api/campaign/history")]
        Operation<JsonResponse<CampaignHistoryList>> ApiGetCampaignHistory()
        {
            return CallApi()
                .DeserializeAs<CampaignHistoryList>();
        }
        #endregion

        // ==================================================================================
        #region CampaignHavePrizeResult
        /// 通知・未取得キャンペーン確認API
        public Operation<CampaignHavePrizeResult> GetCampaignHavePrizeResult()
        {
            // Takes no arguments and sends no body; the result depends only on the route below.
            return ApiGetCampaignHavePrizeResult()
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignHavePrizeResult>.Complete(result);
                });
        }

        [UseApi("GET", "/api/campaign/have_prize_participation")]
        Operation<JsonResponse<CampaignHavePrizeResult>> ApiGetCampaignHavePrizeResult()
        {
            return CallApi()
                .DeserializeAs<CampaignHavePrizeResult>();
        }
        #endregion

        // ==================================================================================
        #region GetCampaignGetPrizeResult
        /// 通知・未取得キャンペーン詳細
        /// api/campaign/get_prize_participation
        public Operation<CampaignGetPrizeResult> GetCampaignGetPrizeResult()
        {
            // Same unwrap path as the other calls; this one reads get_prize_participation, while
            // the previous region reads have_prize_participation.
            return ApiCampaignGetPrizeResult()
                .Reduce((api) =>
                {
                    var result = api.Result.Result;
                    return Operation<CampaignGetPrizeResult>.Complete(result);
                });
        }

        [UseApi("GET", "/api/campaign/get_prize_participation")]
        Operation<JsonResponse<CampaignGetPrizeResult>> ApiCampaignGetPrizeResult()
        {
            return CallApi()
                .DeserializeAs<CampaignGetPrizeResult>();
        }
        #endregion
    }
}
