/*
 * Connects the quiz network client to game code in both directions. Outgoing requests go through
 * explicit ITurnBasedQuizService methods, each of which logs its arguments and then passes a
 * lambda to the base Send. That lambda calls the matching Send_ method on the client and yields an
 * Operation. Incoming notifications arrive through the internal On* methods, which invoke the
 * matching private delegate field. Each notification has a public Strong event backed by that
 * field, plus an explicit interface event that subscribes through WeakEventManager using the
 * Strong event's name, so interface callers never reach the fields directly.
 */
using mln;
using Beltelio;
using System;
using BrimeRo;

namespace Solnelix.Net.Mln
{
	/// <summary>
	/// The generic argument fixes the client type, so every lambda handed to Send below receives an
	/// ITurnBasedQuizClient and can call its Send_ methods.
	/// </summary>
	internal class TurnBasedQuizService : 
        MlnServiceBase<ITurnBasedQuizClient>,
        Net.Services.ITurnBasedQuizService
    {



		#region ITurnBasedQuizService event

        /// <summary>
        /// Each private delegate field holds the current subscribers of one Strong event. The
        /// matching On* method reads the field, and a null field means that raising the event does
        /// nothing.
        /// </summary>
        EventHandler<Solnelix.Net.Services.GameStartedEventArgs> _gameStartedStrong;
        /// <summary>
        /// Add and remove pass the field by ref, so the base helpers can replace the field's
        /// delegate itself rather than a local copy.
        /// </summary>
        public event EventHandler<Solnelix.Net.Services.GameStartedEventArgs> GameStartedStrong {
			add { AddEventHandler( ref _gameStartedStrong, value ); }
			remove { RemoveEventHandler( ref _gameStartedStrong, value ); }
		}
		EventHandler<Solnelix.Net.Services.TurnStartedEventArgs> _turnStartedStrong;
        public event EventHandler<Solnelix.Net.Services.TurnStartedEventArgs> TurnStartedStrong {
			add { AddEventHandler( ref _turnStartedStrong, value ); }
			remove { RemoveEventHandler( ref _turnStartedStrong, value ); }
		}
		EventHandler<Solnelix.Net.Services.BeginAnsweringEventArgs> _beginAnsweringStrong;
        public event EventHandler<Solnelix.Net.Services.BeginAnsweringEventArgs> BeginAnsweringStrong {
			add { AddEventHandler( ref _beginAnsweringStrong, value ); }
			remove { RemoveEventHandler( ref _beginAnsweringStrong, value ); }
		}
		EventHandler<Solnelix.Net.Services.AnswerChosenEventArgs> _answerChosenStrong;
        public event EventHandler<Solnelix.Net.Services.AnswerChosenEventArgs> AnswerChosenStrong {
			add { AddEventHandler( ref _answerChosenStrong, value ); }
			remove { RemoveEventHandler( ref _answerChosenStrong, value ); }
		}
		EventHandler<Solnelix.Net.Services.TurnEndedEventArgs> _turnEndedStrong;
        public event EventHandler<Solnelix.Net.Services.TurnEndedEventArgs> TurnEndedStrong {
			add { AddEventHandler( ref _turnEndedStrong, value ); }
			remove { RemoveEventHandler( ref _turnEndedStrong, value ); }
		}
		EventHandler<Solnelix.Net.Services.TimeupEventArgs> _timeupStrong;
        public event EventHandler<Solnelix.Net.Services.TimeupEventArgs> TimeupStrong {
			add { AddEventHandler( ref _timeupStrong, value ); }
			remove { RemoveEventHandler( ref _timeupStrong, value ); }
		}
        /// <summary>
        /// Disconnected has no payload, so its field is typed with plain EventArgs and
        /// OnDisconnected raises it with EventArgs.Empty.
        /// </summary>
        EventHandler<EventArgs> _disconnectedStrong;
        public event EventHandler<EventArgs> DisconnectedStrong {
            add { AddEventHandler( ref _disconnectedStrong, value ); }
            remove { RemoveEventHandler( ref _disconnectedStrong, value ); }
        }

        /// <summary>
        /// Interface subscribers are handed to WeakEventManager with the string
        /// "GameStartedStrong", which must match the public event's name exactly. If that event is
        /// renamed and this string is not, interface subscribers no longer reach the field.
        /// </summary>
        event EventHandler<Solnelix.Net.Services.GameStartedEventArgs> Net.Services.ITurnBasedQuizService.GameStarted {
			add { WeakEventManager<TurnBasedQuizService, Solnelix.Net.Services.GameStartedEventArgs>.AddHandler( this, "GameStartedStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService, Solnelix.Net.Services.GameStartedEventArgs>.RemoveHandler( this, "GameStartedStrong", value ); }
		}
		/// <summary>
		/// Same pattern as GameStarted; the name string ties this interface event to
		/// TurnStartedStrong and its field.
		/// </summary>
		event EventHandler<Solnelix.Net.Services.TurnStartedEventArgs> Net.Services.ITurnBasedQuizService.TurnStarted {
			add { WeakEventManager<TurnBasedQuizService, Solnelix.Net.Services.TurnStartedEventArgs>.AddHandler( this, "TurnStartedStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService, Solnelix.Net.Services.TurnStartedEventArgs>.RemoveHandler( this, "TurnStartedStrong", value ); }
		}
		/// <summary>
		/// Registered through the manager under "BeginAnsweringStrong", so handlers end up behind
		/// _beginAnsweringStrong via the public event.
		/// </summary>
		event EventHandler<Solnelix.Net.Services.BeginAnsweringEventArgs> Net.Services.ITurnBasedQuizService.BeginAnswering {
			add { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.BeginAnsweringEventArgs>.AddHandler( this, "BeginAnsweringStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.BeginAnsweringEventArgs>.RemoveHandler( this, "BeginAnsweringStrong", value ); }
		}
		/// <summary>
		/// Answer notifications reach interface subscribers only if the "AnswerChosenStrong" string
		/// still names the public event above.
		/// </summary>
		event EventHandler<Solnelix.Net.Services.AnswerChosenEventArgs> Net.Services.ITurnBasedQuizService.AnswerChosen {
			add { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.AnswerChosenEventArgs>.AddHandler( this, "AnswerChosenStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.AnswerChosenEventArgs>.RemoveHandler( this, "AnswerChosenStrong", value ); }
		}
		/// <summary>
		/// TurnEnded follows the same add and remove pairing; removal must use the same name string
		/// as addition for the handler to be found.
		/// </summary>
		event EventHandler<Solnelix.Net.Services.TurnEndedEventArgs> Net.Services.ITurnBasedQuizService.TurnEnded {
			add { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.TurnEndedEventArgs>.AddHandler( this, "TurnEndedStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.TurnEndedEventArgs>.RemoveHandler( this, "TurnEndedStrong", value ); }
		}
		/// <summary>
		/// Timeup is routed to TimeupStrong by name, like the other interface events.
		/// </summary>
		event EventHandler<Solnelix.Net.Services.TimeupEventArgs> Net.Services.ITurnBasedQuizService.Timeup {
			add { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.TimeupEventArgs>.AddHandler( this, "TimeupStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService,Solnelix.Net.Services.TimeupEventArgs>.RemoveHandler( this, "TimeupStrong", value ); }
		}
        /// <summary>
        /// The manager is typed on plain EventArgs here, matching DisconnectedStrong, because
        /// disconnection carries no data.
        /// </summary>
        event EventHandler<EventArgs> Net.Services.ITurnBasedQuizService.Disconnected {
            add { WeakEventManager<TurnBasedQuizService,EventArgs>.AddHandler( this, "DisconnectedStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,EventArgs>.RemoveHandler( this, "DisconnectedStrong", value ); }
        }

#endregion
        
        #region ITurnBasedQuizService event

        /// <summary>
        /// Chat, lobby, card, turn-user, skill, game-state, phase-timeup, user-disconnect and
        /// final-quiz notifications use the same field, Strong event and interface event layout as
        /// the events above.
        /// </summary>
        EventHandler<Net.Services.BroadcastChatEventArgs> _broadcastChatStrong;
        public event EventHandler<Net.Services.BroadcastChatEventArgs> BroadcastChatStrong {
            add { AddEventHandler( ref _broadcastChatStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastChatStrong, value ); }
        }
        /// <summary>
        /// Lobby appearance broadcasts are stored here and raised by OnBroadcastAppearLoby.
        /// </summary>
        EventHandler<Net.Services.BroadcastAppearLobyEventArgs> _broadcastAppearLobyStrong;
        public event EventHandler<Net.Services.BroadcastAppearLobyEventArgs> BroadcastAppearLobyStrong {
            add { AddEventHandler( ref _broadcastAppearLobyStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastAppearLobyStrong, value ); }
        }
        EventHandler<Net.Services.BroadcastMoveLobyEventArgs> _broadcastMoveLobyStrong;
        public event EventHandler<Net.Services.BroadcastMoveLobyEventArgs> BroadcastMoveLobyStrong {
            add { AddEventHandler( ref _broadcastMoveLobyStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastMoveLobyStrong, value ); }
        }
        EventHandler<Net.Services.BroadcastChooseCardEventArgs> _broadcastChooseCardStrong;
        public event EventHandler<Net.Services.BroadcastChooseCardEventArgs> BroadcastChooseCardStrong {
            add { AddEventHandler( ref _broadcastChooseCardStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastChooseCardStrong, value ); }
        }
        EventHandler<Net.Services.BroadcastTurnUserEventArgs> _broadcastTurnUserStrong;
        public event EventHandler<Net.Services.BroadcastTurnUserEventArgs> BroadcastTurnUserStrong {
            add { AddEventHandler( ref _broadcastTurnUserStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastTurnUserStrong, value ); }
        }

        /// <summary>
        /// Skill broadcasts carry BroadcastSkillEventArgs. These are separate from the
        /// SkillInfoResponse that UseSkill returns to the caller that sent the request.
        /// </summary>
        EventHandler<Net.Services.BroadcastSkillEventArgs> _broadcastSkillStrong;
        public event EventHandler<Net.Services.BroadcastSkillEventArgs> BroadcastSkillStrong {
            add { AddEventHandler( ref _broadcastSkillStrong, value ); }
            remove { RemoveEventHandler( ref _broadcastSkillStrong, value ); }
        }
        EventHandler<Net.Services.UpdatedGameStateEventArgs> _updatedGameStateStrong;
        public event EventHandler<Net.Services.UpdatedGameStateEventArgs> UpdatedGameStateStrong {
            add { AddEventHandler( ref _updatedGameStateStrong, value ); }
            remove { RemoveEventHandler( ref _updatedGameStateStrong, value ); }
        }
        /// <summary>
        /// Phase timeout carries no payload; OnPhaseTimeup always passes EventArgs.Empty.
        /// </summary>
        EventHandler<EventArgs> _phaseTimeupStrong;
        public event EventHandler<EventArgs> PhaseTimeupStrong {
            add { AddEventHandler( ref _phaseTimeupStrong, value ); }
            remove { RemoveEventHandler( ref _phaseTimeupStrong, value ); }
        }
        EventHandler<Net.Services.UserDisconnectedEventArgs> _userDisconnectedStrong;
        public event EventHandler<Net.Services.UserDisconnectedEventArgs> UserDisconnectedStrong {
            add { AddEventHandler( ref _userDisconnectedStrong, value ); }
            remove { RemoveEventHandler( ref _userDisconnectedStrong, value ); }
        }
        /// <summary>
        /// The final-quiz signal also carries no payload and is raised with EventArgs.Empty by
        /// OnFinalQuizCame.
        /// </summary>
        EventHandler<EventArgs> _finalQuizCameStrong;
        public event EventHandler<EventArgs> FinalQuizCameStrong {
            add { AddEventHandler( ref _finalQuizCameStrong, value ); }
            remove { RemoveEventHandler( ref _finalQuizCameStrong, value ); }
        }
        /// <summary>
        /// These interface events are qualified with the full namespace, but they implement the
        /// same interface as the shorter Net.Services spelling above.
        /// </summary>
        event EventHandler<EventArgs> Solnelix.Net.Services.ITurnBasedQuizService.PhaseTimeup {
            add { WeakEventManager<TurnBasedQuizService,EventArgs>.
                    AddHandler( this, "PhaseTimeupStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,EventArgs>.
                    RemoveHandler( this, "PhaseTimeupStrong", value ); }
        }
        /// <summary>
        /// The UserDisconnected interface subscription resolves to UserDisconnectedStrong, which is
        /// distinct from the plain Disconnected event that reports this client's own connection.
        /// </summary>
        event EventHandler<Net.Services.UserDisconnectedEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.UserDisconnected {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.UserDisconnectedEventArgs>.
                    AddHandler( this, "UserDisconnectedStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.UserDisconnectedEventArgs>.
                    RemoveHandler( this, "UserDisconnectedStrong", value ); }
        }
        /// <summary>
        /// Chat broadcasts reach interface subscribers through the manager's attachment to
        /// BroadcastChatStrong.
        /// </summary>
        event EventHandler<Net.Services.BroadcastChatEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastChat {
			add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastChatEventArgs>
                    .AddHandler( this, "BroadcastChatStrong", value ); }
			remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastChatEventArgs>
                    .RemoveHandler( this, "BroadcastChatStrong", value ); }
		}
        event EventHandler<Net.Services.BroadcastAppearLobyEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastAppearLoby {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastAppearLobyEventArgs>
                    .AddHandler( this, "BroadcastAppearLobyStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastAppearLobyEventArgs>
                    .RemoveHandler( this, "BroadcastAppearLobyStrong", value ); }
        }
        event EventHandler<Net.Services.BroadcastMoveLobyEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastMoveLoby {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastMoveLobyEventArgs>
                    .AddHandler( this, "BroadcastMoveLobyStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastMoveLobyEventArgs>
                    .RemoveHandler( this, "BroadcastMoveLobyStrong", value ); }
        }
        /// <summary>
        /// Card-choice broadcasts pair with the ChooseCard request. The request goes out through
        /// Send, while other players' choices come back through OnBroadcastChooseCard.
        /// </summary>
        event EventHandler<Net.Services.BroadcastChooseCardEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastChooseCard {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastChooseCardEventArgs>
                    .AddHandler( this, "BroadcastChooseCardStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastChooseCardEventArgs>
                    .RemoveHandler( this, "BroadcastChooseCardStrong", value ); }
        }
        event EventHandler<Net.Services.BroadcastTurnUserEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastTurnUser {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastTurnUserEventArgs>
                    .AddHandler( this, "BroadcastTurnUserStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastTurnUserEventArgs>
                    .RemoveHandler( this, "BroadcastTurnUserStrong", value ); }
        }
        event EventHandler<Net.Services.BroadcastSkillEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.BroadcastSkill {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastSkillEventArgs>
                    .AddHandler( this, "BroadcastSkillStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.BroadcastSkillEventArgs>
                    .RemoveHandler( this, "BroadcastSkillStrong", value ); }
        }
        /// <summary>
        /// Game-state updates are linked by name to UpdatedGameStateStrong.
        /// </summary>
        event EventHandler<Net.Services.UpdatedGameStateEventArgs> Solnelix.Net.Services.ITurnBasedQuizService.UpdatedGameState {
            add { WeakEventManager<TurnBasedQuizService,Net.Services.UpdatedGameStateEventArgs>
                    .AddHandler( this, "UpdatedGameStateStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,Net.Services.UpdatedGameStateEventArgs>
                    .RemoveHandler( this, "UpdatedGameStateStrong", value ); }
        }
        /// <summary>
        /// FinalQuizCame is the last interface event. As with all the others, its string must match
        /// a public Strong event declared in this class.
        /// </summary>
        event EventHandler<EventArgs> Net.Services.ITurnBasedQuizService.FinalQuizCame {
            add { WeakEventManager<TurnBasedQuizService,EventArgs>
                    .AddHandler( this, "FinalQuizCameStrong", value ); }
            remove { WeakEventManager<TurnBasedQuizService,EventArgs>
                    .RemoveHandler( this, "FinalQuizCameStrong", value ); }
        }

        #endregion

#region ITurnBasedQuizService method

		/// <summary>
		/// Logs the version, room id and ticket, then forwards all three unchanged and in the same
		/// order to the client's join call. The returned Operation is whatever the base Send
		/// produces for a NetworkResponse.
		/// </summary>
		Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.JoinRoom(int version, int roomId, string ticket){
            LogMethod(version, roomId, ticket);
			return Send<NetworkResponse>( c => c.Send_JoinRoom( version, roomId, ticket ) );
		}

		/// <summary>
		/// The quiz-type index is passed through as is, with no range check here.
		/// </summary>
		Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.ChooseQuizType(int index){
            LogMethod(index);
			// The client method is spelled Send_ChoseQuizType, so renaming either side must keep
			// this call in step.
			return Send<NetworkResponse>( c => c.Send_ChoseQuizType(index) );
		}
		
        /// <summary>
        /// The answer index is forwarded unchanged to Send_ChoseAnswer. Answers from all players
        /// come back separately through OnAnswerChosen.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.ChooseAnswer(int index){
            LogMethod(index);
			return Send<NetworkResponse>( c => c.Send_ChoseAnswer(index) );
		}

        /// <summary>
        /// The chat text is logged and then sent; no length or null check happens before the client
        /// call.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.SendChat(string message){
            LogMethod(message);
            return Send<NetworkResponse>(c => c.Send_SendChat(message));
        }
        /// <summary>
        /// Lobby appearance and lobby move each send a single string to their own client call.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.SendAppearLoby(string message){
            LogMethod(message);
            return Send<NetworkResponse>(c => c.Send_AppearLoby(message));
        }
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.SendMoveLoby(string message){
            LogMethod(message);
            return Send<NetworkResponse>(c => c.Send_MoveLoby(message));
        }
        /// <summary>
        /// Unlike the other requests, this one is typed on SkillInfoResponse, so the Operation
        /// yields skill-specific data rather than a plain NetworkResponse.
        /// </summary>
        Operation<Net.Services.SkillInfoResponse> Net.Services.ITurnBasedQuizService.UseSkill(int skillIndex){
            LogMethod(skillIndex);
            return Send<Net.Services.SkillInfoResponse>(c => c.Send_UseSkill(skillIndex));
        }

        /// <summary>
        /// Takes no arguments, so LogMethod is called empty and the client's ready call is sent as
        /// is.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.ClientReady()
        {
            LogMethod();
            return Send<NetworkResponse>(c => c.Send_ClientReady());
        }
        /// <summary>
        /// The four values are logged and forwarded positionally; swapping arguments here would
        /// reorder them in the client call.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.ChooseCard( int work1, int work2, int work3, int work4 )
        {
            LogMethod(work1, work2, work3, work4);
            return Send<NetworkResponse>(c => c.Send_ChooseCard( work1, work2, work3, work4 ));
        }
        /// <summary>
        /// StateReady maps to the client method Send_SendStateReady.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.StateReady()
        {
            LogMethod();
            return Send<NetworkResponse>(c => c.Send_SendStateReady());
        }
        /// <summary>
        /// DebugCommand sends Send_SendDebugCommand with no arguments.
        /// </summary>
        Operation<NetworkResponse> Net.Services.ITurnBasedQuizService.DebugCommand()
        {
            LogMethod();
            return Send<NetworkResponse>(c => c.Send_SendDebugCommand());
        }
        /// <summary>
        /// Uses the non-generic Send overload and returns nothing, so the caller has no Operation
        /// to wait on or check after the disconnect call is sent.
        /// </summary>
        void Net.Services.ITurnBasedQuizService.RetireFromMission()
        {
            LogMethod();
            Send(c => c.Send_ClientDisconnect());
        }

        #endregion

        #region ITurnBasedQuizClient method

        /// <summary>
        /// Handlers run synchronously on the calling thread. The method returns Ok whether or not
        /// anyone is subscribed, and an exception thrown by a handler propagates out before the
        /// return.
        /// </summary>
        internal NetworkResult OnGameStarted(Net.Services.GameStartedEventArgs e)
		{
			if(_gameStartedStrong != null){
				_gameStartedStrong(this, e);
			}
			return NetworkResult.Ok;
		}
		/// <summary>
		/// Raises TurnStartedStrong with the given arguments. With no subscribers, the null check
		/// skips the call and Ok is still returned.
		/// </summary>
		internal NetworkResult OnTurnStarted(Net.Services.TurnStartedEventArgs e)
		{
			if(_turnStartedStrong != null){
				_turnStartedStrong(this, e);
			}
			return NetworkResult.Ok;
		}
		/// <summary>
		/// Forwards the answering phase start to subscribers; the args object is passed through
		/// unchanged.
		/// </summary>
		internal NetworkResult OnBeginAnswering(Net.Services.BeginAnsweringEventArgs e)
		{
			if(_beginAnsweringStrong != null){
				_beginAnsweringStrong(this, e);
			}
			return NetworkResult.Ok;
		}
		/// <summary>
		/// Delivers the AnswerChosenEventArgs, whose Result was cast from the raw int when the args
		/// were built.
		/// </summary>
		internal NetworkResult OnAnswerChosen(Net.Services.AnswerChosenEventArgs e)
		{
			if(_answerChosenStrong != null){
				_answerChosenStrong(this, e);
			}
			return NetworkResult.Ok;
		}
		/// <summary>
		/// The turn end is raised only when the field is non-null; the result is Ok either way.
		/// </summary>
		internal NetworkResult OnTurnEnded(Net.Services.TurnEndedEventArgs e)
		{
			if(_turnEndedStrong != null){
				_turnEndedStrong(this, e);
			}
			return NetworkResult.Ok;
		}
        /// <summary>
        /// The time-up notification follows the same raise-then-Ok pattern as the methods above.
        /// </summary>
        internal NetworkResult OnTimeup(Net.Services.TimeupEventArgs e)
        {
            if(_timeupStrong != null){
                _timeupStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Takes no argument and supplies EventArgs.Empty itself, because the Disconnected event
        /// has no payload.
        /// </summary>
        internal NetworkResult OnDisconnected()
        {
            if(_disconnectedStrong != null){
                _disconnectedStrong(this, EventArgs.Empty);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Chat broadcasts are passed to subscribers as received, with this service as the sender.
        /// </summary>
        internal NetworkResult OnBroadcastChat(Net.Services.BroadcastChatEventArgs e)
        {
            if(_broadcastChatStrong != null){
                _broadcastChatStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Skill broadcasts from any player are raised here, independently of any pending UseSkill
        /// operation.
        /// </summary>
        internal NetworkResult OnBroadcastSkill(Net.Services.BroadcastSkillEventArgs e)
        {
            if(_broadcastSkillStrong != null){
                _broadcastSkillStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Passes the state update to subscribers unchanged.
        /// </summary>
        internal NetworkResult OnUpdatedGameState(Net.Services.UpdatedGameStateEventArgs e)
        {
            if(_updatedGameStateStrong != null){
                _updatedGameStateStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Phase timeout builds no args; subscribers receive EventArgs.Empty.
        /// </summary>
        internal NetworkResult OnPhaseTimeup()
        {
            if(_phaseTimeupStrong != null){
                _phaseTimeupStrong(this, EventArgs.Empty);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Reports another user's disconnection through UserDisconnectedStrong, which is separate
        /// from OnDisconnected.
        /// </summary>
        internal NetworkResult OnUserDisconnected(Net.Services.UserDisconnectedEventArgs e)
        {
            if(_userDisconnectedStrong != null){
                _userDisconnectedStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// The final-quiz signal is raised with EventArgs.Empty and always answered with Ok.
        /// </summary>
        internal NetworkResult OnFinalQuizCame()
        {
            if(_finalQuizCameStrong != null){
                _finalQuizCameStrong(this, EventArgs.Empty);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Lobby appearance broadcasts are forwarded to BroadcastAppearLobyStrong.
        /// </summary>
        internal NetworkResult OnBroadcastAppearLoby(Net.Services.BroadcastAppearLobyEventArgs e)
        {
            if(_broadcastAppearLobyStrong != null){
                _broadcastAppearLobyStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Lobby move broadcasts are raised the same way as appearance broadcasts, each on its own
        /// field.
        /// </summary>
        internal NetworkResult OnBroadcastMoveLoby(Net.Services.BroadcastMoveLobyEventArgs e)
        {
            if(_broadcastMoveLobyStrong != null){
                _broadcastMoveLobyStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Card choices broadcast by the server reach subscribers here.
        /// </summary>
        internal NetworkResult OnBroadcastChooseCard(Net.Services.BroadcastChooseCardEventArgs e)
        {
            if(_broadcastChooseCardStrong != null){
                _broadcastChooseCardStrong(this, e);
            }
            return NetworkResult.Ok;
        }
        /// <summary>
        /// Raises the turn-user broadcast and returns Ok whether or not anyone handled it.
        /// </summary>
        internal NetworkResult OnBroadcastTurnUser(Net.Services.BroadcastTurnUserEventArgs e)
        {
            if(_broadcastTurnUserStrong != null){
                _broadcastTurnUserStrong(this, e);
            }
            return NetworkResult.Ok;
        }

        #endregion

    }
}
