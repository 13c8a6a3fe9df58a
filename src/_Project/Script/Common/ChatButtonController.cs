/*
 * Footer chat button. A tap first closes an open keyboard and stops there; otherwise it hides
 * popups and the chat-log button and passes the tap to ChatController. OpenChat swaps the button
 * sprite between its open and closed states. It also moves the chat-log background and foreground
 * 10 depth units down when opening and back up when closing.
 */
using UnityEngine;

public class ChatButtonController : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Foreground;
	[SerializeField]
	private UISprite m_ChatLogBG;
	[SerializeField]
	private UISprite m_ChatLogFG;
    [SerializeField]
    private ChatLogButtonController m_ChatLogButton;

    [SerializeField]
    private GameObject m_Notice;

    /// <summary>
    /// チャット開いてるのか
    /// </summary>
    public bool IsOpen { get; private set; }

    public void OnClick()
    {
        if (KeyboardPlugin.IsShow)
        {
            // キーボードを閉じる
            KeyboardPlugin.Hide();
            return;
        }
        GlobalUIController.Instance.HideAllPopup();
        
        m_ChatLogButton.Hide();

        ChatController.Instance.OnChatTap();
    }

    public void OpenChat(bool isOpen, bool notify)
    {
        // IsOpen is set even when the chat-log button is missing and nothing else changes.
        IsOpen = isOpen;

        if (m_ChatLogButton == null)
        {
            return;
        }

        if (isOpen)
        {
			// notify selects the btn_chat_back sprite; otherwise footer_btn_back is used.
			if (notify) {
				var button = GetComponent<UIButton> ();
				if (button != null)
					button.normalSprite = "btn_chat_back";
				if (m_Foreground != null) {
					m_Foreground.spriteName = "btn_chat_back";
				}
			} else {
				var button = GetComponent<UIButton> ();
				if (button != null)
					button.normalSprite = "footer_btn_back";
				if (m_Foreground != null) {
					m_Foreground.spriteName = "footer_btn_back";
				}
			}

            ChatController.Instance.HasLog = true;
            m_ChatLogButton.ShowMissionChat();
            // The 10-unit depth shifts come in pairs, so open and close calls must alternate or
            // the depths drift by 10 each time.
            m_ChatLogBG.depth -= 10;
            m_ChatLogFG.depth -= 10;
        }
        else
        {
            var button = GetComponent<UIButton>();
            if (button != null)
                button.normalSprite = "btn_chat";
			if (m_Foreground != null) {
				m_Foreground.spriteName = "btn_chat";
			}
            m_ChatLogBG.depth += 10;
            m_ChatLogFG.depth += 10;
        }
    }

    public void SetNotice(bool show)
    {
        if (m_Notice != null)
        {
            m_Notice.SetActive(show);
        }
    }
}
