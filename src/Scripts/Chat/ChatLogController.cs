using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// チャットログ：種類 (ルーム・個人・グループ・サークル) ごとの発言を覚え、選ばれた種類を並べて見せる
/// </summary>
public class ChatLogController : MonoBehaviour
{
    public static ChatLogController Instance { get; private set; }

    [SerializeField]
    private UITable m_Table;
    [SerializeField]
    private ChatTextLine m_TextLinePrefab;
    [SerializeField]
    private ChatImageLine m_ImageLinePrefab;
    [SerializeField]
    private int m_MaxLines = 50;

    private readonly Dictionary<MessageModel.TYPE, List<ChatLineData>> m_Lines = new Dictionary<MessageModel.TYPE, List<ChatLineData>>();
    private MessageModel.TYPE m_Type;

    public bool IsShow { get; private set; }
    public bool IsMissionChat { get; private set; }

    private void Awake()
    {
        Instance = this;
        m_TextLinePrefab.gameObject.SetActive(false);
        m_ImageLinePrefab.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private List<ChatLineData> GetLines(MessageModel.TYPE type)
    {
        List<ChatLineData> lines;
        if (!m_Lines.TryGetValue(type, out lines))
        {
            m_Lines[type] = lines = new List<ChatLineData>();
        }
        return lines;
    }

    public void Show(bool isShow, MessageModel.TYPE type)
    {
        IsShow = isShow;
        m_Type = IsMissionChat ? MessageModel.TYPE.GROUP : type;
        gameObject.SetActive(isShow);
        if (isShow)
        {
            Rebuild();
        }
    }

    public void Add(MessageModel.TYPE type, ChatLineData line)
    {
        var lines = GetLines(type);
        lines.Add(line);
        if (lines.Count > m_MaxLines)
        {
            lines.RemoveAt(0);
        }
        if (IsShow && type == m_Type)
        {
            Rebuild();
        }
    }

    public void Clear(MessageModel.TYPE type)
    {
        GetLines(type).Clear();
        if (IsShow && type == m_Type)
        {
            Rebuild();
        }
    }

    /// <summary>ミッション中はチームのグループチャットだけを出す</summary>
    public void SetMissionChat(bool isMission)
    {
        IsMissionChat = isMission;
        if (isMission)
        {
            Clear(MessageModel.TYPE.GROUP);
        }
        else if (IsShow)
        {
            Show(false, m_Type);
        }
    }

    public void OpenMiniGamePanel()
    {
        Show(true, MessageModel.TYPE.GROUP);
    }

    private void Rebuild()
    {
        var root = m_Table.transform;
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            Destroy(root.GetChild(i).gameObject);
            root.GetChild(i).parent = null;
        }
        UIAtlas appeal = GlobalUIController.Instance != null ? GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L) : null;
        foreach (var data in GetLines(m_Type))
        {
            ChatBaseLine prefab = data.IsText ? (ChatBaseLine)m_TextLinePrefab : m_ImageLinePrefab;
            GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab.gameObject);
            go.SetActive(true);
            ChatBaseLine line = go.GetComponent<ChatBaseLine>();
            line.SetNameBGColor(data.Index + 1);
            line.SetAppeal(appeal, data.Appeal);
            if (data.Appear == null)
            {
                line.SetAvatar(data.UserID, data.ThumbName, data.Profile, data.BasicInfo);
            }
            else
            {
                line.SetAvatar(data.UserID, data.ThumbName, data.Appear, data.Profile, data.BasicInfo);
            }
            line.SetLineBGColor(data.BGColor);
            line.SetName(data.Name);
            line.SetDate(data.Date);
            line.SetTime(data.Time);
            line.SetContent(data.Content);
            line.MessageId = data.MessageID;
            line.ShowLine();
        }
        m_Table.repositionNow = true;
    }
}
