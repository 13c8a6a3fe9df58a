using System;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// ゲーム開始時に届くゲーム情報（参加プレイヤーのアバター）の共通部分
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommonGameInfoData<TData> : MiniGameJsonData<TData>
        where TData : GameData
    {
        [JsonProperty("players")]
        public GamePlayerData[] Players { get; private set; }

        public override void ApplyToDataContext(TData data)
        {
            if (Players == null) { return; }
            data.Players.Clear();
            foreach (var avatar in Players)
            {
                data.Players.Add(new GamePlayer(avatar, null));
            }
        }
    }
}
