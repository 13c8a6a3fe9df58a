using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MiniGameMastery : IUnique<int>, IReplaceable<MiniGameMastery>
	{
		[JsonProperty("exp")]
		private int _totalExperience;

		public MiniGameMastery()
		{
		}

		int IUnique<int>.Id
		{
			get { return (int)MiniGameType; }
		}

		[JsonProperty("mini_game_id")]
		public MiniGameType MiniGameType { get; private set; }

		[JsonProperty("lv")]
		public int MasteryLevel { get; private set; }

		[JsonProperty("high_score")]
		public int HighScore { get; private set; }

		[JsonProperty("monthly_score")]
		public int MonthlyTotalScore { get; private set; }

		public int CurrentExperience
		{
			get { return _totalExperience - RequiredTotalExperience(MasteryLevel); }
		}

		public int NextLevelExperience
		{
			get { return RequiredTotalExperience(MasteryLevel + 1) - RequiredTotalExperience(MasteryLevel); }
		}

		static int RequiredTotalExperience(int level)
		{
			var data = GameDb.From<MiniGameMasteryLevelData>().Get(level);
			return data == null ? 0 : data.TotalExperience;
		}

		public void Replace(MiniGameMastery replacement)
		{
			_totalExperience = replacement._totalExperience;
			MasteryLevel = replacement.MasteryLevel;
			HighScore = replacement.HighScore;
			MonthlyTotalScore = replacement.MonthlyTotalScore;
		}
	}
}
