using System;
using Beltelio;

namespace Solnelix.Net.Services
{
    /// <summary>
    /// ターン制ミニゲームのサーバー通信サービス
    /// </summary>
    internal interface ITurnBasedQuizService
    {
        event EventHandler<GameStartedEventArgs> GameStarted;
        event EventHandler<TurnStartedEventArgs> TurnStarted;
        event EventHandler<BeginAnsweringEventArgs> BeginAnswering;
        event EventHandler<AnswerChosenEventArgs> AnswerChosen;
        event EventHandler<TurnEndedEventArgs> TurnEnded;
        event EventHandler<TimeupEventArgs> Timeup;
        event EventHandler<EventArgs> Disconnected;
        event EventHandler<EventArgs> PhaseTimeup;
        event EventHandler<UserDisconnectedEventArgs> UserDisconnected;
        event EventHandler<BroadcastChatEventArgs> BroadcastChat;
        event EventHandler<BroadcastAppearLobyEventArgs> BroadcastAppearLoby;
        event EventHandler<BroadcastMoveLobyEventArgs> BroadcastMoveLoby;
        event EventHandler<BroadcastChooseCardEventArgs> BroadcastChooseCard;
        event EventHandler<BroadcastTurnUserEventArgs> BroadcastTurnUser;
        event EventHandler<BroadcastSkillEventArgs> BroadcastSkill;
        event EventHandler<UpdatedGameStateEventArgs> UpdatedGameState;
        event EventHandler<EventArgs> FinalQuizCame;

        Operation<NetworkResponse> JoinRoom(int version, int roomId, string ticket);
        Operation<NetworkResponse> ClientReady();
        Operation<NetworkResponse> StateReady();
        Operation<NetworkResponse> ChooseQuizType(int index);
        Operation<NetworkResponse> ChooseAnswer(int index);
        Operation<NetworkResponse> ChooseCard(int work1, int work2, int work3, int work4);
        Operation<NetworkResponse> SendChat(string message);
        Operation<SkillInfoResponse> UseSkill(int skillIndex);
        Operation<NetworkResponse> SendAppearLoby(string message);
        Operation<NetworkResponse> SendMoveLoby(string message);
        Operation<NetworkResponse> DebugCommand();
        void RetireFromMission();
    }
}
