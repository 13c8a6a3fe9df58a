/*
 * Drives the paint flow against the server. Three private POST calls each send one paint_id form
 * field and unwrap the deserialized response. Three public methods chain onto those calls and
 * write the returned records into GameDb. Setting pieces stores the returned pieces and sends one
 * analytics event per piece. Claiming completion stores the completion record and yields the Gift,
 * and resetting stores both the completion record and the pieces. AvailablePaints is a separate
 * read path that caches the Id-ordered paint list in Session after its first load.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;

namespace Solnelix.Models
{
//##############################################################################
// 絵の制作
//##############################################################################
public class PaintModel : ModelBase
{
    private static readonly AutoSingleton<PaintModel> _sInstance = new AutoSingleton<PaintModel>();
    public static PaintModel Instance { get { return (PaintModel)_sInstance; } }

    /// <summary>
    /// The attribute pairs this method with POST /api/paint/set, while CallApi receives only the
    /// form body, holding paint_id as a decimal string, so 12 is sent as "12".
    /// </summary>
    [UseApi("POST", "/api/paint/set")]
    Operation<PaintSetResult> ApiPaintSet(int paintId)
    {
        var content = new HttpFormUrlEncodedContent();
        content.Data["paint_id"] = paintId.ToString();
        // Reduce maps the parsed response into a finished Operation that holds only the inner
        // Result payload, so callers see PaintSetResult rather than the response wrapper.
        return CallApi(content).DeserializeAs<PaintSetResult>().Reduce(api => Operation<PaintSetResult>.Complete(api.Result.Result));
    }

    [UseApi("POST", "/api/paint/complete")]
    Operation<PaintCompleteResult> ApiPaintComplete(int paintId)
    {
        var content = new HttpFormUrlEncodedContent();
        content.Data["paint_id"] = paintId.ToString();
        return CallApi(content).DeserializeAs<PaintCompleteResult>().Reduce(api => Operation<PaintCompleteResult>.Complete(api.Result.Result));
    }

    [UseApi("POST", "/api/paint/reset")]
    Operation<PaintResetResult> ApiPaintReset(int paintId)
    {
        var content = new HttpFormUrlEncodedContent();
        content.Data["paint_id"] = paintId.ToString();
        return CallApi(content).DeserializeAs<PaintResetResult>().Reduce(api => Operation<PaintResetResult>.Complete(api.Result.Result));
    }

    // **************************************

    [JsonObject(MemberSerialization.OptIn)]
    class PaintSetResult
    {
        [JsonProperty("user_paint_piece")]
        public PaintPieceCollectionInfo[] PaintPieces { get; private set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class PaintCompleteResult
    {
        [JsonProperty("user_paint")]
        public PaintCompletionInfo Paint { get; private set; }

        [JsonProperty("user_gift")]
        public Gift Reward { get; private set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class PaintResetResult
    {
        [JsonProperty("user_paint")]
        public PaintCompletionInfo Paint { get; private set; }

        [JsonProperty("user_paint_piece")]
        public PaintPieceCollectionInfo[] PaintPieces { get; private set; }
    }

    // **************************************

    public IList<PaintData> AvailablePaints
    {
        get
        {
            // A null from Session means nothing is cached yet; the list is then built from GameDb
            // sorted by Id and stored under the same key, so later reads return that same
            // read-only list for as long as Session keeps it.
            var data = Session.GetValue<IList<PaintData>>("AvailablePaints", null);
            if (data == null)
            {
                data = GameDb.From<PaintData>()
                    .OrderBy(p => p.Id)
                    .ToList()
                    .AsReadOnly();
                Session.SetValue("AvailablePaints", data);
            }
            return data;
        }
    }

    public Operation SetPiecesToPaintAsync(PaintData target)
    {
        return ApiPaintSet(target.Id).ContinueWith(api =>
        {
            // The server's piece records are written into GameDb before any analytics; each
            // returned piece then produces one TrackEvent whose name joins paint and piece ids, so
            // paint 3 and piece 15 give "Wall3Piece15".
            var result = api.Result;

            // ピース状態反映
            GameDb.From<PaintPieceCollectionInfo>().InsertRange(result.PaintPieces);

            //===============================
            // Paint進捗状況　解析
            for(int itr = 0; itr < result.PaintPieces.Length; itr++)
            {
                Debug.Log("MetapsAnalyticsScript.TrackEvent(Museum, Wall + target.Id.ToString() + Piece + result.PaintPieces[i].Id, 1)");
                MetapsAnalyticsScript.TrackEvent("Museum", "Wall" + target.Id.ToString() + "Piece" + result.PaintPieces[itr].Id, 1);
            }
            //===============================
        });
    }

    public Operation<Gift> GetCompletionRewardAsync(PaintData target)
    {
        return ApiPaintComplete(target.Id).Reduce(api =>
        {
            // The completion record is stored locally before the Gift is handed on, so code
            // reading GameDb after this operation sees the state the server returned.
            var result = api.Result;

            // 完成状態反映
            GameDb.From<PaintCompletionInfo>().Insert(result.Paint);

            return Operation<Gift>.Complete(result.Reward);
        });
    }

    public Operation ResetPaintAsync(PaintData target)
    {
        return ApiPaintReset(target.Id).ContinueWith(api =>
        {
            // Completion state is written before the pieces, and both come from the same reset
            // response.
            var result = api.Result;

            // 完成状態反映
            GameDb.From<PaintCompletionInfo>().Insert(result.Paint);

            // ピース状態反映
            GameDb.From<PaintPieceCollectionInfo>().InsertRange(result.PaintPieces);
        });
    }
}
}
