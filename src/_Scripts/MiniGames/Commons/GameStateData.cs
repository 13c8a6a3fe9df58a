using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// どの受信データにも含まれうるゲーム状態（"game_state"）を取り出すためのデータ
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GameStateData<TData, TState>
        where TData : GameData
        where TState : CommonStateData<TData>
    {
        [JsonProperty("game_state")]
        public TState State { get; private set; }
    }
}
