/*
 * Shows incoming chat messages as a short stack of sliding notification lines, taking text and
 * image lines from two pools of five prefab instances that Preload creates. A line that arrives
 * while another is still sliding in waits in a queue. The slide-in sequence's last callback clears
 * the busy flag and pulls the next waiting line, so lines appear one at a time in arrival order.
 * When the stack is full, the oldest line goes back to its pool. Three seconds after the last
 * queued line lands, every line is removed one by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ChatNotifyController : MonoBehaviour
{

    /* Public attribute */

    public static ChatNotifyController Instance { get; private set; }

    /// <summary>
    /// Upper bound on lines on screen; AddNewLine evicts m_ActiveLines[0] when the count reaches
    /// it.
    /// </summary>
    public int MaxMessageShown = 3;

    /* Private attribute */

    [SerializeField]
    private GameObject m_ActiveParent;

    [SerializeField]
    private GameObject m_InactiveParent;

    [SerializeField]
    private GameObject m_ImageLinePrefab;

    [SerializeField]
    private GameObject m_TextLinePrefab;

    /// <summary>
    /// Lines received while m_IsBusy is true; NextWaitingLine drains one per finished slide-in, and
    /// Hide clears the queue.
    /// </summary>
    private Queue<ChatLineData> m_WaitLineQueue;

    private Queue<ChatTextLine> m_TextLines;

    private Queue<ChatImageLine> m_ImageLines;

    /// <summary>
    /// On-screen lines, oldest at index 0; DeactiveLine always removes index 0.
    /// </summary>
    private List<ChatBaseLine> m_ActiveLines;

    /// <summary>
    /// True from the start of a slide-in until that sequence's callback runs.
    /// </summary>
    private bool m_IsBusy;

    private Sequence m_NewLineSeq;

    /// <summary>
    /// Auto-hide timer; it restarts for each line when no backlog remains and is paused while one
    /// does.
    /// </summary>
    private Sequence m_HideSeq;

    private UIAtlas m_AppealAtlas;

    /* Private method */

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        m_IsBusy = false;

        m_WaitLineQueue = new Queue<ChatLineData>();

        m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);

        // The pools must exist before AddNewLine runs, because it dequeues from them.
        Preload();
    }

    /// <summary>
    /// Show the chat notifier
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        // Reset here because Hide can kill the slide-in sequence before its callback clears the
        // flag.
        m_IsBusy = false;
    }

    /// <summary>
    /// Hide the chat notifier
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        if (m_NewLineSeq != null)
        {
            // Killing the sequence also drops its callback, so no waiting line is pulled after
            // hiding.
            m_NewLineSeq.Kill();
        }
        m_WaitLineQueue.Clear();
        DeactiveAll();
    }

    public void Preload()
    {
        int count = 5;

        m_TextLines = new Queue<ChatTextLine>();
        m_ImageLines = new Queue<ChatImageLine>();
        m_ActiveLines = new List<ChatBaseLine>();
        // Five lines of each kind; Queue.Dequeue in AddNewLine throws if a kind has none left in
        // its queue.
        for (int i = 0; i < count; i++)
        {
            GameObject textLine = NGUITools.AddChild(m_InactiveParent, m_TextLinePrefab);
            ChatTextLine textLineScript = textLine.GetComponent<ChatTextLine>();
            m_TextLines.Enqueue(textLineScript);
            textLine.SetActive(false);
        }

        for (int i = 0; i < count; i++)
        {
            GameObject imageLine = NGUITools.AddChild(m_InactiveParent, m_ImageLinePrefab);
            ChatImageLine imageLineScript = imageLine.GetComponent<ChatImageLine>();
            m_ImageLines.Enqueue(imageLineScript);
            imageLine.SetActive(false);
        }
    }

    /// <summary>
    /// Create a new chat line in the notifier
    /// </summary>
    /// <param name="chatLine">Chat line.</param>
    public void AddNewLine(ChatLineData chatLine, bool isNotify)
    {
        // Lines not flagged for notification are ignored.
        if (isNotify)
        {
            if (m_IsBusy)
            {
                m_WaitLineQueue.Enqueue(chatLine);
            }
            else
            {
                AddNewLine(chatLine);
            }
        }
    }

    private void AddNewLine(ChatLineData lineData)
    {
        // Fetched again here when the lookup in Start returned null.
        if (m_AppealAtlas == null)
        {
            m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
        }
        m_IsBusy = true;
        // With a full stack, the oldest line returns to its pool first, so the new line can reuse
        // it.
        if (m_ActiveLines.Count == MaxMessageShown)
        {
            DeactiveLine(m_ActiveLines[0]);
        }

        ChatBaseLine newLine;
        if (lineData.IsText)
        {
            newLine = m_TextLines.Dequeue();
        }
        else
        {
            newLine = m_ImageLines.Dequeue();
        }
        Transform newLineTransform = newLine.transform;
        newLineTransform.parent = m_ActiveParent.transform;
        // The line starts 300 units left of the origin and is tweened to zero below.
        newLineTransform.localPosition = new Vector3(-300f, 0f, 0f);
        newLine.gameObject.SetActive(true);
        newLine.ShowLine();
        newLine.SetNameBGColor(lineData.Index + 1);
        newLine.SetAppeal(m_AppealAtlas, lineData.Appeal);
        // Without an appearance, the overload that takes only profile data is used.
        if (lineData.Appear == null)
        {
            newLine.SetAvatar(lineData.UserID, lineData.ThumbName, lineData.Profile, lineData.BasicInfo);
        }
        else
        {
            newLine.SetAvatar(lineData.UserID, lineData.ThumbName, lineData.Appear, lineData.Profile, lineData.BasicInfo);
        }

        newLine.SetLineBGColor(lineData.BGColor);
        newLine.SetContent(lineData.Content);
        newLine.SetName(lineData.Name);
        newLine.ShowTime(false);

        // Older lines move up by a gap chosen from the newest active line, whatever the new line's
        // kind: 50 after a text line, 115 after an image line. Their x is also tweened to 0.
        // Example: a previous image line at y 0 rises to y 115 over 0.3 s.
        if (m_ActiveLines.Count > 0)
        {
            int heightBetweenLine;
            int indexOfLastLine = m_ActiveLines.Count - 1;
            if (newLine is ChatTextLine)
            {
                if (m_ActiveLines[indexOfLastLine] is ChatTextLine)
                {
                    heightBetweenLine = 50;
                }
                else
                {
                    heightBetweenLine = 115;
                }
            }
            else
            {
                if (m_ActiveLines[indexOfLastLine] is ChatTextLine)
                {
                    heightBetweenLine = 50;
                }
                else
                {
                    heightBetweenLine = 115;
                }
            }
            for (int i = 0; i < m_ActiveLines.Count; i++)
            {
                Vector3 lineLocalPos = m_ActiveLines[i].transform.localPosition;
                lineLocalPos.x = 0f;
                lineLocalPos.y += heightBetweenLine;
                HOTween.To(m_ActiveLines[i].transform, 0.3f, new TweenParms().Prop("localPosition", lineLocalPos));
            }
        }
        // With no backlog, the 3 s hide timer restarts; otherwise it is paused so lines stay up
        // until the queue is drained.
        if (m_WaitLineQueue.Count == 0)
        {
            CreateHideSeq();
        }
        else
        {
            m_HideSeq.Pause();
        }

        m_NewLineSeq = new Sequence();
        if (m_ActiveLines.Count > 0)
        {
            // A short delay lets the older lines start rising before the new one slides in.
            m_NewLineSeq.AppendInterval(0.15f);
        }
        m_NewLineSeq.Append(HOTween.To(newLine.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero)));
        m_NewLineSeq.AppendCallback(delegate
        {
            m_IsBusy = false;
            NextWaitingLine();
        });
        m_NewLineSeq.Play();

        // Added after the spacing loop so that the loop moves only the older lines.
        m_ActiveLines.Add(newLine);
    }

    private void NextWaitingLine()
    {
        if(m_WaitLineQueue.Count == 0)
        {
            return;
        }
        ChatLineData nextLine = m_WaitLineQueue.Dequeue();
        AddNewLine(nextLine);
    }

    /// <summary>
    /// Removes lines oldest first, 0.2 s apart, working from a snapshot of the list. Each callback
    /// checks that its line is still at the front, because an eviction in AddNewLine may have
    /// removed it in the meantime. Example: lines A, B and C go at 0, 0.2 and 0.4 s.
    /// </summary>
    private void DeactiveAll()
    {
        Sequence s = new Sequence();
        List<ChatBaseLine> lines = new List<ChatBaseLine>(m_ActiveLines);
        for (int i = 0; i < lines.Count; i++)
        {
            ChatBaseLine line = lines[i];
            s.AppendCallback(delegate
            {
                if (m_ActiveLines.Count > 0 && m_ActiveLines[0] == line)
                {
                    DeactiveLine(line);
                }
            });
            s.AppendInterval(0.2f);
        }
        s.Play();
    }

    /// <summary>
    /// Callers pass m_ActiveLines[0], since removal is by position. The line is back in its pool at
    /// once, but it is reparented and disabled only when HideLine's callback runs. HOTween.Kill
    /// stops any rise tween still moving it.
    /// </summary>
    private void DeactiveLine(ChatBaseLine baseLine)
    {
        if (baseLine is ChatImageLine)
        {
            m_ImageLines.Enqueue(baseLine as ChatImageLine);
        }
        else
        {
            m_TextLines.Enqueue(baseLine as ChatTextLine);
        }
        m_ActiveLines.RemoveAt(0);
        HOTween.Kill(baseLine.transform);
        baseLine.HideLine(delegate
            {
                baseLine.transform.parent = m_InactiveParent.transform;
                baseLine.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// Kills any earlier timer so that only the latest 3 s countdown triggers DeactiveAll.
    /// </summary>
    private void CreateHideSeq()
    {
        if (m_HideSeq != null)
        {
            m_HideSeq.Kill();
        }
        m_HideSeq = new Sequence();
        m_HideSeq.AppendInterval(3f);
        m_HideSeq.AppendCallback(delegate
            {
                DeactiveAll();
            });
        m_HideSeq.Play();
    }
}
