/*
 * Holds a team formed by a matching operation for one mission and starts that mission's mini game.
 * The constructor hooks onto the matching operation: its continuation sets CanStart, and on
 * completion the stored operation becomes Operation.Completed and the member-change handlers are
 * dropped. StartAsync may only run after CanStart is set. It runs StartImpl as a script that
 * creates, binds, connects and joins the mini game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Diagnostics;
using Solnelix.MiniGames;

namespace Solnelix.Models
{
	public class Team
	{
		public event System.EventHandler TeamMemberChanged
		{
			add { Beltelio.Util.EventHelper.SafeAddEventHandler(ref _teamMemberChanged, value); }
			remove { Beltelio.Util.EventHelper.SafeRemoveEventHandler(ref _teamMemberChanged, value); }
		}

		public TimeSpan MatchingCountdown
		{
			get
			{
				// Before SetMatchingDeadline runs, the deadline is default(DateTime), so the
				// difference is negative and the result is zero. With a deadline 30 s ahead, it
				// returns 30 s.
				var remainingTime = _matchingDeadline - SessionContext.Current.ServerTime.Now;
				return remainingTime >= TimeSpan.Zero ? remainingTime : TimeSpan.Zero;
			}
		}

		public bool CanStart { get; private set; }
		public bool IsCurrentPlayerReady { get; private set; }
		public MissionData MissionData { get; private set; }

		public int MissionDifficulty
		{
			get
			{
				if (MissionData == null)
				{
					return DebugDifficulty;
				}

				// Id 20105 gives 105 % 10000 = 105, then 104 / 100 = 1. Numbers 1 to 100 map to 0
				// and 101 to 200 map to 1. Number 0 also gives 0 through integer truncation.
				var missionNumber = MissionData.Id % 10000;
				return (missionNumber - 1) / 100;
			}
		}

		public IList<TeamMember> Members
		{
			get { return _members; }
			set
			{
				// The event is raised on every assignment, even of the same list. After matching
				// completes the handlers are cleared, so nobody is notified.
				_members = value;
				Beltelio.Util.EventHelper.SafeRaise(_teamMemberChanged, this);
			}
		}

		public int DebugDifficulty;

		public Operation WaitForStartOK()
		{
			// Returns the matching operation until it completes, and Operation.Completed after
			// that.
			return _matching;
		}

		[System.Obsolete("Use Team.ToggleReadyStatus instead.")]
		public void RequestForceStart()
		{
			if (!IsCurrentPlayerReady)
			{
				ToggleReadyStatus();
			}
		}

		public void ToggleReadyStatus()
		{
			IsCurrentPlayerReady = !IsCurrentPlayerReady;
		}

		public Operation StartAsync(object gameView, params string[] gameViewBehaviors)
		{
			if (!CanStart)
			{
				throw new System.InvalidOperationException("Team is not ready for start yet.");
			}

			return ScriptRunner.Run(StartImpl(gameView, gameViewBehaviors));
		}

		private IEnumerator StartImpl(object view, string[] behaviors)
		{
			MiniGameType gameType = MissionData.MiniGameType;
			MiniGame game = MiniGameFactory.Create(gameType);
			MiniGameBinder.BindBehavior(game, view, behaviors);
			// The coroutine waits here until the connection finishes.
			var connect = game.ConnectToServer(0);
			yield return connect.AsCoroutine();
			if (!connect.Success)
			{
				// A failed connection is rethrown wrapped in an exception, which stops the script
				// before Join.
				throw new Beltelio.AggregateException(connect.Exception);
			}

			// The as-cast yields null for a game that does not implement ITurnBasedMiniGame.
			var turnBasedGame = (game as ITurnBasedMiniGame);
			Dbg.Assert(turnBasedGame != null, "game should support ITurnBasedMiniGame interface.");
			turnBasedGame.Join();
		}

		private Team(Operation matchingOperation, MissionData mission)
		{
			MissionData = mission;
			_matching = matchingOperation;
			_matching.ContinueWith(_ => { CanStart = true; })
				.OnCompleted(_ =>
				{
					_matching = Operation.Completed;
					// Dropping the handlers lets their subscribers be collected.
					_teamMemberChanged = null; // release event handlers.
				});
		}

		internal void SetMatchingDeadline(long unixTime)
		{
			// The deadline is stored in server time so that MatchingCountdown can compare it with
			// ServerTime.Now.
			_matchingDeadline = ServerTime.FromUnixTime(unixTime);
		}

		internal static Team Create(Operation matchingOperation, MissionData mission)
		{
			// The constructor is private, so this factory is how other code builds a Team.
			var team = new Team(matchingOperation, mission);
			return team;
		}

		private System.DateTime _matchingDeadline;
		private Beltelio.Operation _matching;
		private System.EventHandler _teamMemberChanged;
		private System.Collections.Generic.IList<TeamMember> _members;
	}
}
