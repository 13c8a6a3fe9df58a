/*
 * Drives a mission from matching to result. StartMission stores a new Team in the session and runs
 * the Matching coroutine, which enters matching, reacts to the local ready flag for five real
 * seconds at a time, polls between those windows, and calls the start endpoint once the server
 * reports completion. The private Api* methods post form data with the mission id and the key
 * returned by entry, and on success copy team members (and, for entry and polling, the deadline)
 * into CurrentTeam. The session values CurrentTeam, MissionKey and MissionToken are shared by all
 * of these and are wiped by ClearMissionState. Recent magic words live in a session-held cache
 * mirrored to PlayerPrefs, and the classes at the end describe single-play results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Beltelio.Util.Specialized;
using Solnelix.Api;

namespace Solnelix.Models
{
    /// <summary>
    /// ミッションのモデル管理クラスです。
    /// </summary>
    public class MissionModel : ModelBase
    {
        /// <summary>
        /// Returns the shared instance held by the AutoSingleton wrapper through an explicit
        /// conversion, so every caller reads and writes the same session-backed state.
        /// </summary>
        public static MissionModel Instance
        {
            get { return (MissionModel)_sInstance; }
        }
        private static AutoSingleton<MissionModel> _sInstance = new AutoSingleton<MissionModel>();
        /// <summary>
        /// Seconds of real time that Matching spends watching the local ready flag before each
        /// polling request; realtimeSinceStartup is used, so time scale does not stretch it.
        /// </summary>
        private const float PollingInterval = 5.0f;
        /// <summary>
        /// PlayerPrefs key holding the encoded magic word cache between launches.
        /// </summary>
        private const string MagicWordsPrefsKey = "MagicWords";
        /// <summary>
        /// Size handed to StringCache both when parsing the saved string and when creating an empty
        /// cache.
        /// </summary>
        private readonly int MaxRecentUsedMagicWords = 9;

        #region API

        /// <summary>
        /// マッチング準備中にサーバーに何度も繰り返し送られるAPIのレスポンスのデータ構造です。
        /// </summary>
        [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
        private class MatchingResult
        {
            /// <summary>
            /// Matching session key; the entry response's value goes into Session.MissionKey and is
            /// sent back as uniq_key by every later call.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("uniq_key")]
            public string MissionKey
            {
                get;
                private set;
            }

            /// <summary>
            /// Copied into CurrentTeam.Members whenever a matching call returns error code 0.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("user")]
            public TeamMember[] TeamMemberActors
            {
                get;
                private set;
            }

            /// <summary>
            /// Raw server status; only zero versus non-zero matters, through IsMatchingCompleted.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("status")]
            private int _status = 0;

            /// <summary>
            /// Any non-zero status counts as complete, e.g. 1 or 2 both give true; Matching stops
            /// waiting as soon as a response yields true.
            /// </summary>
            public bool IsMatchingCompleted
            {
                get { return _status != 0; }
            }

            /// <summary>
            /// Epoch value passed unchanged to Team.SetMatchingDeadline by the entry and polling
            /// calls; the ready, cancel and break calls ignore it.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("timelimit")]
            public long DeadlineTimeEpoch
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// ミッション開始APIのレスポンスのデータ構造です。
        /// </summary>
        [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
        private class MissionStartResult
        {
            /// <summary>
            /// Written into HostData._currentHost[0] when the start call completes.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("host")]
            public HostData Host
            {
                get;
                private set;
            }

            /// <summary>
            /// Stored as Session.MissionToken.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("token")]
            public string Token
            {
                get;
                private set;
            }

            /// <summary>
            /// Applied to the current player through UpdatePlayerInfo.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("user")]
            public PlayerInfo PlayerInfo
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// お礼受取 API のレスポンスのデータ構造です。
        /// </summary>
        /// <remarks>
        /// NOTE: リザルト画面にお礼の獲得個数などの情報を表示するために利用されます。
        /// </remarks>
        [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
        private class ThanksResult
        {
            /// <summary>
            /// GetThanksInfoAsync returns the count of these entries and the sum of their Amount.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("thanks_receive_rewards")]
            public RewardData[] Rewards
            {
                get;
                private set;
            }

            /// <summary>
            /// Applied to the current player before the reward totals are computed.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("user")]
            public PlayerInfo UpdatedPlayerInfo
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// ミッションマッチング API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/entry")]
        private Operation<Tuple<string, bool>> ApiMissionEntry(
            int missionId, string magicWord, IEnumerable<int> normaIds, bool isStaminaDiscount)
        {
            // Entry request; the result pair is the mission key and whether matching is already
            // complete, and a true second item lets Matching skip its wait loop and go straight to
            // start.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();

            // With a null magic word the field is left out, so the entry is made without one.
            if (magicWord != null)
            {
                content.Data["magicword"] = magicWord;
            }

            // Each norma id is added under mission_quota_ids; with no norma ids the field is not
            // sent.
            foreach (var id in normaIds)
            {
                content.Data.Add("mission_quota_ids", id.ToString());
            }

            // The flag goes over the wire as 1 or 0.
            content.Data["is_stamina_discount"] = (isStaminaDiscount ? 1 : 0).ToString();

            return ModelBase.CallApi(content)
                .DeserializeAs<MatchingResult>(resp =>
                    {
                        // Team state is touched only when the response carries error code 0.
                        if (resp.ErrorCode == 0)
                        {
                            CurrentTeam.Members = resp.Result.TeamMemberActors;
                            CurrentTeam.SetMatchingDeadline(resp.Result.DeadlineTimeEpoch);
                        }
                    })
                .Select(result => Tuple.Create(result.MissionKey, result.IsMatchingCompleted));
        }

        /// <summary>
        /// マッチング中ポーリング API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/polling")]
        private Operation<Tuple<bool>> ApiMissionPolling(int missionId, string missionKey)
        {
            // Asks whether matching has completed and, on success, refreshes members and deadline
            // so joins and departures of other players show up in CurrentTeam.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();
            content.Data["uniq_key"] = missionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MatchingResult>(resp =>
                    {
                        if (resp.ErrorCode == 0)
                        {
                            CurrentTeam.Members = resp.Result.TeamMemberActors;
                            CurrentTeam.SetMatchingDeadline(resp.Result.DeadlineTimeEpoch);
                        }
                    })
                .Select(op => Tuple.Create(op.IsMatchingCompleted));
        }

        /// <summary>
        /// マッチング中に準備完了を表明する API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/ready")]
        private Operation<Tuple<bool>> ApiMissionReady(int missionId, string missionKey)
        {
            // Reports the local player as ready; unlike polling, only the members are refreshed,
            // not the deadline.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();
            content.Data["uniq_key"] = missionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MatchingResult>(resp =>
                    {
                        if (resp.ErrorCode == 0)
                        {
                            CurrentTeam.Members = resp.Result.TeamMemberActors;
                        }
                    })
                .Select(op => Tuple.Create(op.IsMatchingCompleted));
        }

        /// <summary>
        /// マッチング中に準備完了を取り消す API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/cancel")]
        private Operation<Tuple<bool>> ApiMissionCancel(int missionId, string missionKey)
        {
            // Withdraws the local ready state; the returned flag can still be true when the server
            // had already completed matching, which Matching then treats as completion.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();
            content.Data["uniq_key"] = missionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MatchingResult>(resp =>
                    {
                        if (resp.ErrorCode == 0)
                        {
                            CurrentTeam.Members = resp.Result.TeamMemberActors;
                        }
                    })
                .Select(op => Tuple.Create(op.IsMatchingCompleted));
        }

        /// <summary>
        /// マッチングを中止する API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/break")]
        private Operation<Tuple<bool>> ApiMissionBreak(int missionId, string missionKey)
        {
            // Abandons matching; LeaveMatching reads the returned completed flag to choose its own
            // result.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();
            content.Data["uniq_key"] = missionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MatchingResult>(resp =>
                    {
                        if (resp.ErrorCode == 0)
                        {
                            CurrentTeam.Members = resp.Result.TeamMemberActors;
                        }
                    })
                .Select(op => Tuple.Create(op.IsMatchingCompleted));
        }

        /// <summary>
        /// ミッション開始 API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/start")]
        private Operation ApiMissionStart(int missionId, string missionKey)
        {
            // Sent once matching is complete; on completion it installs the host, the mission
            // token and refreshed player info.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = missionId.ToString();
            content.Data["uniq_key"] = missionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MissionStartResult>(resp =>
                    {
                        HostData._currentHost[0] = resp.Result.Host;
                        Session.MissionToken = resp.Result.Token;
                        Session.CurrentPlayer.UpdatePlayerInfo(resp.Result.PlayerInfo);
                    });
        }

        /// <summary>
        /// ミッション成功 API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/finish")]
        private Operation<MissionResult> ApiMissionFinish()
        {
            // Reads the mission id from CurrentTeam and the key from the session, so it must be
            // sent before ClearMissionState runs. After UpdateData runs on the result, the
            // completion handler records an analytics event and clears the mission state.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = CurrentTeam.MissionData.Id.ToString();
            content.Data["uniq_key"] = Session.MissionKey;

            return ModelBase.CallApi(content)
                .DeserializeAs<MissionResult>()
                .Select(result => result)
                .ContinueWith(api => api.Result.UpdateData())
                .OnCompleted(_ => 
                {
                    MetapsAnalyticsScript.TrackEvent("Minigame","Minigame"+CurrentTeam.MissionData.Id.ToString()+ "PontUser",1);
                    ClearMissionState();
                });
        }

        /// <summary>
        /// ミッション成功 API 呼び出し.
        /// </summary>
        [UseApi("POST", "/api/mission/single_game_finish")]
        private Operation<MissionResult> ApiMissionSingleFinish(string json)
        {
            // Same flow as the cooperative finish, plus the caller's JSON string in the result
            // field; the mission state is cleared on completion too.
            var content = new Beltelio.Net.Http.HttpFormUrlEncodedContent();
            content.Data["mission_id"] = CurrentTeam.MissionData.Id.ToString();
            content.Data["uniq_key"] = Session.MissionKey;
            content.Data["result"] = json;

            return ModelBase.CallApi(content)
                .DeserializeAs<MissionResult>()
                .Select(result => result)
                .ContinueWith(api => api.Result.UpdateData())
                .OnCompleted(_ => 
                    {
                        MetapsAnalyticsScript.TrackEvent("Minigame","Minigame"+CurrentTeam.MissionData.Id.ToString()+ "PontUser",1);
                        ClearMissionState();
                    });
        }

        /// <summary>
        /// お礼受取 API 呼び出し.
        /// </summary>
        /// <returns></returns>
        [UseApi("GET", "/api/mission/received_thanks")]
        private Operation<JsonResponse<ThanksResult>> ApiMissionReceivedThanks()
        {
            // No form body; the response wrapper is returned as is, so callers read the payload
            // through its Result.
            return ModelBase.CallApi().DeserializeAs<ThanksResult>();
        }

        #endregion

        /// <summary>
        /// Besides ending a mission, clearing CurrentTeam is what makes a running Matching
        /// coroutine throw OperationCanceledException on its next per-frame check.
        /// </summary>
        private void ClearMissionState()
        {
            Session.CurrentTeam = null;
            Session.MissionKey = null;
            Session.MissionToken = null;
        }

        /// <summary>
        /// Built once per session: the first access parses the PlayerPrefs string or starts empty,
        /// then stores the cache in the session so later reads and Touch calls share the same
        /// object.
        /// </summary>
        private StringCache MagicWordCache
        {
            get
            {
                var cache = Session.GetValue<StringCache>("MagicWordCache");
                if (cache == null)
                {
                    if (UnityEngine.PlayerPrefs.HasKey(MagicWordsPrefsKey))
                    {
                        cache = StringCache.Parse(
                            UnityEngine.PlayerPrefs.GetString(MagicWordsPrefsKey),
                            MaxRecentUsedMagicWords);
                    }
                    else
                    {
                        cache = new StringCache(MaxRecentUsedMagicWords);
                    }

                    Session.SetValue("MagicWordCache", cache);
                }

                return cache;
            }
        }

        /// <summary>
        /// Goes through MagicWordCache, so the first read may load the words from PlayerPrefs.
        /// </summary>
        public IEnumerable<string> RecentUsedMagicWords
        {
            get { return MagicWordCache.Items; }
        }

        /// <summary>
        /// Only classes inside their time window, ordered by Id; a new read-only list is built on
        /// every call.
        /// </summary>
        public ReadOnlyCollection<ClassData> GetAvailableClasses()
        {
            return GameDb.From<ClassData>()
                .Where(c => c.WithinTimeWindow)
                .OrderBy(c => c.Id)
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Yields (number of reward entries, sum of their Amount); e.g. rewards with amounts 3 and
        /// 5 give (2, 8). The player info is updated before the tuple is built.
        /// </summary>
        public Operation<Tuple<int, int>> GetThanksInfoAsync()
        {
            return ApiMissionReceivedThanks()
                .Select(result =>
                {
                    Session.CurrentPlayer.UpdatePlayerInfo(result.UpdatedPlayerInfo);
                    return Tuple.Create(result.Rewards.Length, result.Rewards.Select(r => r.Amount).Sum());
                });
        }

        /// <summary>
        /// Always yields an empty sequence.
        /// </summary>
        [Obsolete("Not used anymore")]
        public IEnumerable<ClassData> Classes
        {
            get { return Enumerable.Empty<ClassData>(); }
        }

        [Obsolete("Not used anymore")]
        public IEnumerable<LessonData> GetLessionsForClass(ClassData @class)
        {
            return Enumerable.Empty<LessonData>();
        }

        [Obsolete("Not used anymore.")]
        public IEnumerable<MissionProgress> GetMissionsForLession(LessonData lesson)
        {
            return Enumerable.Empty<MissionProgress>();
        }

        /// <summary>
        /// 現在結成中の班の情報を返します。
        /// 班は結成済みでもない場合は null が返ります。
        /// </summary>
        /// <remarks>
        /// <para>「班がない」「ミッションのマッチングがキャンセルされた」「誰かがオフラインになった」のいずれかを「班がない」と表現しています。</para>
        /// <para>マッチング中であっても、「誰かがオフラインになった」ことによって <see cref="Team"/> が解体されると検知するまでにタイムラグが発生します。</para>
        /// </remarks>
        public Team CurrentTeam
        {
            // Reads straight from the session, so it becomes null as soon as ClearMissionState
            // runs.
            get { return Session.CurrentTeam; }
        }

        [Obsolete("Not used anymore")]
        public Operation RefreshAsync()
        {
            return Operation.Completed;
        }

        /// <summary>
        /// 指定したミッションを始めます。
        /// この時、マッチングが開始して班が編成されます。
        /// すべてのメンバーが揃った時、自動的にゲームが開始し、ミッションのプレイ画面へ遷移します。
        /// </summary>
        /// <param name="mission">開始するミッション。</param>
        /// <returns>新しく編成された<see cref="Team"/>。</returns>
        public Team StartMission(MissionData mission)
        {
            // Same as passing a null magic word: the entry omits the word and nothing is added to
            // the cache.
            return StartMission(mission, null);
        }

        /// <summary>
        /// 指定したミッションと合言葉を使用して、ミッションを始めます。
        /// この時、マッチングが開始して班が編成されます。
        /// すべてのメンバーが揃った時、自動的にゲームが開始し、ミッションのプレイ画面へ遷移します。
        /// </summary>
        /// <param name="mission">開始するミッション。</param>
        /// <param name="magicWord">ミッションに参加するのに必要な合言葉。
        /// ミッションにかかわらず合言葉が必要ない場合はnullを渡します。</param>
        /// <returns>新しく編成された<see cref="Team"/>。</returns>
        /// <exception cref="InvalidOperationException">
        /// すでに班が結成されている時、または実行中のミッションの時間が終わっている時にスローされます。
        /// </exception>
        public Team StartMission(MissionData mission, string magicWord)
        {
            // Only one team may exist at a time; both checks run before any request is sent.
            if (CurrentTeam != null)
            {
                throw new InvalidOperationException("A team already exists.");
            }

            var now = SessionContext.Current.ServerTime.Now;
            if (!mission.WithinTimeWindow)
            {
                throw new InvalidOperationException("Not within mission's time window.");
            }

            // Team.Create receives the running matching operation together with the mission, and
            // the team is stored in the session so CurrentTeam returns it.
            var op = ScriptRunner.Run(this.Matching(mission, magicWord));
            Session.CurrentTeam = Team.Create(op, mission);
            // On failure, including cancellation through a cleared team, the state is wiped; on
            // success with a magic word, the cache is written back to PlayerPrefs and saved only
            // when Touch returns true.
            op.OnCompleted(_ =>
                {
                    if (!op.Success) // 異常終了: マッチング中なら解除されているし、整合性が妖しいので情報を破棄する。
                    {
                        this.ClearMissionState();
                    }
                    else if (magicWord != null && this.MagicWordCache.Touch(magicWord))
                    {
                        UnityEngine.PlayerPrefs.SetString(
                            MagicWordsPrefsKey,
                            this.MagicWordCache.EncodeToString());
                        UnityEngine.PlayerPrefs.Save();
                    }
                });

            return CurrentTeam;
        }

        /// <summary>
        /// With no team it completes at once with true. Otherwise it sends break and clears the
        /// mission state whatever happens; the result is false only when the call succeeded and
        /// reported matching as completed, and true in every other case.
        /// </summary>
        public Operation<Tuple<bool>> LeaveMatching()
        {
            if (CurrentTeam == null)
            {
                return Operation<Tuple<bool>>.Complete(Tuple.Create(true));
            }

            return ApiMissionBreak(CurrentTeam.MissionData.Id, Session.MissionKey)
                .Reduce(api =>
                    {
                        if (api.Success && api.Result.Item1)
                        {
                            ClearMissionState();
                            return Operation<Tuple<bool>>.Complete(Tuple.Create(false));
                        }
                        else
                        {
                            ClearMissionState();
                            return Operation<Tuple<bool>>.Complete(Tuple.Create(true));
                        }
                    });
        }

        /// <summary>
        /// Needs a current team and mission key, since the finish call reads both; the state is
        /// cleared once it completes.
        /// </summary>
        public Operation<MissionResult> GetMissionResult()
        {
            return ApiMissionFinish();
        }

        /// <summary>
        /// The JSON string is passed through untouched as the result field of the single finish
        /// call.
        /// </summary>
        public Operation<MissionResult> GetMissionSingleResult(string json)
        {
            return ApiMissionSingleFinish(json);
        }

        /// <summary>
        /// Drops team, key and token locally with no server call; a Matching coroutine still
        /// running then cancels itself.
        /// </summary>
        public void Retire()
        {
            ClearMissionState();
        }

        private System.Collections.IEnumerator Matching(MissionData mission, string magicWord)
        {
            // Coroutine run by StartMission: entry, then windows of ready handling separated by
            // polls until completion, then start, chat setup and analytics.
            var missionId = mission.Id;

            // The key is saved to the session because the finish calls and LeaveMatching read it
            // from there, not from this coroutine.
            var entry = ApiMissionEntry(missionId, magicWord, mission.GetNorma().Select(n => n.Id), mission.HasDiscount);
            yield return entry.AsCoroutine();
            var missionKey = entry.Result.Item1;
            var completed = entry.Result.Item2;
            Session.MissionKey = missionKey;

            // Tracks the ready state last reported to the server, so ready or cancel is sent only
            // when the team's local flag differs from it.
            var isReady = false;
            while (!completed)
            {
                // Each outer pass checks once per frame for up to PollingInterval seconds, then
                // polls once. Example: if the player turns ready at 2 s, ready is sent then and
                // polling follows near 5 s, unless the ready response already completed matching.
                var startTime = UnityEngine.Time.realtimeSinceStartup;
                while (UnityEngine.Time.realtimeSinceStartup - startTime < PollingInterval)
                {
                    // A null team means matching was left or retired; throwing ends the coroutine.
                    if (CurrentTeam == null)
                    {
                        throw new OperationCanceledException();
                    }

                    if (!isReady && CurrentTeam.IsCurrentPlayerReady)
                    {
                        var ready = ApiMissionReady(missionId, missionKey);
                        yield return ready.AsCoroutine();
                        isReady = true;
                        completed = ready.Result.Item1;
                        if (completed)
                        {
                            break; // タイムラグがあって「まだ準備できてない」判定となった場合はスキップ
                        }
                    }
                    else if (isReady && !CurrentTeam.IsCurrentPlayerReady)
                    {
                        var cancel = ApiMissionCancel(missionId, missionKey);
                        yield return cancel.AsCoroutine();
                        isReady = false;
                        completed = cancel.Result.Item1;
                        if (completed)
                        {
                            break; // タイムラグがあって「準備できている」判定となった場合はスキップ
                        }
                    }
                    
                    // One frame between checks.
                    yield return null;
                }

                // Leaves the outer loop when a ready or cancel response completed matching, so no
                // poll is sent.
                if (completed)
                {
                    break;
                }

                // The poll's flag becomes the loop condition; members and deadline are refreshed
                // inside the call itself.
                yield return ApiMissionPolling(missionId, missionKey).OnCompleted(op => { completed = op.Result.Item1; }).AsCoroutine();
            }


            // Reached only once matching is complete; a faulted start is rethrown wrapped so the
            // coroutine fails instead of continuing to analytics.
            var start = ApiMissionStart(missionId, missionKey);
            yield return start.AsCoroutine();
            if (start.Status == OperationStatus.Faulted)
            {
                throw new Beltelio.AggregateException(start.Exception);
            }
            // Records the play event, then points the chat controller at a room named by the
            // mission key.
            MetapsAnalyticsScript.TrackEvent(
                "Minigame",
                "Minigame" + missionId.ToString() + "Play",
                1);
            UnityEngine.Debug.Log("Minigame" + missionId.ToString());
            ChatController.Instance.MissionRoomId = missionKey;
            ChatController.Instance.MissionId = missionId;
            // Finds the first available class whose MiniGameType matches the mission; a null
            // Mastery there counts as a first play and sends one extra event. The break stops the
            // search at that first match whatever its Mastery.
            var data = Instance
                .GetAvailableClasses()
                .ToList();

            for (var i = 0; i < data.Count; ++i)
            {
                if (data[i].MiniGameType == mission.MiniGameType)
                {
                    if (data[i].Mastery == null)
                    {
                        UnityEngine.Debug.Log(
                "Minigame" + missionId.ToString() + "FirstPlay");
                        MetapsAnalyticsScript.TrackEvent(
                            "Minigame",
                            "Minigame" + missionId.ToString() + "FirstPlay",
                            1);
                    }
                    break;
                }
            }
            // Only the client whose player is Members[0] sends the member-count event, e.g.
            // mission 12 with three members gives Minigame12Member3.
            if (Session.CurrentTeam.Members[0].PlayerInfo.Id == Session.CurrentPlayer.BasicInfo.Id)
            {
                UnityEngine.Debug.Log(
                    "Minigame" + missionId.ToString() +
                    "Member:" + Session.CurrentTeam.Members.Count().ToString()
                    );
                MetapsAnalyticsScript.TrackEvent(
                    "Minigame",
                    "Minigame" + missionId.ToString()
                        + "Member" + Session.CurrentTeam.Members.Count().ToString(),
                    1);
            }
        }
        
        // マッチング結果リストを取得のAPI   
        [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
        public class MissionMatchingList
        {
            /// <summary>
            /// Response of the search endpoint: entries of mission id with raw status.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("list")]
            public List<MissionMatchingListContent> list;
        }
        /// <summary>
        /// One search entry; status stays the server's raw integer.
        /// </summary>
        [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
        public class MissionMatchingListContent
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public int id;
			[Newtonsoft.Json.JsonProperty("status")]
			public int status;

		}
		/// <summary>
		/// GET with no body; the response wrapper is returned as is.
		/// </summary>
		[UseApi("GET", "/api/mission/search")]
		private Operation<JsonResponse<MissionMatchingList>> ApiGetMatchingList()
        {
            return ModelBase.CallApi().DeserializeAs<MissionMatchingList>();
        }

        /// <summary>
        /// Unwraps the wrapper's inner Result and completes a new operation with it.
        /// </summary>
        public Operation<MissionMatchingList> GetMatchingList()
        {
			return this.ApiGetMatchingList().Reduce(
						api =>
						{
							MissionMatchingList result = api.Result.Result;
							return Operation<MissionMatchingList>.Complete(result);
						});
		}

    }

    /// <summary>
    /// Fields shared by the single-play result classes; the base has no JsonObject attribute, but
    /// its JsonProperty names still apply when a derived class marked OptIn is serialized.
    /// </summary>
    public class MissionSingleResultBase
    {
        /// <summary>
        /// 使ったスキルの数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("useSkillNum")]
        public int useSkillNum;

        /// <summary>
        /// ミニゲームの得点
        /// </summary>
        [Newtonsoft.Json.JsonProperty("score")]
        public int score;

        /// <summary>
        /// Kept apart from useSkillNum; neither field is computed from the other here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("useSkill")]
        public List<int> useSkill;
    }

    /// <summary>
    /// Counters for one single-play game, added to the base score and skill fields.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class MissionSingleResultPacman : MissionSingleResultBase
    {
        /// <summary>
        /// パックマンで倒した敵の数。
        /// </summary>
        [Newtonsoft.Json.JsonProperty("monsterEatNum")]
        public int monsterEatNum;
        
        /// <summary>
        /// フルーツを口に入れた数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fluitsNum")]
        public int fluitsNum;

        /// <summary>
        /// パワークッキーを食べた数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("powerCookieNum")]
        public int powerCookieNum;

        /// <summary>
        /// 全てクリアしたステージ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cookieNum")]
        public int cookieNum;
        
        /// <summary>
        /// 到達したステージ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("stage")]
        public int stage;

        /// <summary>
        /// 口に入れたフルーツの種類を0-3(00＝＞ぶどう 01＝＞いちご 10＝＞メロン 11＝＞オレンジ)のビットのリストで表現したもの
        /// </summary>
        [Newtonsoft.Json.JsonProperty("eatFluits")]
        public List<int> eatFluits;
    }

    /// <summary>
    /// Counters for another single-play game: clears per opponent type, skill uses by kind and
    /// overall totals, all plain integers filled by the caller.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class MissionSingleResultYokaiSweeper : MissionSingleResultBase
    {
        /// <summary>
        /// 宝物をとった数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("treasureBoxCount")]
        public int treasureBoxCount;

        /// <summary>
        /// 最大コンボ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("maxCombo")]
        public int maxCombo;

        /// <summary>
        /// 3体以上で消したときに消した妖怪の数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("chainYokaiCount")]
        public int chainYokaiCount;

        /// <summary>
        /// 鬼火をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("oniDeleteCount")]
        public int oniDeleteCount;

        /// <summary>
        /// 雪女をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("yukionnaDeleteCount")]
        public int yukionnaDeleteCount;

        /// <summary>
        /// ちょうちん小僧をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tyochinDeleteCount")]
        public int tyochinDeleteCount;

        /// <summary>
        /// 河童をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("kappaDeleteCount")]
        public int kappaDeleteCount;

        /// <summary>
        /// 幽霊をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("yureiDeleteCount")]
        public int yureiDeleteCount;

        /// <summary>
        /// 黒髪をけした数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("kurokamiDeleteCount")]
        public int kurokamiDeleteCount;

        /// <summary>
        ///  色変えを使った数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("colorChangeUseSkillCount")]
        public int colorChangeUseSkillCount;

        /// <summary>
        /// 妖怪消しを使った数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deleteYokaiUseSkillCount")]
        public int deleteYokaiUseSkillCount;

        /// <summary>
        /// 大妖怪消しを使った数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("bigYokaiUseSkillCount")]
        public int bigYokaiUseSkillCount;

        /// <summary>
        /// 七変化を使った数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rainbowYokaiUseSkillCount")]
        public int rainbowYokaiUseSkillCount;

        /// <summary>
        /// 消した妖怪の数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deleteYokaiCount")]
        public int deleteYokaiCount;
    }
}
