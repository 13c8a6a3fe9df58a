using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class BingoMasterData
	{
		[JsonProperty("starter_user")]
		public int STARTER_USER { get; private set; }

		[JsonProperty("round_no")]
		public int MAX_ROUND { get; private set; }

		[JsonProperty("colum")]
		public int BINGO_COLUM { get; private set; }
	}
}
