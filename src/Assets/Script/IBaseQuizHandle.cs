/*
 * Abstract base for a mini-game network handle. Subclasses implement the game flow, such as setup,
 * ready, retire, skills, quiz choice and sending messages, while this class adds connection
 * polling and in-game chat wiring. StartCheckConnection polls every 5 seconds, and polling stops
 * when no MiniGame.Current exists or after LostConnection has been raised once. StartChat routes
 * typed chat through SendChatToServer to the subclass's SendMessage, and EndChat removes that
 * route. The first chat message sent or shown after StartChat opens the mini-game chat log panel,
 * once.
 */
using UnityEngine;
using Solnelix.Models;
using Solnelix.MiniGames;

public abstract class IBaseQuizHandle : MonoBehaviour
{
    #region Protected member
    /// <summary>
    /// Descriptive event labels for subclasses; nothing in this class reads them.
    /// </summary>
    protected const string SHOW_PLAYER = "when game start, show players";
    protected const string TRY_SELECT_QUIZ = "try select quiz when turn start.";
    protected const string SHOW_QUIZ_AND_TRY_ANSWER = "show quiz and' try answer when begin answering.";
    protected const string UPDATE_PLAYER_SELECT = "update player select answer when answer chosen";
    protected const string PRINT_RESULT = "print result when show result";
    protected const string UPDATE_GAME_STATE = "update game state when game state changed";
    protected const string SHOW_SKILL_EFFECT = "show skill effect when skill used";
    protected const string SHOW_PHASE_TIMEUP = "show phase time up when phase time up";
    protected const string SHOW_GAME_OVER = "show game over when time up";
    protected const string SHOW_CHAT_MESSAGE = "show chat message when chat message arrived";
    protected const string SHOW_PLAYER_DISCONNECT = "show player disconnected when player disconnected";

    // prize select
    protected const string  SHOW_MOVE = "show move loby when move loby";
    protected const string SHOW_APPEAR = "show appear loby when appear loby";
    protected const string SHOW_CHOOSE_CARD = "show choose card when choose card";
    protected const string SHOW_TURN_USER = "show turn user when turn user";
    protected MissionModel m_MissionModel;
    protected int m_TurnCount;
    protected bool m_Retire;
    #endregion

    private bool m_StartOpen;

    #region Public interface

    public abstract void InitMinigame();

    public void End()
    {
        // Only sets the flag; acting on it is left to subclasses.
        m_Retire = true;
    }

    public abstract void Ready();

    public abstract void Retire();

    public abstract void SendStateReady();

    public abstract void SendDebugCommand();

    public virtual void SendAppearLoby(MyPageProfile prof) { }
    public virtual void SendMoveLoby(Vec3Mini v) { }
    public virtual void SendChooseCard(int work1, int work2 = -1, int work3 = -1, int work4 = -1) { }

    public abstract void UseSkill(int skillIndex);

    public abstract void ChooseQuiz(int quizIndex);

    public abstract void SendMessage(MessageToken message);
    #endregion

    #region Private Method
    protected void StartCheckConnection()
    {
        // Fires at once, then every 5 seconds; the method is found by name, so renaming
        // CheckConnection silently stops the polling.
        InvokeRepeating("CheckConnection", 0f, 5f);
    }

    protected void CheckConnection()
    {
        // With no current game, polling ends without calling LostConnection.
        if (MiniGame.Current == null)
        {
            CancelInvoke("CheckConnection");
            return;
        }

        if (!MiniGame.Current.IsConnected)
        {
            LostConnection();
            CancelInvoke("CheckConnection");
        }
    }

    protected abstract void LostConnection();

    protected virtual void ShowPhaseTimeUp() { }

    protected abstract void ShowPlayerDisconnected(GameData data, int index);

    protected virtual void ShowAppearLoby(int playerIndex, MyPageProfile prof) { }
    protected virtual void ShowMoveLoby(int playerIndex, Vec3Mini v) { }
    protected virtual void ShowTurnUser(int playerIndex, string message) { }
    #endregion

    #region Chat
    public void StartChat()
    {
        if (ChatController.Instance == null)
            return;

        ChatController.Instance.HasLog = false;
        ChatController.Instance.HasTextBox = false;
        ChatController.Instance.OnSendChatMessage = SendChatToServer;
        ChatController.Instance.SwitchMiniGameButton(true);
        ChatController.Instance.Show(true);

        // Reset so that the first chat activity after this opens the log panel.
        m_StartOpen = false;
    }

    public void EndChat()
    {
        if (ChatController.Instance == null)
            return;

        ChatController.Instance.Show(false);
        ChatController.Instance.SwitchMiniGameButton(false);
        ChatController.Instance.OnSendChatMessage = null;
        // EndChat also clears the room id on the chat controller.
        ChatController.Instance.MissionRoomId = null;
    }

    void SendChatToServer(MessageTokenType tokenType, string msg)
    {
        if (ChatController.Instance == null)
            return;

        MessageToken token = new MessageToken(tokenType, msg);

        SendMessage(token);

        // The log panel opens on the first outgoing message only.
        if (m_StartOpen == false)
        {
            m_StartOpen = true;
            ChatLogController.Instance.OpenMiniGamePanel();
        }
    }

    protected virtual void ShowChatMessage(int playerIndex, MessageToken[] message)
    {
        Debug.Log("[HANDLE:b]Show Chat Message");

        if (ChatController.Instance == null)
            return;

        // Incoming messages are dropped unless StartChat's send hook is installed, that is between
        // StartChat and EndChat.
        if (ChatController.Instance.OnSendChatMessage == null)
            return;

        if (message == null)
        {
            Debug.Log("[MessageToken:y] null!");
            return;
        }

        // Only the first token is shown; an empty array is ignored.
        if (message.Length > 0)
        {
            // playerIndex indexes the current team's members and is also passed to ChatInfo as a
            // string.
            TeamMember member = MissionModel.Instance.CurrentTeam.Members[playerIndex];

            MessageToken msg = message[0];
            ChatInfo info = new ChatInfo(member.PlayerInfo.Id,
                member.PlayerInfo.Name, playerIndex.ToString(), member.PlayerInfo.AppeaMarkID);

            ChatController.Instance.FromServerShowMessage(msg.TokenType, msg.Content, info, MessageModel.TYPE.GROUP);

            if (m_StartOpen == false)
            {
                m_StartOpen = true;
                ChatLogController.Instance.OpenMiniGamePanel();
            }
        }
    }
    #endregion
}
