/*
 * Links the turn-based quiz service to a mini game's data context and named events. OnConnected
 * attaches one handler per service event and OnDisconnected detaches the same set. Each handler
 * deserializes the message JSON, applies info, results or state to DataContext, then calls a
 * virtual hook that raises an event whose name is looked up in Events, which the constructor
 * builds from the EventProvider attributes. State changes go through GameStateUpdate, which
 * applies the state, raises GameStateChanged and, when disposed, stores that state as
 * PreviousGameState. The public action methods send player input back through the same service.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Solnelix.Net.Mln;
using Beltelio.Practices.ServiceLocation;
using BrimeRo;
using Solnelix.Net.Services;
using Beltelio.SemanticEvent;

namespace Solnelix.MiniGames
{
    using Solnelix.Models;
	// Each attribute supplies one event name and phrase, and the constructor gathers them into
	// Events. The hooks below fetch entries by names such as SkillUsed, so each name they use must
	// come from one of these attributes, or the dictionary lookup throws KeyNotFoundException.
	[EventProvider(" GameStateChanged -> game state changed", "ゲームの状態が更新したときに発生します。")]
	[EventProvider("        GameStart -> game start", "ゲーム開始するときに発生します。")]
	[EventProvider("        TurnStart -> turn start", "ターン開始、問題選択開始のときに発生します。")]
	[EventProvider("   BeginAnswering -> begin answering", "問題が選択され、回答フェーズに入るときに発生します。")]
	[EventProvider("     AnswerChosen -> answer chosen", "回答が確定されたときに発生します。\n    # 引数：\n        {answerIndex} 選択肢のIndex。", typeof(int))]
	[EventProvider("       ShowResult -> show result", "回答結果が確定され、その結果を表示するときに発生します。")]
	[EventProvider("         PhaseEnd -> phase end | phase time up", "現在のターンのフェーズが終了するときに発生します。")]
	[EventProvider("          GameEnd -> game end | game finished | time up", "ゲーム終了するときに発生します。")]
	[EventProvider("        SkillUsed -> skill's been used | skill used", "スキルが使われたときに発生します。\n    # 引数：\n        {playerIndex} スキルを使うプレーヤーのIndex。\n        {skillIndex} 使用されたスキルのIndex。", typeof(int), typeof(int))]
	[EventProvider("      ChatMessage -> new chat message | new message | chat message arrived", "チャットメッセージが来たときに発生します。\n    # 引数：\n        {senderIndex} 送信者のIndex。\n        {message} チャットの内容（MessageTokenの配列）。", typeof(int), typeof(MessageToken[]))]
	[EventProvider("PlayerDisconnected -> player left | player disconnected", "プレーヤーが離脱したときに発生します。\n    # 引数：\n        {playerIndex} 離脱者のIndex", typeof(int))]
	// お引越し
	[EventProvider("      AppearLoby -> appear loby", "ロビー入場者情報が来たときに発生。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。\n        {message} アバター情報。", typeof(int), typeof(MessageToken[]))]
	[EventProvider("      MoveLoby -> move loby", "ロビー移動情報が来たときに発生。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。\n        {message} 移動情報。", typeof(int), typeof(MessageToken[]))]
	// 大富豪用の追加
	[EventProvider("      ChooseCard -> choose card", "大富豪カード選択時に発生。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。\n        {int} 選択1。\n\t\t{int} 選択2。\n\t\t{int} 選択3。\n\t\t{int} 選択4。\n\t\t{int} flg。", typeof(int), typeof(int), typeof(int), typeof(int), typeof(int))]
	[EventProvider("      TurnUser -> turn user", "大富豪ターン開始通知。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。\n\t\t{message} message。", typeof(int), typeof(string))]
	[EventProvider("      DebugCommand -> debug command", "デバッグ呼び出し。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。", typeof(int), typeof(int), typeof(int), typeof(int), typeof(int))]
	[EventProvider("      StateReady -> state ready", "準備完了。\n\t# 引数：\n\t    {senderIndex} 送信者のIndex。", typeof(int), typeof(int), typeof(int), typeof(int), typeof(int))]
    public abstract class TurnBasedMiniGame<
        TData,
        TGameInfo,
        TGameState,
        TQuizResult,
        TQuizSelectionResult
        > : MiniGame<TData>, ITurnBasedMiniGame
        where TData : GameData, new()
        where TGameInfo : CommonGameInfoData<TData>
        where TGameState : CommonStateData<TData>
        where TQuizResult : CommonQuizResultData<TData, TGameState>
        where TQuizSelectionResult : CommonQuizSelectionResultData<TData>
    {
        // While a GameStateUpdate using block runs, this still holds the state from before the
        // update, so hooks called inside it can compare old and new. Dispose then replaces it, and
        // HandleGameStart sets it directly after OnGameStart.
        public TGameState PreviousGameState { get; private set; }

        // Filled by injection. OnConnected subscribes to it and Protocol exposes it for outgoing
        // calls, so it must be set before connecting.
        [Inject]
        private ITurnBasedQuizService _service;

        private Dictionary<string, string> _events;

        public IDictionary<string, string> Events
        {
            get { return _events; }
        }

        internal ITurnBasedQuizService Protocol
        {
            get { return _service; }
        }

        protected TurnBasedMiniGame()
        {
            _events = new Dictionary<string, string>();

            // Inherited attributes are included, so attributes declared here and on the concrete
            // subclass are both collected; a repeated name keeps the phrase of whichever attribute
            // is read last.
            foreach (EventProviderAttribute provider in GetType().GetCustomAttributes(typeof(EventProviderAttribute), true))
            {
                Events[provider.EventName] = provider.EventPhrase;
            }
        }

        // Handlers are attached after the base connect step. Any event added here needs the
        // matching removal in OnDisconnected, or the service keeps calling into this game after it
        // disconnects.
        protected override void OnConnected()
        {
            base.OnConnected();
            _service.GameStarted += HandleGameStart;
            _service.TurnStarted += HandleTurnStart;
            _service.BeginAnswering += HandleBeginAnswering;
            _service.TurnEnded += HandleTurnEnded;
            _service.AnswerChosen += HandleAnswerChosen;
            _service.Timeup += HandleTimeup;
            _service.PhaseTimeup += HandlePhaseTimeup;
            _service.UserDisconnected += HandleUserDisconnected;
            _service.UpdatedGameState += HandleUpdateGameState;
            _service.BroadcastChat += HandleChat;
            _service.BroadcastSkill += HandleSkill;
            _service.BroadcastAppearLoby += HandleAppearLoby;
            _service.BroadcastMoveLoby += HandleMoveLoby;
            _service.BroadcastChooseCard += HandleChooseCard;
            _service.BroadcastTurnUser += HandleTurnUser;
        }

        // Detaches the same 15 handlers before the base disconnect step, mirroring OnConnected.
        protected override void OnDisconnected()
        {
            _service.GameStarted -= HandleGameStart;
            _service.TurnStarted -= HandleTurnStart;
            _service.BeginAnswering -= HandleBeginAnswering;
            _service.TurnEnded -= HandleTurnEnded;
            _service.AnswerChosen -= HandleAnswerChosen;
            _service.Timeup -= HandleTimeup;
            _service.PhaseTimeup -= HandlePhaseTimeup;
            _service.UserDisconnected -= HandleUserDisconnected;
            _service.UpdatedGameState -= HandleUpdateGameState;
            _service.BroadcastChat -= HandleChat;
            _service.BroadcastSkill -= HandleSkill;
            _service.BroadcastAppearLoby -= HandleAppearLoby;
            _service.BroadcastMoveLoby -= HandleMoveLoby;
            _service.BroadcastChooseCard -= HandleChooseCard;
            _service.BroadcastTurnUser -= HandleTurnUser;

            base.OnDisconnected();
        }

        private void HandleSkill(object sender, BroadcastSkillEventArgs e)
        {
            // The using block keeps PreviousGameState on the old state while OnSkillUsed runs, and
            // updates it when the block ends.
            using (var update = StartUpdateState(e.Json))
            {
                OnSkillUsed(e.UserIndex, e.SkillIndex, e.Json);
            }
        }

        protected virtual void OnSkillUsed(int playerIndex, int skillIndex, string json)
        {
            // 回復装置は自分が使ったときプロフィールのアイテムを落とす
            if (playerIndex == DataContext.CurrentPlayerIndex && skillIndex == -1)
            {
                // Skill index -1 is the value RecoverSkill sends, so the item is consumed only
                // when the broadcast reports the current player's own recovery.
                ProfileModel.Instance.CurrentPlayer.BasicInfo.ConsumeSkillRecoveryItem();
            }
            RaiseEvent(Events["SkillUsed"], playerIndex, skillIndex);
        }

        private void HandleChat(object sender, BroadcastChatEventArgs e)
        {
            OnMessageReceived(e.UserIndex, e.Message);
        }

        protected virtual void OnMessageReceived(int playerIndex, string message)
        {
            // Decode reverses the MessageToken.Encode done in SendMessage, so listeners get tokens
            // rather than the raw string.
            RaiseEvent(Events["ChatMessage"], playerIndex, MessageToken.Decode(message));
        }

		// お引越し用のハンドル

        private void HandleAppearLoby(object sender, BroadcastAppearLobyEventArgs e)
        {
			// The message is the profile JSON that SendAppearLoby serializes; a malformed string
			// makes DeserializeObject throw here.
			MyPageProfile v = JsonConvert.DeserializeObject<MyPageProfile>(e.Message);
            // ここ（ライブラリ）では引数のプロフィールはデシリアライザで変換されたオブジェクトで来る
            OnAppearLoby(e.UserIndex, v);
        }

        protected virtual void OnAppearLoby(int playerIndex, MyPageProfile prof)
        {
            RaiseEvent(Events["AppearLoby"], playerIndex, prof);
        }

        private void HandleMoveLoby(object sender, BroadcastMoveLobyEventArgs e)
        {
			// Same pattern as HandleAppearLoby: the string is the Vec3Mini JSON produced by
			// SendMoveLoby.
			Vec3Mini v = JsonConvert.DeserializeObject<Vec3Mini>(e.Message);
            OnMoveLoby(e.UserIndex, v);
        }

        protected virtual void OnMoveLoby(int playerIndex, Vec3Mini v)
        {
            RaiseEvent(Events["MoveLoby"], playerIndex, v);
        }

		// 大富豪用の追加
        private void HandleChooseCard(object sender, BroadcastChooseCardEventArgs e)
        {
            // Applies any state carried in the message and raises GameStateChanged before the
            // card-choice event, so ChooseCard listeners read the updated DataContext.
            StartUpdateState(e.Json);
            OnChooseCard(e.UserIndex, e.Work1, e.Work2, e.Work3, e.Work4);
        }

        protected virtual void OnChooseCard(int playerIndex, int work1, int work2, int work3, int work4)
        {
            RaiseEvent(Events["ChooseCard"], playerIndex, work1, work2, work3, work4);
        }

        private void HandleTurnUser(object sender, BroadcastTurnUserEventArgs e)
        {
            OnTurnUser(e.UserIndex, e.Message);
        }

        protected virtual void OnTurnUser(int playerIndex, string messsage)
        {
            RaiseEvent(Events["TurnUser"], playerIndex, messsage);
        }


        private void HandleUpdateGameState(object sender, UpdatedGameStateEventArgs e)
        {
            // The block is empty because Start already applies the state and raises
            // GameStateChanged; leaving the block only records the new state as PreviousGameState.
            using (StartUpdateState(e.Json))
            {
            }
        }

        // Called from GameStateUpdate.Start for every state that is applied, so it runs before the
        // hook of the handler that triggered the update.
        protected virtual void OnGameStateUpdated(TGameState state)
        {
            RaiseEvent(Events["GameStateChanged"]);
        }

        private void HandleUserDisconnected(object sender, UserDisconnectedEventArgs e)
        {
            OnPlayerDisconnected(e.UserIndex, e.Json);
        }

        protected virtual void OnPlayerDisconnected(int playerIndex, string json)
        {
            RaiseEvent(Events["PlayerDisconnected"], playerIndex);
        }

        private void HandlePhaseTimeup(object sender, EventArgs e)
        {
            OnPhaseEnded();
        }

        protected virtual void OnPhaseEnded()
        {
            RaiseEvent(Events["PhaseEnd"]);
        }

        private void HandleTimeup(object sender, TimeupEventArgs e)
        {
            // The final state is applied first, so GameEnd listeners see the end-of-game values,
            // and PreviousGameState still holds the prior state while OnGameEnded runs.
            using (StartUpdateState(e.Json))
            {
                OnGameEnded();
            }
        }

        protected virtual void OnGameEnded()
        {
            RaiseEvent(Events["GameEnd"]);
        }

        private void HandleTurnEnded(object sender, TurnEndedEventArgs e)
        {
            // The JSON is read three ways: as a quiz result applied to DataContext, for any
            // top-level state, and for the state nested in the result, in that order.
            var data = JsonConvert.DeserializeObject<TQuizResult>(e.Json);
            data.ApplyToDataContext(DataContext);

            StartUpdateState(e.Json);

            // Only the nested state is applied inside a using block, so PreviousGameState ends as
            // data.State. The counters below change after that state is applied, so
            // IsCurrentPlayersTurn reflects it.
            using (StartUpdateState(data.State))
            {
                DataContext.LastAnswerResult = e.IsCorrect ? AnsweringResult.Correct : AnsweringResult.Incorrect;

                // Self counters move only on the local player's turn, team counters on every turn.
                // A correct answer on the player's own turn adds 1 to SelfTotalQuestion,
                // SelfCorrect, TeamTotalQuestion and TeamCorrect, while an incorrect answer on
                // another player's turn adds 1 to TeamTotalQuestion only.
                if (DataContext.IsCurrentPlayersTurn)
                {
                    DataContext.SelfTotalQuestion++;

                    if (e.IsCorrect)
                    {
                        DataContext.SelfCorrect++;
                    }
                }

                DataContext.TeamTotalQuestion++;

                if (e.IsCorrect)
                {
                    DataContext.TeamCorrect++;
                }

                // Called inside the using block, so overriders see the new counters while
                // PreviousGameState still holds the state from before this result.
                OnTurnEnded(e.IsCorrect);
            }
        }

        protected virtual void OnTurnEnded(bool isCorrect)
        {
            RaiseEvent(Events["ShowResult"]);
        }

        void HandleAnswerChosen(object sender, AnswerChosenEventArgs e)
        {
            // A Delete result leaves the answerer unchanged but is still stored as
            // LastAnswerResult.
            if (e.Result != AnsweringResult.Delete)
            {
                DataContext.AnswererIndex = e.UserIndex;
            }

            DataContext.LastAnswerResult = e.Result;
            OnAnswerChosen(e.UserIndex, e.AnswerIndex, e.Result);
        }

        protected virtual void OnAnswerChosen(int playerIndex, int answerIndex, AnsweringResult result)
        {
            // Only the answer index reaches listeners; the player index and result are available
            // to overriders.
            RaiseEvent(Events["AnswerChosen"], answerIndex);
        }

        void HandleBeginAnswering(object sender, BeginAnsweringEventArgs e)
        {
            // The same JSON is read as the selection result, as a state update and as
            // QuizSelectionData, applied in that order, so TurnCount is set from QuizSelectionData
            // after the other two have been applied.
            var data = JsonConvert.DeserializeObject<TQuizSelectionResult>(e.Json);
            data.ApplyToDataContext(DataContext);

            StartUpdateState(e.Json);

            var stateData = JsonConvert.DeserializeObject<QuizSelectionData>(e.Json);
            DataContext.TurnCount = stateData.TurnCount;

            OnBeginAnswering(data);
        }

        protected virtual void OnBeginAnswering(TQuizSelectionResult data)
        {
            RaiseEvent(Events["BeginAnswering"]);
        }

        void HandleTurnStart(object sender, TurnStartedEventArgs e)
        {
            // DataContext is filled after the state update is applied, so the turn user, deck,
            // quiz types and turn count from QuizSelectionData take effect last, and
            // SelectedAnswers is emptied at every turn start.
            var data = JsonConvert.DeserializeObject<QuizSelectionData>(e.Json);
            StartUpdateState(e.Json);

            DataContext.AvailableQuizTypes = data.Attributes;
            DataContext.AnswererIndex = data.TurnUserIndex;
            DataContext.deck = data.deck;
            DataContext.TurnCount = data.TurnCount;
            DataContext.SelectedAnswers.Clear();

            OnTurnStart(data);
        }

        protected virtual void OnTurnStart(QuizSelectionData data)
        {
            RaiseEvent(Events["TurnStart"]);
        }

        void HandleGameStart(object sender, GameStartedEventArgs e)
        {
            Debug.Log("HandleGameStart");
            // The start message is applied before TimeLimit is copied from Countdown, so TimeLimit
            // takes the countdown value present after applying.
            var data = JsonConvert.DeserializeObject<GameStartData<TData, TGameInfo, TGameState>>(e.Json);
            data.ApplyToDataContext(DataContext);

            var time = DataContext.Countdown;
            DataContext.TimeLimit = time;

            StartUpdateState(e.Json);

            OnGameStart(data);
            // Set after OnGameStart, so the start hook still sees the value PreviousGameState had
            // before this game started.
            PreviousGameState = data.GameState;
        }

        protected virtual void OnGameStart(GameStartData<TData, TGameInfo, TGameState> gameStartData)
        {
            RaiseEvent(Events["GameStart"]);
        }

        public virtual void Join()
        {
            // Sends the client build number together with the room identifiers from Room.
            Protocol.JoinRoom(VersionContext.Current.ClientVersion.Build, Room.Id, Room.Ticket);
        }

        public virtual void Ready()
        {
            Protocol.ClientReady();
        }

        public virtual void MakeAnswer(int index)
        {
            Protocol.ChooseAnswer(index);
        }

        public virtual void ChooseQuiz(int index)
        {
            Protocol.ChooseQuizType(index);
        }

        public virtual void SendMessage(params MessageToken[] message)
        {
            Protocol.SendChat(MessageToken.Encode(message));
        }

        public virtual void UseSkill(int skillIndex)
        {
            Protocol.UseSkill(skillIndex);
        }

        public virtual void RecoverSkill()
        {
            // Recovery uses the skill channel with index -1, the value OnSkillUsed checks to
            // consume the recovery item.
            Protocol.UseSkill(-1);
        }

        public virtual void StateReady()
        {
            Protocol.StateReady();
        }

        public virtual void DebugCommand()
        {
            Protocol.DebugCommand();
        }

        public virtual void RetireFromMission()
        {
            Protocol.RetireFromMission();
        }

		// お引越し
		public virtual void SendAppearLoby(MyPageProfile prof)
		{
			string str = JsonConvert.SerializeObject(prof);	// シリアライズ：プロフィールをJSonにして運べるようにする
            Protocol.SendAppearLoby(str);
		}

		public virtual void SendMoveLoby(Vec3Mini v)
		{
			string str = JsonConvert.SerializeObject(v);	// シリアライズ：Vec3Miniをを運べるようにする
            Protocol.SendMoveLoby(str);
		}

		// スキル　カード選択
		public virtual void SendChooseCard(int work1, int work2 = -1, int work3 = -1, int work4 = -1)
		{
		    // Unused slots default to -1, the same empty-slot marker CardSheaf uses for CardID, so
		    // a single card can be sent as SendChooseCard(id).
		    Protocol.ChooseCard(work1, work2, work3, work4);
		}


        protected override MlnEndpoint CreateEndpoint()
        {
            // The endpoint is bound to the room's game id and to the ITurnBasedQuizClient callback
            // interface.
            return new MlnEndpoint(2, Room.GamePUID, typeof(ITurnBasedQuizClient));
        }

        protected override void PrepareDefaultParameters(object[] buffer, ref int nextIndex)
        {
            base.PrepareDefaultParameters(buffer, ref nextIndex);
            // Appends DataContext after whatever the base wrote and advances nextIndex, so the
            // buffer needs one more free slot than the base uses.
            buffer[nextIndex++] = DataContext;
        }

        private GameStateUpdate StartUpdateState(string json)
        {
            return GameStateUpdate.Start(this, json);
        }

        private GameStateUpdate StartUpdateState(TGameState state)
        {
            return GameStateUpdate.Start(this, state);
        }

        // Implements IDisposable so that a using block brackets a state change: Start applies the
        // state to DataContext and raises GameStateChanged, and Dispose records that state as the
        // game's PreviousGameState.
        private struct GameStateUpdate : IDisposable
        {
            public TGameState NewState
            {
                get { return _state; }
            }

            public static GameStateUpdate Start(TurnBasedMiniGame<TData, TGameInfo, TGameState, TQuizResult, TQuizSelectionResult> game, string json)
            {
                var info = new GameStateUpdate();
                info._game = game;

                // Reads the state wrapped in the message. When the message has none, nothing is
                // applied and no event is raised, but Dispose still stores that null as
                // PreviousGameState.
                var data = JsonConvert.DeserializeObject<GameStateData<TData, TGameState>>(json);
                info._state = data.State;

                if (info._state != null)
                {
                    info.NewState.ApplyToDataContext(info._game.DataContext);
                    game.OnGameStateUpdated(info.NewState);
                }

                return info;
            }

            public static GameStateUpdate Start(TurnBasedMiniGame<TData, TGameInfo, TGameState, TQuizResult, TQuizSelectionResult> game, TGameState state)
            {
                var info = new GameStateUpdate();
                info._game = game;
                info._state = state;

                // This overload expects a non-null state: it applies the state without the null
                // check the JSON overload makes.
                info.NewState.ApplyToDataContext(info._game.DataContext);
                game.OnGameStateUpdated(info.NewState);

                return info;
            }

            private TGameState _state;
            private TurnBasedMiniGame<TData, TGameInfo, TGameState, TQuizResult, TQuizSelectionResult> _game;

            public void Dispose()
            {
                _game.PreviousGameState = NewState;
            }
        }
    }
}
