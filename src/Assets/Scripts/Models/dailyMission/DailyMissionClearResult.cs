using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// A result of an API that may clear a daily mission (a mission played, a gift or a yell sent).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class DailyMissionClearResult
	{
		[JsonProperty("daily_board_clear")]
		private DailyMissionClearReward _dailyMissionReward;

		[JsonProperty("user")]
		private PlayerInfo _updatedPlayerInfo;

		public DailyMissionClearResult()
		{
		}

		/// <summary>
		/// The reward of the daily mission cleared by this call, or null; the player's info is updated with it.
		/// </summary>
		public DailyMissionClearReward GetReward()
		{
			if (_updatedPlayerInfo != null && ProfileModel.Instance.CurrentPlayer != null)
			{
				ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo(_updatedPlayerInfo);
			}

			return _dailyMissionReward;
		}
	}
}
