using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// 回答結果（ターン終了）で届くデータの共通部分
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommonQuizResultData<TData, TState> : MiniGameJsonData<TData>
        where TData : GameData
        where TState : CommonStateData<TData>
    {
        [JsonProperty("game_state")]
        public TState State { get; private set; }

        [JsonProperty("correct_answers")]
        public int[] CorrectAnswerIndices { get; private set; }

        [JsonProperty("comment")]
        public string Comment { get; private set; }

        [JsonProperty("drop_items")]
        public DropItemData[] DropItems { get; private set; }

        public override void ApplyToDataContext(TData data)
        {
            data.LastCorrectAnswerIndices = CorrectAnswerIndices ?? new int[0];
            data.LastAnswerComment = Comment;
            data.LastDropItems = DropItems ?? new DropItemData[0];
        }
    }
}
