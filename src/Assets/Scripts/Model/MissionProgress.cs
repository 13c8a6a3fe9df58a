using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionProgress : IUnique<int>, IReplaceable<MissionProgress>
	{
		public MissionProgress()
		{
		}

		int IUnique<int>.Id
		{
			get { return MissionId; }
		}

		[JsonProperty("mission_id")]
		public int MissionId { get; private set; }

		[JsonProperty("clear_count")]
		public int ClearCount { get; private set; }

		[JsonProperty("high_score")]
		public int HighScore { get; private set; }

		public MissionData Mission
		{
			get { return GameDb.From<MissionData>().Get(MissionId); }
		}

		public void Replace(MissionProgress replacement)
		{
			ClearCount = replacement.ClearCount;
			HighScore = replacement.HighScore;
		}
	}
}
