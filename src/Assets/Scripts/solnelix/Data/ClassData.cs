/*
 * Describes a class entry bound to a mini-game, with schedule fields read from JSON and lookups
 * into GameDb tables. GetAvailableMissions keeps missions that are inside their time window and
 * belong to this class, then drops any mission that another kept mission overrides. Mastery
 * fetches the mastery record keyed by the mini-game enum's integer value.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ClassData : IUnique<int>
	{
		[JsonProperty("start_date")]
		private long _startDate;
		[JsonProperty("start_time")]
		private TimeSpan _startTimeOffset;
		[JsonProperty("end_date")]
		private long _endDate;
		[JsonProperty("open_dow")]
		private int _dayOfWeek;
		[JsonProperty("duration")]
		private int _duration;

		public ClassData()
		{
		}
		
		/// <summary>
		/// Builds an entry without JSON. The schedule fields keep their defaults, so
		/// WithinTimeWindow receives zero dates, offset, duration and weekday.
		/// </summary>
		public ClassData(int id, MiniGameType minigameType, string name)
		{
			Id = id;
			MiniGameType = minigameType;
			Name = name;
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("mini_game_id")]
		public MiniGameType MiniGameType { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[Obsolete("Not needed anymore")]
		public int AppearanceId { get; private set; }

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startDate, _endDate, _startTimeOffset, _duration, _dayOfWeek); }
		}

		public ReadOnlyCollection<MissionData> GetAvailableMissions()
		{
			var missions = GameDb.From<MissionData>()
				.Where(m => m.WithinTimeWindow && m.Class.Id == Id)
				.OrderBy(m => m.Id);

			// Collects the ids that other open missions override; zero means no override. Both
			// queries are deferred, so this set is enumerated again for each candidate in the
			// final filter. Example: if missions 5 and 9 are open and 9 overrides 5, only 9 is
			// returned.
			var excepts = missions
				.Where(m => m.OverrideMissionId != 0)
				.Select(m => m.OverrideMissionId);

			// ToList evaluates everything now, so the returned list does not change later even if
			// time windows do.
			return missions.Where(m => !excepts.Contains(m.Id)).ToList().AsReadOnly();
		}

		public MiniGameMastery Mastery
		{
			get { return GameDb.From<MiniGameMastery>().Get((int)MiniGameType); }
		}
	}
}
