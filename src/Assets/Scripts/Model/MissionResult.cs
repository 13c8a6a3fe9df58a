/*
 * Mission-clear response model. Newtonsoft.Json fills the opted-in private fields and properties
 * from the server response, and UpdateData then applies the result. UpdateData marks which other
 * members can still be thanked. It writes the returned mission, quota, mini-game, paint-piece and
 * equipment records into GameDb. It also records the player's cleared-quota count before and after
 * fetching the daily reward. The singular news properties expose only the first element of their
 * arrays. StringCache is a separate, bounded, most-recent-first list of strings that round-trips
 * through one delimited string.
 */
using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix.Api;
using Solnelix.Api.Model;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionResult : DailyMissionClearResult
	{
		private class ThanksRecord
		{
			[JsonProperty("user_id")]
			public int UserId;
		}

		#region 直にプロパティにマッピングされる項目
		/// <summary>
		/// The obsolete members below return fixed values (0, null, or an empty array) and ignore
		/// the response entirely.
		/// </summary>
		[Obsolete("Not used anymore")]
		public int CompletionRating
		{
			get
			{
				return 0;
			}
		}

		[JsonProperty("coin")]
		public int Coin
		{
			get;
			private set;
		}

		[JsonProperty("friend_point")]
		public int FriendPoints
		{
			get;
			private set;
		}

		[JsonProperty("score")]
		public int Score
		{
			get;
			private set;
		}

		[JsonProperty("ranking")]
		public int Ranking
		{
			get;
			private set;
		}
		#endregion

		#region プロパティにマッピングされない項目
		[Obsolete("Not used anymore. Use RewardItems instead.")]
		public Reward[] Items
		{
			get
			{
				return null;
			}
		}

		[Obsolete("Not used anymore. Use RewardItems instead.")]
		public Reward[] ClearRewards
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region プロパティにマッピングされる配列の単数化ラッパ
		[Obsolete("Use NormaClearRewardNews instead.")]
		public Gift NormaClearGift
		{
			get
			{
				return null;
			}
		}

		//Note: APIレスポンスのプロパティ名は最初は配列前提のものだったが配列ではなくなった。
		//レスポンスは単数でしか返さないのて後方互換性を保つ必要ない。しかし余地を残すため単数化ラッパ作っておく。

		[JsonProperty("user_mission_quota_admin_news")]
		private SchoolNewsItem[] _normaClearRewardNews;

		/// <summary>
		/// Returns the first element of the array, or null when the response omitted it or sent it
		/// empty; any further elements are ignored.
		/// </summary>
		public SchoolNewsItem NormaClearRewardNews
		{
			get
			{
				return _normaClearRewardNews == null || _normaClearRewardNews.Length == 0
					? null
					: _normaClearRewardNews[0];
			}
		}

		[JsonProperty("mini_game_levelup_admin_news")]
		private SchoolNewsItem[] _masteryLevelUpRewardNews;

		/// <summary>
		/// Same first-or-null rule as NormaClearRewardNews, applied to the mini-game level-up news
		/// array.
		/// </summary>
		public SchoolNewsItem MasteryLevelUpRewardNews
		{
			get
			{
				return _masteryLevelUpRewardNews == null || _masteryLevelUpRewardNews.Length == 0
					? null
					: _masteryLevelUpRewardNews[0];
			}
		}
		#endregion

		[JsonProperty("drop_bonus")]
		public Reward[] RewardItems
		{
			get;
			private set;
		}

		/// <summary>
		/// Both member properties read _members directly, so they depend on the "member" object
		/// having been deserialized.
		/// </summary>
		public MissionResultProfile CurrentPlayer
		{
			get
			{
				return _members.Self;
			}
		}

		public MissionResultProfile[] OtherMembers
		{
			get
			{
				return _members.Others;
			}
		}

		/// <summary>
		/// Builds a new empty array on every read, so callers get a non-null result with nothing in
		/// it.
		/// </summary>
		[Obsolete("Use OtherMembers and CurrentPlayer instead")]
		public MissionResultProfile[] Members
		{
			get
			{
				//とりあえずリファクタリングしやすいように dummy の空を返しておく。
				return new MissionResultProfile[0];
			}
		}

		public DailyMissionClearReward DailyMissionReward
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only by UpdateData, which reads this count just before GetReward and
		/// CurrentClearedNormaCount just after it.
		/// </summary>
		public int PreviousClearedNormaCount
		{
			get;
			private set;
		}

		public int CurrentClearedNormaCount
		{
			get;
			private set;
		}

		[JsonProperty("user_mission")]
		private MissionProgress _updatedProgress;

		[JsonProperty("user_mission_quota")]
		private MissionNormaProgress[] _updatedNorma;

		[JsonProperty("user_mini_game")]
		private MiniGameMastery _updatedMastery;

		[JsonProperty("user_paint_piece")]
		private PaintPieceCollectionInfo[] _updatedPieces;

		[JsonProperty("user_avatar_equipment")]
		private Equipment[] _updatedEquipments;

		[JsonProperty("member")]
		private MissionResultMemberCollection _members;

		[JsonProperty("thanks_send_list")]
		private ThanksRecord[] _thanks;

		/// <summary>
		/// Applies the deserialized response. It reads fields that only deserialization fills, and
		/// it nulls _thanks once used, so a second call would find no thanks list.
		/// </summary>
		internal void UpdateData()
		{
			// Thanks「いいね！」状態を更新
			foreach (var member in OtherMembers)
			{
				// A member can be thanked only when no thanks record carries that member's player
				// id. For example, record ids {5, 9} leave member 9 false and member 7 true.
				member.CanSendThanks = !_thanks.Any(t => t.UserId == member.PlayerInfo.Id);

			}
			// Drops the list once it has been folded into the members' flags.
			_thanks = null; // GC

			GameDb.From<MissionProgress>().Insert(_updatedProgress);
			for (int i = 0; i < _updatedNorma.Length; i++)
			{
				GameDb.From<MissionNormaProgress>().Insert(_updatedNorma[i]);
			}

			GameDb.From<MiniGameMastery>().Insert(_updatedMastery);

			// The two reads bracket GetReward, so any change that call makes to the current
			// player's ClearedNormaCount shows up as the difference between the two properties.
			// Reading both after it would make them equal.
			PreviousClearedNormaCount = ProfileModel.Instance.CurrentPlayer.BasicInfo.ClearedNormaCount;
			DailyMissionReward = GetReward();
			CurrentClearedNormaCount = ProfileModel.Instance.CurrentPlayer.BasicInfo.ClearedNormaCount;

			// Pieces and equipment are inserted only when the response included them.
			if (_updatedPieces != null)
			{
				GameDb.From<PaintPieceCollectionInfo>().InsertRange(_updatedPieces);
			}
			if (_updatedEquipments != null)
			{
				GameDb.From<Equipment>().InsertRange(_updatedEquipments);
			}
		}
	}

	/// <summary>
	/// 指定した数まで挿入順に文字列を保持するコレクション。
	/// 要素が指定数になったら先に登録したものから上書きされる
	/// </summary>
	public class StringCache
	{
		/// <summary>
		/// Exposes the underlying list itself, ordered from most recently touched to oldest.
		/// </summary>
		public IEnumerable<string> Items
		{
			get
			{
				return _cache;
			}
		}

		public StringCache(int maxSize)
		{
			_maxSize = maxSize;
		}

		private int _maxSize;
		private LinkedList<string> _cache = new LinkedList<string>();

		/// <summary>
		/// Splits on the "|-|" delimiter, drops empty pieces, and keeps the first occurrence of
		/// each string in input order. Only the first maxSize tokens are examined, so duplicates
		/// still use up slots: "a|-|a|-|b" with maxSize 2 yields just [a].
		/// </summary>
		public static StringCache Parse(string input, int maxSize)
		{
			const string split = "|-|";

			var result = new StringCache(maxSize);
			var inputs = input.Split(new string[] { split }, System.StringSplitOptions.RemoveEmptyEntries);

			var cache = result._cache;
			for (int i = 0; i < maxSize && i < inputs.Length; ++i)
			{
				var str = inputs[i];
				if (cache.First != null && cache.First.Value == str)
				{
					continue;
				}

				if (cache.Contains(str))
				{
					continue;
				}

				cache.AddLast(str);
			}
			return result;
		}

		/// <summary>
		/// Moves value to the front, or inserts it there and evicts the oldest entry when the count
		/// exceeds maxSize. Returns false only when value is already first. With maxSize 3 and [a,
		/// b, c], Touch("d") gives [d, a, b], then Touch("b") gives [b, d, a]. With maxSize 0, a
		/// new value is added and evicted at once.
		/// </summary>
		public bool Touch(string value)
		{
			var node = _cache.Find(value);
			if (node != null)
			{
				// Compares node objects, not strings, to detect that the value already heads the
				// list.
				if ((object)node == (object)_cache.First)
				{
					return false;
				}

				_cache.Remove(node);
				// Re-linking the existing node leaves the count unchanged, so this path needs no
				// eviction.
				_cache.AddFirst(node);
			}
			else
			{
				_cache.AddFirst(value);
				if (_cache.Count > _maxSize)
				{
					_cache.RemoveLast();
				}
			}

			return true;
		}

		/// <summary>
		/// Joins front to back with the same delimiter Parse splits on, so Parse(EncodeToString(),
		/// n) restores the order. An empty cache encodes as an empty string.
		/// </summary>
		public string EncodeToString()
		{
			if (_cache.Count == 0)
			{
				return string.Empty;
			}

			var array = new string[_cache.Count];
			_cache.CopyTo(array, 0);

			return string.Join("|-|", array);
		}
	}
}
