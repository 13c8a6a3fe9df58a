using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using Solnelix.MiniGames;

/// <summary>
/// チャットの窓口：表示、宛先、メッセージの送受信、周りのプレイヤーとNGリスト、サークルチャット、スタンプ
/// </summary>
public class ChatController : MonoBehaviour
{
    [SerializeField]
    private ChatButtonController m_ChatButton;
    [SerializeField]
    private GameObject m_MiniGameButton;
    [SerializeField]
    private GameObject m_ChatPanel;
    [SerializeField]
    private ChatTabController m_ChatTab;
    [SerializeField]
    private GameObject m_TextBox;
    [SerializeField]
    private UIInput m_Input;
    [SerializeField]
    private Color m_MineColor = new Color(1f, 0.95f, 0.75f, 1f);
    [SerializeField]
    private Color m_PcColor = new Color(0.8f, 0.9f, 1f, 1f);
    [SerializeField]
    private Color m_NpcColor = Color.white;

    private static ChatController _instance;
    public static ChatController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ChatController)) as ChatController;
                if (_instance == null)
                {
                    GameObject o = new GameObject() { name = "ChatController" };
                    _instance = o.AddComponent<ChatController>();
                }
            }
            return _instance;
        }
    }

    private readonly Dictionary<int, string> m_Others = new Dictionary<int, string>();
    private readonly Dictionary<int, int> m_MemberAppeal = new Dictionary<int, int>();
    private readonly List<int> m_NGList = new List<int>();
    private readonly Dictionary<string, string> m_Motions = new Dictionary<string, string>();
    private List<PartnerData> m_Partners = new List<PartnerData>();
    private List<List<string>> m_TextContents;
    private List<List<string>> m_ImageContents;
    private ChatLogController m_Log;

    public bool IsOpen { get; private set; }
    public bool HasLog { get; set; }
    public bool HasTextBox { get; set; }
    public bool IsNotify { get; set; }
    public PartnerData TargetData { get; set; }
    private MessageModel.TYPE m_MessageType;
    public MessageModel.TYPE MessageType
    {
        get { return m_MessageType; }
        set
        {
            m_MessageType = value;
            if (m_Log != null && m_Log.IsShow)
            {
                m_Log.Show(true, value);
            }
        }
    }
    public string MissionRoomId { get; set; }
    public int MissionId { get; set; }
    public int LobbyRoomId { get; set; }
    public CharaInfo PlayerTag { get; set; }
    public Action<MessageTokenType, string> OnSendChatMessage { get; set; }

    /// <summary>折り返しで行頭に置かない文字</summary>
    public string GetWrapKeys
    {
        get { return TextUtils.kinsokuStr; }
    }

    public List<List<string>> textContents
    {
        get { return m_TextContents ?? (m_TextContents = LoadStamp("TextStamp", m_Motions)); }
    }

    public List<List<string>> imageContents
    {
        get { return m_ImageContents ?? (m_ImageContents = LoadStamp("ImageStamp", null)); }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        DontDestroyOnLoad(this);
        m_Log = ChatLogController.Instance;
        if (m_Log == null)
        {
            m_Log = new GameObject("ChatLog").AddComponent<ChatLogController>();
            m_Log.transform.SetParent(transform, false);
        }
        if (m_ChatPanel != null)
        {
            m_ChatPanel.SetActive(false);
        }
        if (m_MiniGameButton != null)
        {
            m_MiniGameButton.SetActive(false);
        }
        Show(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #region 表示
    public void Show(bool isShow)
    {
        if (!isShow && IsOpen)
        {
            CloseChat();
        }
        if (m_ChatButton != null)
        {
            m_ChatButton.gameObject.SetActive(isShow);
        }
    }

    public void SetShowDelay(bool isShow, float delay)
    {
        StartCoroutine(ShowDelay(isShow, delay));
    }

    private IEnumerator ShowDelay(bool isShow, float delay)
    {
        yield return new WaitForSeconds(delay);
        Show(isShow);
    }

    public void OnChatTap()
    {
        SoundManager.Instance.PlaySE(IsOpen ? "Sound/SE/se_btn_cancel" : "Sound/SE/se_btn_tap", 1f, false);
        OpenChat(!IsOpen);
    }

    public void CloseChat()
    {
        OpenChat(false);
    }

    /// <summary>開いているチャットを閉じ、入力を止める</summary>
    public void SwitchOff()
    {
        if (KeyboardPlugin.IsShow)
        {
            KeyboardPlugin.Hide();
        }
        CloseChat();
    }

    private void OpenChat(bool isOpen)
    {
        IsOpen = isOpen;
        if (m_ChatPanel != null)
        {
            m_ChatPanel.SetActive(isOpen);
        }
        if (m_TextBox != null)
        {
            m_TextBox.SetActive(isOpen && HasTextBox);
        }
        if (m_ChatTab != null && m_ChatTab.Tabs.Length > 0)
        {
            m_ChatTab.ShowContent(isOpen);
        }
        if (m_ChatButton != null)
        {
            m_ChatButton.OpenChat(isOpen, IsNotify);
        }
        if (m_Log != null)
        {
            m_Log.Show(isOpen && HasLog, MessageType);
        }
        if (isOpen)
        {
            SetNotice(false);
            RecvTargetChatMessage();
        }
    }

    public void SwitchMiniGameButton(bool isMiniGame)
    {
        if (m_MiniGameButton != null)
        {
            m_MiniGameButton.SetActive(isMiniGame);
        }
    }

    public void SetChatButtonPosition(Vector3 position)
    {
        if (m_ChatButton != null)
        {
            m_ChatButton.transform.localPosition = position;
        }
    }

    public void SetNotice(bool show)
    {
        if (m_ChatButton != null)
        {
            m_ChatButton.SetNotice(show);
        }
    }

    public Color GetChatThumbColor(CharaInfo.AvatarType type)
    {
        switch (type)
        {
            case CharaInfo.AvatarType.MINE:
                return m_MineColor;
            case CharaInfo.AvatarType.PC:
            case CharaInfo.AvatarType.UNKNOWN_LOGIN_PC:
                return m_PcColor;
            default:
                return m_NpcColor;
        }
    }
    #endregion

    #region 宛先
    public void SetTarget(PartnerData data)
    {
        MessageType = MessageModel.TYPE.PRIVATE;
        TargetData = data;
        if (m_ChatTab != null)
        {
            m_ChatTab.SetTarget(data);
        }
    }

    public void SetCircle()
    {
        MessageType = MessageModel.TYPE.CIRCLE;
        if (m_ChatTab != null)
        {
            m_ChatTab.SetCircle();
        }
    }

    /// <summary>フレンドの中から相手を探す</summary>
    public PartnerData SearchTarget(int playerId)
    {
        return m_Partners.FirstOrDefault(p => p.PlayerID == playerId);
    }

    private int CircleId
    {
        get
        {
            var player = ProfileModel.Instance.CurrentPlayer;
            return player != null ? player.BasicInfo.CircleId : 0;
        }
    }

    private int MyId
    {
        get { return SystemManager.Instance.CurrentProfileBasicInfo.Id; }
    }
    #endregion

    #region 送信
    /// <summary>テキストボックスの送信ボタン</summary>
    public void OnSendTap()
    {
        if (m_Input == null)
        {
            return;
        }
        string text = m_Input.value;
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return;
        }
        if (NGWordData.Check(text))
        {
            PopUp.CreateCommonPrompt("NGワード", "不適切な言葉が含まれています。");
            return;
        }
        m_Input.value = string.Empty;
        Send(MessageTokenType.Freeword, text);
    }

    public void OnTextStampTap()
    {
        PopUp.CreateTextStampPopup();
    }

    public void OnImageStampTap()
    {
        PopUp.CreateImageStampPopup();
    }

    /// <summary>スタンプ・定型文が選ばれた</summary>
    public void StampClick(MessageTokenType tokenType, string content)
    {
        Send(tokenType, content);
    }

    public void Send(MessageTokenType tokenType, string content)
    {
        var type = MessageType;
        if (type == MessageModel.TYPE.PRIVATE || type == MessageModel.TYPE.CIRCLE)
        {
            int target = type == MessageModel.TYPE.PRIVATE ? (TargetData != null ? TargetData.PlayerID : 0) : CircleId;
            if (target <= 0)
            {
                return;
            }
            MessageModel.Instance.PostMessage(type, target, (int)tokenType, content).OnCompleted(op => {
                if (op.Success)
                {
                    RecvTargetChatMessage();
                }
            });
            return;
        }
        if (OnSendChatMessage == null)
        {
            return;
        }
        OnSendChatMessage(tokenType, content);
        var info = new ChatInfo();
        if (PlayerTag != null)
        {
            PlayerTag.SetMessage(tokenType, content);
        }
        AddLine(type, MakeLine(tokenType, content, info, CharaInfo.AvatarType.MINE), false);
    }
    #endregion

    #region 受信
    /// <summary>ロビーの他プレイヤーからのメッセージ</summary>
    public void FromServerShowMessage(MessageTokenType tokenType, string content, ChatInfo info, MyPageProfile profile)
    {
        if (IsNGMember(info.playerID))
        {
            return;
        }
        var line = MakeLine(tokenType, content, info, CharaInfo.AvatarType.PC);
        line.Profile = profile;
        AddLine(MessageModel.TYPE.ROOM, line, true);
    }

    /// <summary>ミニゲームのチームメンバーからのメッセージ</summary>
    public void FromServerShowMessage(MessageTokenType tokenType, string content, ChatInfo info, MessageModel.TYPE type)
    {
        if (IsNGMember(info.playerID))
        {
            return;
        }
        int appeal;
        if (info.appeal == 0 && m_MemberAppeal.TryGetValue(info.index + 1, out appeal))
        {
            info.appeal = appeal;
        }
        var kind = info.playerID == MyId ? CharaInfo.AvatarType.MINE : CharaInfo.AvatarType.PC;
        AddLine(type, MakeLine(tokenType, content, info, kind), kind != CharaInfo.AvatarType.MINE);
    }

    /// <summary>個人・サークル宛のメッセージをサーバから読み直す</summary>
    public void RecvTargetChatMessage()
    {
        var type = MessageType;
        int target;
        if (type == MessageModel.TYPE.PRIVATE)
        {
            if (TargetData == null)
            {
                return;
            }
            target = TargetData.PlayerID;
        }
        else if (type == MessageModel.TYPE.CIRCLE)
        {
            target = CircleId;
            if (target <= 0)
            {
                return;
            }
        }
        else
        {
            return;
        }
        MessageModel.Instance.GetMessages(type, target).OnCompleted(op => {
            if (!op.Success || op.Result == null)
            {
                return;
            }
            if (m_Log != null)
            {
                m_Log.Clear(type);
            }
            foreach (var message in op.Result)
            {
                if (message.User == null || IsNGMember(message.Message.user_id))
                {
                    continue;
                }
                AddLine(type, MakeLine(message), false);
                if (MiniChatController.Instance != null)
                {
                    MiniChatController.Instance.SetLastDate(message.Message.updated_at);
                }
            }
        });
    }

    private ChatLineData MakeLine(MessageTokenType tokenType, string content, ChatInfo info, CharaInfo.AvatarType kind)
    {
        DateTime now = SessionContext.Current.ServerTime.Now;
        return new ChatLineData {
            MessageID = -1,
            UserID = info.playerID,
            IsPlayer = kind == CharaInfo.AvatarType.MINE,
            IsText = tokenType != MessageTokenType.Stamp && tokenType != MessageTokenType.IMAGE,
            Index = info.index,
            Appeal = info.appeal,
            ThumbName = info.thumbName,
            Name = info.playerName,
            Content = content,
            Date = now.ToString("MM/dd"),
            Time = now.ToString("H:mm"),
            BGColor = GetChatThumbColor(kind),
        };
    }

    private ChatLineData MakeLine(PollingMessageData message)
    {
        DateTime time = ServerTime.FromUnixTime(message.Message.updated_at);
        var kind = message.Message.user_id == MyId ? CharaInfo.AvatarType.MINE : CharaInfo.AvatarType.PC;
        var type = (MessageTokenType)message.Message.message_type;
        return new ChatLineData {
            MessageID = message.Message.id,
            UserID = message.Message.user_id,
            IsPlayer = kind == CharaInfo.AvatarType.MINE,
            IsText = type != MessageTokenType.Stamp && type != MessageTokenType.IMAGE,
            Appeal = message.User.PlayerInfo.AppeaMarkID,
            ThumbName = "chat_" + message.Message.user_id,
            Name = message.User.PlayerInfo.Name,
            Content = message.Message.message_body,
            Date = time.ToString("MM/dd"),
            Time = time.ToString("H:mm"),
            BGColor = GetChatThumbColor(kind),
            Appear = message.User.Appearance,
            BasicInfo = message.User,
        };
    }

    private void AddLine(MessageModel.TYPE type, ChatLineData line, bool fromOthers)
    {
        if (m_Log != null)
        {
            m_Log.Add(type, line);
        }
        if (!fromOthers)
        {
            return;
        }
        if (!IsOpen)
        {
            SetNotice(true);
        }
        if (ChatNotifyController.Instance != null && ChatNotifyController.Instance.gameObject.activeInHierarchy)
        {
            ChatNotifyController.Instance.AddNewLine(line, IsNotify && !IsOpen);
        }
    }

    public void CircleChatClear()
    {
        if (m_Log != null)
        {
            m_Log.Clear(MessageModel.TYPE.CIRCLE);
        }
        if (MessageType == MessageModel.TYPE.CIRCLE)
        {
            MessageType = MessageModel.TYPE.ROOM;
        }
    }

    public void SetMemberAppealMark(int index, int appealMarkId)
    {
        m_MemberAppeal[index] = appealMarkId;
    }
    #endregion

    #region 周りのプレイヤーとNGリスト
    public void AddOthers(MyPageProfile other, string thumbName)
    {
        m_Others[other.PlayerInfo.Id] = thumbName;
        RefreshPartners();
    }

    public void SubOthers(int playerId)
    {
        m_Others.Remove(playerId);
    }

    public void ClearOthers()
    {
        m_Others.Clear();
        RefreshPartners();
    }

    private void RefreshPartners()
    {
        MessageModel.Instance.GetFriendsAsync().OnCompleted(op => {
            if (!op.Success || op.Result == null)
            {
                return;
            }
            m_Partners = op.Result
                .Where(friend => !IsNGMember(friend.PlayerInfo.Id))
                .Select(friend => new PartnerData(friend, string.Empty, true, false) { ThumbName = "chat_" + friend.PlayerInfo.Id })
                .ToList();
        });
    }

    public bool IsNGMember(int playerId)
    {
        return m_NGList.Contains(playerId);
    }

    public void AddNGList(int playerId)
    {
        if (!m_NGList.Contains(playerId))
        {
            m_NGList.Add(playerId);
        }
        m_Partners.RemoveAll(p => p.PlayerID == playerId);
    }

    public void SubNGList(int playerId)
    {
        m_NGList.Remove(playerId);
    }

    /// <summary>サーバのNGリストを読み込む</summary>
    public void CreateNGList()
    {
        NGListModel.Instance.GetNGUserIDList().OnCompleted(op => {
            if (!op.Success || op.Result == null || op.Result.NgIDs == null)
            {
                return;
            }
            m_NGList.Clear();
            m_NGList.AddRange(op.Result.NgIDs);
        });
    }
    #endregion

    #region スタンプ
    public List<List<string>> LoadTextStamp()
    {
        return textContents;
    }

    /// <summary>定型文に付いたモーション名、無ければ null</summary>
    public string GetMotion(string text)
    {
        string motion;
        if (text == null || textContents.Count == 0 || !m_Motions.TryGetValue(text, out motion))
        {
            return null;
        }
        return motion;
    }

    /// <summary>1行が1タブ、「,」区切り。定型文は「文|モーション」でモーションを付けられる</summary>
    private static List<List<string>> LoadStamp(string path, Dictionary<string, string> motions)
    {
        var stamps = new List<List<string>>();
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            return stamps;
        }
        foreach (var line in asset.text.Split('\n'))
        {
            var items = new List<string>();
            foreach (var item in line.Trim().Split(','))
            {
                int bar = item.IndexOf('|');
                string text = bar > 0 ? item.Substring(0, bar) : item;
                if (bar > 0 && motions != null)
                {
                    motions[text] = item.Substring(bar + 1);
                }
                if (text.Length > 0)
                {
                    items.Add(text);
                }
            }
            if (items.Count > 0)
            {
                stamps.Add(items);
            }
        }
        return stamps;
    }
    #endregion
}
