/*
 * Deserializes the Daifugo part of a state message (round, per-player counts, special-rule flags
 * and starter) and copies it onto DaifugoData after the common state. The private setters are
 * filled only by the JSON reader, through the JsonProperty attributes.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DaifugoStateData
		: CommonStateData<DaifugoData>
	{
		public DaifugoStateData()
		{
			// 初期化が必要なものがあればコンストラクタで
		}

        [JsonProperty("round")]
        public int Round { get; private set; }

        [JsonProperty("playerCardCount")]
        public int[] PlayerCardCount { get; private set; }

        [JsonProperty("jokerCardCount")]
        public int[] JokerCardCount { get; private set; }
        [JsonProperty("foulCardCount")]
        public int[] FoulCardCount { get; private set; }
        [JsonProperty("bornusDamage")]
        public int[] BornusDamage { get; private set; }

        [JsonProperty("special_Type")]
        public int Special_Type { get; private set; }
        [JsonProperty("special_Cut8")]
        public bool Special_Cut8 { get; private set; }
        [JsonProperty("special_Back11")]
        public bool Special_Back11 { get; private set; }
        [JsonProperty("special_Evolution")]
        public bool Special_Evolution { get; private set; }
        [JsonProperty("special_Stairs")]
        public bool Special_Stairs { get; private set; }

        [JsonProperty("starterPlayer")]
        public int StarterPlayer { get; private set; }


        /// <summary>
        /// Every field is copied unconditionally, so a key missing from the message overwrites
        /// DaifugoData with 0, false or null. The arrays are assigned by reference, so DaifugoData
        /// shares them with this state object, which TurnBasedMiniGame may keep as
        /// PreviousGameState.
        /// </summary>
        public override void ApplyToDataContext(DaifugoData data)
		{
			base.ApplyToDataContext(data);

            data.Round = Round;
            data.PlayerCardCount = PlayerCardCount;
            data.JokerCardCount = JokerCardCount;
            data.FoulCardCount = FoulCardCount;
            data.BornusDamage = BornusDamage;
            data.Special_Type = Special_Type;
            data.Special_Cut8 = Special_Cut8;
            data.Special_Back11 = Special_Back11;
            data.Special_Evolution = Special_Evolution;
            data.Special_Stairs = Special_Stairs;
            data.StarterPlayer = StarterPlayer;
		}
	}
}
