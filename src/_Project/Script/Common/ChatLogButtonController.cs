using UnityEngine;

/// <summary>
/// ミニゲーム中のチャットログを開くボタン
/// </summary>
public class ChatLogButtonController : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowMissionChat()
    {
        var log = ChatLogController.Instance;
        gameObject.SetActive(log != null && log.IsMissionChat && !log.IsShow);
    }

    public void OnClick()
    {
        if (ChatLogController.Instance != null)
        {
            ChatLogController.Instance.OpenMiniGamePanel();
        }
        Hide();
    }
}
