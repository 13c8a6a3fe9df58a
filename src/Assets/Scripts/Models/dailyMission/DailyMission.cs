using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMission : IUnique<int>
	{
		public DailyMission()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("type")]
		public DailyMissionType Type { get; private set; }

		[JsonProperty("clear_count")]
		public int TargetClearCount { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ClearRewardType { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("sort")]
		public int SortOrder { get; private set; }

		public int CurrentClearCount { get; private set; }

		public bool IsCleared
		{
			get { return CurrentClearCount >= TargetClearCount; }
		}

		internal void UpdateProgress(DailyMissionProgress progress)
		{
			CurrentClearCount = progress == null ? 0 : progress.ClearCount;
		}
	}
}
