using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class BingoStateData
		: CommonStateData<BingoData>
	{
		[JsonProperty("round")]
		public int Round { get; private set; }

		[JsonProperty("boards")]
		public int[][][] Boards { get; private set; }

		[JsonProperty("selections")]
		public int[] Selections { get; private set; }

		[JsonProperty("bingo_count")]
		public int[] BingoCount { get; private set; }

		[JsonProperty("reach_count")]
		public int[] ReachCount { get; private set; }

		public override void ApplyToDataContext(BingoData data)
		{
			base.ApplyToDataContext(data);

			data.Round = Round;
			// 届いていないものは前の値のまま
			if (Boards != null) { data.Boards = Boards; }
			if (Selections != null) { data.Selections = Selections; }
			if (BingoCount != null) { data.BingoCount = BingoCount; }
			if (ReachCount != null) { data.ReachCount = ReachCount; }
		}
	}
}
