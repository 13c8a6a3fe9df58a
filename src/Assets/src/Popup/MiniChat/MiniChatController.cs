/*
 * Shows a slide-in banner with one chat line, either from polling the lobby's latest friend and
 * circle messages or from a direct TakeChat call. A single busy flag, m_PallingState, is shared by
 * both paths: while a banner is animating, polls only run their callback and TakeChat calls are
 * dropped. Each banner adds a text or image line under ContentRoot and fills it from the message.
 * TakeAnimation then slides the panel and line in and out, destroys the line, clears the flag and
 * hides the object. m_PollingFriendLastMessageTime keeps the timestamp of the last message
 * considered, from either source.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Candlelight;
using Candlelight.UI;
using Beltelio;
using UnityEngine;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

public class MiniChatController : MonoBehaviour {
    #region クラス変数
    public GameObject ContentRoot;
    public GameObject ChatImagePrefab;
    public GameObject ChatTextPrefab;
    #endregion

    #region プロパティ
    public static MiniChatController Instance { get; private set; }

    private bool m_PallingState;
    private UIAtlas m_AppealAtlas;
    /// <summary>
    /// A value of -1 means nothing has been seen yet; in that state a poll only records a baseline
    /// and shows nothing.
    /// </summary>
    private int m_PollingFriendLastMessageTime = -1;
    
    private UIPanel _UiPanel;
    public UIPanel UiPanel {
        get {
            // Uses Unity's object truth test, so the UIPanel is fetched once and then reused.
            if (_UiPanel) {
                return _UiPanel;
            }
            return _UiPanel = this.GetComponent<UIPanel>();
        }
    }
    #endregion

    #region イベント
    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake() {
        // Registers the singleton and hides the banner; the object is activated only while a line
        // is being shown.
        Instance = this;
        this.gameObject.SetActive(false);
    }
	#endregion

    #region プロパティ

	/// <summary>
	/// ミニチャットのポーリング 
	/// </summary>
    public void TakePolling(System.Action Callback = null) {
        // While a banner is busy the poll is skipped, but the callback still runs.
        if (m_PallingState) {
            if (Callback != null) Callback();
            return;
        }
        m_PallingState = true;
        MessageModel.Instance.GetLastMessage(MessageModel.PLACE.LOBBY).OnCompleted(op => {
            if (op.Success) {
                var response = op.Result;
                // A value of -1 marks a missing message in either slot; when both are missing,
                // nothing is shown.
                int FriendResKey = -1;
                int CircleResKey = -1;
                if (response.CircleLastMessage != null) {
                    CircleResKey = response.CircleLastMessage.Message.updated_at;
                }
                if (response.FriendLastMessage != null) {
                    FriendResKey = response.FriendLastMessage.Message.updated_at;
                }

                if (FriendResKey == -1 && CircleResKey == -1) {
                    m_PallingState = false;
                    if (Callback != null) Callback();
                    return;
                }
                // The newer of the two messages wins, and a tie goes to the circle message; e.g.
                // friend at 1700 and circle at 1650 picks the friend message.
                bool FriendCheck = FriendResKey > CircleResKey;
                if (FriendCheck) {
                    // A message is not shown when its time equals the stored one, it was posted by
                    // the current player, nothing had been seen yet, or the sender is an NG
                    // member; its time is still stored so later polls compare against it.
                    if (m_PollingFriendLastMessageTime == FriendResKey || response.FriendLastMessage.Message.user_id == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id
                        || m_PollingFriendLastMessageTime == -1 || ChatController.Instance.IsNGMember(response.FriendLastMessage.Message.user_id)) {
                        m_PollingFriendLastMessageTime = FriendResKey;
                        m_PallingState = false;
                        if (Callback != null) Callback();
                        return;
                    }
                    this.gameObject.SetActive(true);
                    Show(response.FriendLastMessage, ()=> {
                        m_PallingState = false;
                        this.gameObject.SetActive(false);
                    });
                    // The time is stored as soon as the banner starts; the busy flag is cleared
                    // only when the animation's callback runs.
                    m_PollingFriendLastMessageTime = FriendResKey;
                } else {
                    if (m_PollingFriendLastMessageTime == CircleResKey || response.CircleLastMessage.Message.user_id == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id 
                        || m_PollingFriendLastMessageTime == -1 || ChatController.Instance.IsNGMember(response.CircleLastMessage.Message.user_id)) {
                        m_PollingFriendLastMessageTime = CircleResKey;
                        m_PallingState = false;
                        if (Callback != null) Callback();
                        return;
                    }
                    this.gameObject.SetActive(true);
                    Show(response.CircleLastMessage, ()=>{
                        m_PallingState = false;
                        this.gameObject.SetActive(false);
                    });
                    m_PollingFriendLastMessageTime = CircleResKey;
                }
                // The callback runs as soon as the banner starts, not when it ends.
                if (Callback != null) Callback();
            } else {
                m_PallingState = false;
                if (Callback != null) Callback();
            }
        });
    }

    private void Show(PollingMessageData messageData, System.Action callback) {
        ChatController.Instance.SetNotice(true);

        // The thumbnail key is built from the sender's user id.
        string ThumbName = "chat_"+messageData.Message.user_id.ToString();
        
        if (GlobalUIController.Instance != null) {
            m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
        }
        ChatBaseLine chatLine = null;
        // Image messages use the image line prefab; every other type uses the text line.
        if (messageData.Message.message_type == (int)Solnelix.MiniGames.MessageTokenType.IMAGE) {
            GameObject ChatBase = NGUITools.AddChild(ContentRoot, ChatImagePrefab);
            chatLine = ChatBase.GetComponent<ChatImageLine>();
        } else {
            GameObject ChatBase = NGUITools.AddChild(ContentRoot, ChatTextPrefab);
            chatLine = ChatBase.GetComponent<ChatTextLine>();
        }

        chatLine.SetAppeal(m_AppealAtlas, messageData.User.PlayerInfo.AppeaMarkID);
        chatLine.SetAvatar(messageData.Message.user_id, ThumbName, messageData.User.Appearance, null, messageData.User);
        // updated_at is a Unix time, converted here and shown as month/day and hour:minute.
        DateTime time =  ServerTime.FromUnixTime(messageData.Message.updated_at);
        chatLine.SetName(messageData.User.PlayerInfo.Name);
        chatLine.SetDate(time.ToString("MM/dd"));
        chatLine.SetTime(time.ToString("H:mm"));
        chatLine.SetContent(messageData.Message.message_body);
        chatLine.MessageId = messageData.Message.id;
        StartCoroutine(TakeAnimation(chatLine.gameObject, callback));
    }

    public void TakeChat(Solnelix.MiniGames.MessageTokenType tokentype, string msg, ChatInfo info, Solnelix.Models.MyPageProfile profile) {
        // Dropped rather than queued while another banner is showing.
        if (m_PallingState) return;
        m_PallingState = true;

        string ThumbName = info.thumbName;

        if (GlobalUIController.Instance != null) {
            m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
        }
        ChatBaseLine chatLine = null;
        if (tokentype == Solnelix.MiniGames.MessageTokenType.IMAGE) {
            GameObject ChatBase = NGUITools.AddChild(ContentRoot, ChatImagePrefab);
            chatLine = ChatBase.GetComponent<ChatImageLine>();
        } else {
            GameObject ChatBase = NGUITools.AddChild(ContentRoot, ChatTextPrefab);
            chatLine = ChatBase.GetComponent<ChatTextLine>();
        }
        
        chatLine.SetAppeal(m_AppealAtlas, info.appeal);
        chatLine.SetAvatar(info.playerID, ThumbName, profile, null);
        // The line is stamped with the current server time rather than a message timestamp.
        DateTime time =  SessionContext.Current.ServerTime.Now;
        chatLine.SetName(info.playerName);
        chatLine.SetDate(time.ToString("MM/dd"));
        chatLine.SetTime(time.ToString("H:mm"));
        chatLine.SetContent(msg);
        chatLine.MessageId = -1;
        this.gameObject.SetActive(true);
        
        StartCoroutine(TakeAnimation(chatLine.gameObject, () => {
            m_PallingState = false;
            this.gameObject.SetActive(false);
        }));
    }

    private IEnumerator TakeAnimation(GameObject chatBase, System.Action callback = null) {
        // The panel starts one view height below and the line one view width to the right. The
        // steps are 0.2 s panel up, 0.5 s line in, a 2 s hold, 0.5 s line out to the left and 0.2
        // s panel down, about 3.4 s in all, each waiting for the one before.
        transform.localPosition = new Vector3(0.0f, - UiPanel.GetViewSize().y, 0);
        chatBase.transform.localPosition = new Vector3(UiPanel.GetViewSize().x, 0.0f, 0);
        yield return StartCoroutine(HOTween.To(transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0.0f)).Ease(EaseType.EaseOutSine).OnComplete(() => {
        })).WaitForCompletion());
        yield return StartCoroutine(HOTween.To(chatBase.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0.0f)).Ease(EaseType.EaseInOutSine).OnComplete(() => {
        })).WaitForCompletion());
        yield return new WaitForSeconds(2f);
        yield return StartCoroutine(HOTween.To(chatBase.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(- UiPanel.GetViewSize().x, 0.0f)).Ease(EaseType.EaseInOutSine).OnComplete(() => {
        })).WaitForCompletion());
        yield return StartCoroutine(HOTween.To(transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0.0f, - UiPanel.GetViewSize().y)).Ease(EaseType.EaseInOutSine).OnComplete(() => {
        })).WaitForCompletion());
        // The line is destroyed before the callback runs; in both callers that callback clears the
        // busy flag and hides the banner.
        DestroyImmediate(chatBase);
        if (callback != null) callback();
    }

    public void SetLastDate(int value) {
        // The stored time can only be raised, never lowered; any value above -1 also ends the
        // state in which the next poll just records a baseline.
        if (m_PollingFriendLastMessageTime < value) {
            m_PollingFriendLastMessageTime = value;
        }
    }

	#endregion
}
