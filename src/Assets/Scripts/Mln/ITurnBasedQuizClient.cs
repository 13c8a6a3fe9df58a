namespace Solnelix.Net.Mln
{
	/// <summary>
	/// turn_based_quiz インターフェースへの送信
	/// </summary>
	public interface ITurnBasedQuizClient
	{
		uint Send_QueryConnectTurnBasedQuiz(ulong any_key);
		uint Send_QueryConnectTurnBasedQuizResult(byte num);
		uint Send_QueryHealthCheckTurnBasedQuiz();
		uint Send_QueryHealthCheckTurnBasedQuizResult();
		uint Send_JoinRoom(int version, int roomId, string ticket);
		uint Send_GameStartResult(int result);
		uint Send_ShowQuizTypeResult(int result);
		uint Send_ChoseQuizType(int index);
		uint Send_ShowQuizResult(int result);
		uint Send_ChoseAnswer(int index);
		uint Send_AnswerChosenResult(int result);
		uint Send_QuizResultResult(int result);
		uint Send_TimeupResult(int result);
		uint Send_SendChat(string message);
		uint Send_BroadcastChatResult(int result);
		uint Send_UseSkill(int skillIndex);
		uint Send_BroadcastSkillResult(int result);
		uint Send_UpdateGameStateResult(int result);
		uint Send_PhaseTimeupResult(int result);
		uint Send_UserDisconnectedResult(int result);
		uint Send_FinalQuizResult(int result);
		uint Send_ClientReady();
		uint Send_ClientDisconnect();
		uint Send_AppearLoby(string json);
		uint Send_BroadcastAppearLobyResult(int result);
		uint Send_MoveLoby(string json);
		uint Send_BroadcastMoveLobyResult(int result);
		uint Send_ChooseCard(int work1, int work2, int work3, int work4);
		uint Send_BroadcastChooseCardResult(int result);
		uint Send_BroadcastTurnUserResult(int result);
		uint Send_SendStateReady();
		uint Send_SendDebugCommand();
	}
}
