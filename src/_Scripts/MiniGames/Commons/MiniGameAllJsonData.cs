/*
 * Pairs a player's profile with their live state; OptOut makes Json.NET include every public
 * member by default.
 */
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
    [JsonObject(MemberSerialization.OptOut)]
    public class GamePlayer
    {
        public GamePlayer(GamePlayerData avatar, PlayerStateData state)
        {
            Avatar = avatar;
            State = state;
        }

        public GamePlayerData Avatar { get; set; }

        public PlayerStateData State { get; set; }
    }
}
