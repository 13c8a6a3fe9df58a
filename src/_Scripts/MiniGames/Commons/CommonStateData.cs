using System;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// サーバーから届くゲーム状態の共通部分（時間は秒）
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommonStateData<TData> : MiniGameJsonData<TData>
        where TData : GameData
    {
        [JsonProperty("players")]
        public PlayerStateData[] Players { get; private set; }

        [JsonProperty("countdown")]
        public float Countdown { get; private set; }

        [JsonProperty("elapsed_time")]
        public float ElapsedTime { get; private set; }

        [JsonProperty("phase_countdown")]
        public float PhaseCountdown { get; private set; }

        [JsonProperty("phase_time_limit")]
        public float PhaseTimeLimit { get; private set; }

        [JsonProperty("coin")]
        public int Coin { get; private set; }

        [JsonProperty("treasure_box")]
        public int TreasureBox { get; private set; }

        [JsonProperty("team_combo")]
        public int TeamCombo { get; private set; }

        public override void ApplyToDataContext(TData data)
        {
            if (Players != null)
            {
                for (int i = 0; i < Players.Length && i < data.Players.Count; i++)
                {
                    data.Players[i].State = Players[i];
                }
            }
            data.Countdown = TimeSpan.FromSeconds(Countdown);
            data.ElapsedTime = TimeSpan.FromSeconds(ElapsedTime);
            data.PhaseCountdown = TimeSpan.FromSeconds(PhaseCountdown);
            data.PhaseTimeLimit = TimeSpan.FromSeconds(PhaseTimeLimit);
            data.Coin = Coin;
            data.TreasureBox = TreasureBox;
            data.TeamCombo = TeamCombo;
        }
    }
}
