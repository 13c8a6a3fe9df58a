using System.Linq;

namespace Solnelix.Models
{
	/// <summary>
	/// The monthly quest board: the days cleared this month and the two rewards of the month.
	/// </summary>
	public class MonthlyBoardInfo
	{
		private readonly MonthlyQuestDailyInfo[] _dailyInfos;
		private readonly MonthlyQuestReward[] _rewards;

		public MonthlyBoardInfo(MonthlyQuestDailyInfo[] dailyInfos, MonthlyQuestInfo quest, MonthlyQuestReward[] rewards, int currentMonthClearCount)
		{
			_dailyInfos = dailyInfos ?? new MonthlyQuestDailyInfo[0];
			_rewards = (rewards ?? new MonthlyQuestReward[0]).OrderBy(r => r.RequiredItemCount).ToArray();
			CurrentMonthClearCount = currentMonthClearCount;
			CollectionItemAssetBundleName = quest != null ? quest.AssetBundleName : null;
			QuestDescription = quest != null ? quest.Description : null;
		}

		public int CurrentMonthClearCount { get; private set; }
		public string CollectionItemAssetBundleName { get; private set; }
		public string QuestDescription { get; private set; }

		public int Reward1RequiredItemCount { get { return RewardAt(0) == null ? 0 : RewardAt(0).RequiredItemCount; } }
		public int Reward2RequiredItemCount { get { return RewardAt(1) == null ? 0 : RewardAt(1).RequiredItemCount; } }
		public string Reward1AssetBundleName { get { return RewardAt(0) == null ? null : RewardAt(0).AssetBundleName; } }
		public string Reward2AssetBundleName { get { return RewardAt(1) == null ? null : RewardAt(1).AssetBundleName; } }

		public bool IsCleared(int day)
		{
			return _dailyInfos.Any(d => d.Day == day && d.IsCleared);
		}

		private MonthlyQuestReward RewardAt(int index)
		{
			return index < _rewards.Length ? _rewards[index] : null;
		}
	}
}
