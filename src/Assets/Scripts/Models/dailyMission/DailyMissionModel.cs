/*
 * Fetches the daily mission board and the monthly quest data from two GET endpoints, deserializes
 * each into a private response class, and maps it into DailyBoardInfo or MonthlyBoardInfo through
 * Operation.Select. DailyMissionData keeps a mission and its user progress side by side and merges
 * them only when Mission is read. Callers reach the model through the Instance singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Net;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;


namespace Solnelix.Models
{
	/// <summary>
	/// ボード情報(デイリーミッション)
	/// </summary>
	public class DailyBoardInfo
	{
		public DailyBoardInfo(int count, string assetBundleName, List<DailyMission> missions)
		{
			// The list reference is stored as given, so later changes the caller makes to that
			// list show up in Missions.
			this.ClearCountThisMonth = count;
			this.CollectionItemAssetBundleName = assetBundleName;
			this.Missions = missions;
		}

		public int ClearCountThisMonth { get; private set; }
		public string CollectionItemAssetBundleName { get; private set; }
		public List<DailyMission> Missions { get; private set; }
	}
	
	/// <summary>
	/// デイリーミッションのモデル
	/// </summary>
	public class DailyMissionModel : ModelBase
	{
		/// <summary>
		/// シングルトンインスタンス
		/// </summary>
		private static AutoSingleton<DailyMissionModel> _sInstance = new AutoSingleton<DailyMissionModel>();
		public static DailyMissionModel Instance {
			get { return _sInstance; }
		}

		#region API

		/// <summary>
		/// /api/daily_board/list_infoをコールする
		/// </summary>
		/// <returns>デイリーミッションリスト</returns>
		[UseApi("GET", "/api/daily_board/list_info")]
		private Operation<JsonResponse<DailyMissionListResult>> ApiDailyBoardList()
		{
			// No request body is sent; the whole response is deserialized into
			// DailyMissionListResult.
			return CallApi().DeserializeAs<DailyMissionListResult>();
		}

		/// <summary>
		/// デイリーミッションのレスポンスクラス
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class DailyMissionListResult
		{
			[JsonProperty("daily_board_info")]
			public DailyMissionData[] Missions { get; private set; }

			[JsonProperty("monthly_quest")]
			public MonthlyQuestInfo MonthlyQuest { get; private set; }

			[JsonProperty("user_monthly_quest")]
			public MonthlyQuestProgress MonthlyQuestProgress { get; private set; }
		}

		/// <summary>
		/// デイリーミッションのクラス
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class DailyMissionData
		{
			/// <summary>
			/// Mission data and user progress arrive as sibling JSON objects and are combined only
			/// in the Mission getter.
			/// </summary>
			[JsonProperty("daily_board_detail")]
			private DailyMission _mission;

			[JsonProperty("user_daily_board_detail")]
			private DailyMissionProgress _progress;

			/// <summary>
			/// デイリーミッション
			/// </summary>
			public DailyMission Mission
			{
				get
				{
					// UpdateProgress runs on every read of Mission, not once at deserialization,
					// so each read applies _progress to the same _mission object again.
					_mission.UpdateProgress(_progress);
					return _mission;
				}
			}
		}
		#endregion

		/// <summary>
		/// /api/daily_board/list_infoをコールし、結果をDailyBoardInfoとして返す
		/// </summary>
		/// <returns>ボード情報</returns>
		public Operation<DailyBoardInfo> GetDailyMissionsAsync()
		{
			return this.ApiDailyBoardList()
				   .Select(result =>
			{
				// This first pass only feeds the missions to CreateTable. Because the list below
				// reads Mission again, UpdateProgress runs twice per mission in this method.
				result.Missions
					  .Select(m => m.Mission)
					  .CreateTable();

				// Missions are sorted ascending by SortOrder, and OrderBy keeps server order for
				// equal values. A missing user_monthly_quest or monthly_quest would throw a
				// NullReferenceException here.
				return new DailyBoardInfo(result.MonthlyQuestProgress.CurrentMonthClearCount,
										  result.MonthlyQuest.AssetBundleName,
										  result.Missions.Select(m => m.Mission)
													     .OrderBy(m => m.SortOrder)
														 .ToList());
			});
		}

		/// <summary>
		/// /api/monthly_quest/list_infoをコールする
		/// </summary>
		/// <returns>マンスリークエスト一覧</returns>
		[UseApi("GET", "/api/monthly_quest/list_info")]
		private Operation<JsonResponse<MonthlyQuestListResult>> ApiMonthlyQuestList()
		{
			return CallApi().DeserializeAs<MonthlyQuestListResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		private class MonthlyQuestListResult
		{
			[JsonProperty("monthly_quest")]
			public MonthlyQuestInfo MonthlyQuest { get; private set; }

			[JsonProperty("user_monthly_quest")]
			public MonthlyQuestProgress Progress { get; private set; }

			[JsonProperty("monthly_quest_reward_list")]
			public MonthlyQuestReward[] Rewards { get; private set; }

			[JsonProperty("get_quest_item_list")]
			public MonthlyQuestDailyInfo[] DailyInfos { get; private set; }
		}

		/// <summary>
		/// /api/monthly_quest/list_infoをコールし、結果をMonthlyBoardInfoとして返す
		/// </summary>
		/// <returns>マンスリークエスト情報</returns>
		public Operation<MonthlyBoardInfo> GetMonthlyQuestInfoAsync()
		{
			// From the progress object, only CurrentMonthClearCount is passed on; the other three
			// fields go straight into the constructor.
			return this.ApiMonthlyQuestList()
					   .Select(result => new MonthlyBoardInfo(result.DailyInfos,
															  result.MonthlyQuest,
															  result.Rewards,
															  result.Progress.CurrentMonthClearCount));
		}
	}
}
