using Beltelio.Data;
using Beltelio.Util.Specialized;
using Beltelio;
using Beltelio.Net.Http;
using LitJson;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solnelix.Models
{
	public sealed class MyPageModel : ModelBase
	{
		/// <summary>
		/// Hides the base Instance with one typed for this model.
		/// </summary>
		new public static MyPageModel Instance { get { return _sInstance; } }
		private static AutoSingleton<MyPageModel> _sInstance = new AutoSingleton<MyPageModel>();

		private const string SK_OtherActors = "MyPage_OtherActors";
		private const string SK_SchoolGiftCount = "MyPage_SchoolGiftCount";
		private const string SK_PlayerGiftCount = "MyPage_PlayerGiftCount";
		private const string SK_FriendRequestsCount = "MyPage_FriendRequestsCount";
		private const string SK_PNews = "MyPage_PNews";
		private const string SK_SNews = "MyPage_SNews";
		private const string SK_ENews = "MyPage_ENews";
		/// <summary>
		/// The SK_RL_ keys name PlayerPrefs entries; the other SK_ keys name Session entries.
		/// </summary>
		private const string SK_RL_PNews = "MyPage_LatestPNews";
		private const string SK_RL_SNews = "MyPage_LatestSNews";
		private const string SK_RL_ENews = "MyPage_LatestENews";

		[UseApi("GET", "/api/mypage")]
		private Operation<JsonResponse<MyPageResult>> ApiMyPage()
		{
			return CallApi().DeserializeAs<MyPageResult>();
		}

		[UseApi("POST", "/api/monthly_quest/get_reward")]
		private Operation<JsonResponse<MonthlyQuestRewardResult>> ApiMonthlyQuestGetReward(int id)
		{
			var query = new HttpFormUrlEncodedContent();
			// The form field is "location" and carries the LocationId passed in by
			// PickupMonthlyQuestRewardAsync.
			query.Data["location"] = id.ToString();
			return CallApi(query).DeserializeAs<MonthlyQuestRewardResult>();
		}

		public IList<MyPageProfile> OtherActors
		{
			// Within this class, these Session values are written only by RefreshAsync.
			get { return Session.GetValue<IList<MyPageProfile>>(SK_OtherActors); }
			set { Session.SetValue(SK_OtherActors, value); }
		}

		public int SchoolGiftCount
		{
			get { return Session.GetValue<int>(SK_SchoolGiftCount); }
			set { Session.SetValue(SK_SchoolGiftCount, value); }
		}

		public int PlayerGiftCount
		{
			get { return Session.GetValue<int>(SK_PlayerGiftCount); }
			set { Session.SetValue(SK_PlayerGiftCount, value); }
		}

		public int FriendRequestsCount
		{
			get { return Session.GetValue<int>(SK_FriendRequestsCount); }
			set { Session.SetValue(SK_FriendRequestsCount, value); }
		}

		/// <summary>
		/// New News が見つかったら true を返す。
		/// </summary>
		public bool HasUnreadNews
		{
			get
			{
				// Read markers live in PlayerPrefs as strings so they outlast the session. A key
				// never written parses as "0", so any positive latest value counts as unread.
				// long.Parse throws if the stored text is not a number.
				long readPNews = long.Parse(PlayerPrefs.GetString(SK_RL_PNews, "0"));
				long readSNews = long.Parse(PlayerPrefs.GetString(SK_RL_SNews, "0"));
				long readENews = long.Parse(PlayerPrefs.GetString(SK_RL_ENews, "0"));

				long pNews = Session.GetValue<long>(SK_PNews);
				long sNews = Session.GetValue<long>(SK_SNews);
				long eNews = Session.GetValue<long>(SK_ENews);

				// Each news channel is compared on its own, and one newer value is enough.
				// Example: read 100/100/100 against latest 100/100/101 gives true.
				return pNews > readPNews || sNews > readSNews || eNews > readENews;
			}
		}

		/// <summary>
		/// 表示すべきマイページ背景のIDを返す。
		/// </summary>
		public int GetCurrentMyPageBackgroundId()
		{
			// First throws when no background is inside its time window. When several are inside
			// it, the one with the latest Timestamp wins.
			return GameDb.From<MyPageBackgroundData>()
				.Where(b => b.WithinTimeWindow)
				.OrderByDescending(b => b.Timestamp)
				.First().Id;
		}

		/// <summary>
		/// 月間クエストのロケーション情報を取得する
		/// </summary>
		public IEnumerable<MonthlyQuestLocation> GetMonthlyQuestLocations()
		{
			return GameDb.From<MonthlyQuestLocation>().OrderBy(l => l.LocationId);
		}

		/// <summary>
		/// ロケーション情報を元に月間クエスト報酬を受け取る処理
		/// </summary>
		/// <param name="location">MonthlyQuestLocation</param>
		/// <returns>報酬情報</returns>
		public Operation<MonthlyQuestPickUpRewardData> PickupMonthlyQuestRewardAsync(MonthlyQuestLocation location)
		{
			return ApiMonthlyQuestGetReward(location.LocationId)
				.Select(result =>
				{
					// The table is replaced wholesale, so any location missing from the response
					// is gone afterwards.
					GameDb.From<MonthlyQuestLocation>().DeleteAll();
					GameDb.From<MonthlyQuestLocation>().InsertRange(result.UpdatedLocations);

					//- コンプリートボーナスによる進化素材所持要求数の増加
					if (result.UpdatedEvolutionMaterials != null)
					{
						GameDb.From<EvolutionMaterial>().InsertRange(result.UpdatedEvolutionMaterials);
					}

					//- コンプリートボーナスによる強化素材所持上限の増加
					if (result.UpdatedCraftMaterials != null)
					{
						GameDb.From<CraftMaterial>().InsertRange(result.UpdatedCraftMaterials);
					}

					//- 任意アイテムがプレイヤー情報に影響を及ぼす可能性があるので。
					if (result.UpdatedPlayerInfo != null)
					{
						Session.CurrentPlayer.UpdatePlayerInfo(result.UpdatedPlayerInfo);
					}

					if (result.Quest != null)
					{
						// Only Quest may be absent, and then AssetBundleName stays unset. Reward
						// is used unconditionally here and below.
						result.Reward.AssetBundleName = result.Quest.AssetBundleName;
					}
					// Copies response-level fields onto the reward, so callers get everything from
					// one object.
					result.Reward.CollectionCompleteReward = result.CollectionCompleteReward;
					result.Reward.RewardCount = result.MonthlyRewardCount;

					return result.Reward;
				});
		}

		/// <summary>
		/// マイページデータを取得し、関連データ（フレンド、ローケーション情報など）を更新する
		/// </summary>
		public Operation RefreshAsync()
		{
			return ApiMyPage()
				.ContinueWith(api =>
				{
					var page = api.Result.Result;
					OtherActors = page.OtherActors;
					SchoolGiftCount = page.SchoolGiftCount;
					PlayerGiftCount = page.PlayerGiftCount;
					FriendRequestsCount = page.FriendRequestsCount;
					// マイページの場合テーブルがない。
					if (!GameDb.TableExists<MonthlyQuestLocation>())
					{
						page.Locations.CreateTable();
					}
					else
					{
						GameDb.From<MonthlyQuestLocation>().DeleteAll();
						GameDb.From<MonthlyQuestLocation>().InsertRange(page.Locations);
					}

					// These are the latest values that HasUnreadNews compares against the
					// PlayerPrefs read markers.
					Session.SetValue(SK_PNews, page.LatestPlayerNews);
					Session.SetValue(SK_SNews, page.LatestSchoolNews);
					Session.SetValue(SK_ENews, page.LatestEventNews);
					if (page.UpdatedPlayerInfo != null)
					{
						Session.CurrentPlayer.UpdatePlayerInfo(page.UpdatedPlayerInfo);
					}

					if (page.AppealMarkList != null)
					{
						MarkData.FixUserData(page.AppealMarkList);
					}

					// UserArchive
					archive.Archive.SetArchive(page.archive_result);
					// GPG用にMyPageの情報更新があったら進捗報告をする
					GPG.ReportProgress();
				});
		}

		public void MarkAllNewsAsRead()
		{
			long pNews = Session.GetValue<long>(SK_PNews);
			long sNews = Session.GetValue<long>(SK_SNews);
			long eNews = Session.GetValue<long>(SK_ENews);

			// Stores the values fetched by the last RefreshAsync. News published after that
			// refresh still counts as unread.
			PlayerPrefs.SetString(SK_RL_PNews, pNews.ToString());
			PlayerPrefs.SetString(SK_RL_SNews, sNews.ToString());
			PlayerPrefs.SetString(SK_RL_ENews, eNews.ToString());
			// Save writes the markers to disk, so they survive the app closing abruptly.
			PlayerPrefs.Save();
		}

		[JsonObject(MemberSerialization.OptIn)]
		private class MyPageResult
		{
			[JsonProperty("user_daily_mini_event")]
			public object DailyEvent { get; private set; }

			[JsonProperty("other_info_list")]
			public List<MyPageProfile> OtherActors { get; private set; }

			[JsonProperty("type_admin_gift_count")]
			public int SchoolGiftCount { get; private set; }

			[JsonProperty("type_user_gift_count")]
			public int PlayerGiftCount { get; private set; }

			/// <summary>
			/// The news values are compared numerically against stored markers, so they must grow
			/// as news is published.
			/// </summary>
			[JsonProperty("admin_news_latest_date")]
			public long LatestSchoolNews { get; private set; }

			[JsonProperty("user_news_latest_date")]
			public long LatestPlayerNews { get; private set; }

			[JsonProperty("event_news_latest_date")]
			public long LatestEventNews { get; private set; }

			[JsonProperty("count_received_requests")]
			public int FriendRequestsCount { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo UpdatedPlayerInfo { get; private set; }

			[JsonProperty("location_list")]
			public MonthlyQuestLocation[] Locations { get; private set; }

			[JsonProperty("appeal_mark_list")]
			public List<UserAppealMark> AppealMarkList { get; private set; }


			[JsonProperty("archive_result")]
			public archive.ArchiveContents[] archive_result { get; private set; }
		}

		/// <summary>
		/// 月間クエストの報酬を受け取る
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class MonthlyQuestRewardResult
		{
			[JsonProperty("location_list")]
			public MonthlyQuestLocation[] UpdatedLocations { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo UpdatedPlayerInfo { get; private set; }

			[JsonProperty("user_evolution_material")]
			public EvolutionMaterial[] UpdatedEvolutionMaterials { get; private set; }

			[JsonProperty("user_powerup_materials")]
			public CraftMaterial[] UpdatedCraftMaterials { get; private set; }

			[JsonProperty("monthly_quest_daily_reward")]
			public MonthlyQuestPickUpRewardData Reward { get; private set; }

			[JsonProperty("monthly_quest")]
			public MonthlyQuestInfo Quest { get; private set; }

			[JsonProperty("user_monthly_quest_reward_gift")]
			public RewardData CollectionCompleteReward { get; private set; }

			[JsonProperty("monthly_quest_reward_count")]
			public int MonthlyRewardCount { get; private set; }
		}
	}
}
