using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// コミュニケーション画面の新着：届いたフレンド申請と、フレンド・サークルの最新メッセージ
/// </summary>
public class ComuTopicController : MonoBehaviour
{
	[SerializeField]
	private UITable m_Table;
	[SerializeField]
	private UILabel m_LinePrefab;

	public List<ComuBaseLineData> Topics { get; private set; }

	public void Create()
	{
		Topics = new List<ComuBaseLineData>();
		m_LinePrefab.gameObject.SetActive(false);
		FriendModel.Instance.GetFriendRequestsAsync().OnCompleted(requests =>
		{
			if (requests.Success)
			{
				foreach (var profile in requests.Result)
				{
					Topics.Add(new ComuBaseLineData { UserName = profile.PlayerInfo.Name, Message = Solnelix.SR.FriendRequestConfirm, LineType = ComuLineType.FriendReq });
				}
			}
			MessageModel.Instance.GetLastMessage(MessageModel.PLACE.LOBBY).OnCompleted(last =>
			{
				if (last.Success && last.Result != null)
				{
					AddMessage(last.Result.FriendLastMessage);
					AddMessage(last.Result.CircleLastMessage);
				}
				Show();
			});
		});
	}

	private void AddMessage(PollingMessageData message)
	{
		if (message == null || message.User == null || ChatController.Instance.IsNGMember(message.Message.user_id))
		{
			return;
		}
		Topics.Add(new ComuBaseLineData { UserName = message.User.PlayerInfo.Name, Message = message.Message.message_body, LineType = ComuLineType.Message });
	}

	private void Show()
	{
		var root = m_Table.transform;
		for (int i = root.childCount - 1; i >= 0; i--)
		{
			var child = root.GetChild(i).gameObject;
			if (child != m_LinePrefab.gameObject)
			{
				Destroy(child);
			}
		}
		foreach (var topic in Topics)
		{
			GameObject line = NGUITools.AddChild(m_Table.gameObject, m_LinePrefab.gameObject);
			line.SetActive(true);
			line.GetComponent<UILabel>().text = topic.UserName + " : " + topic.Message;
		}
		m_Table.repositionNow = true;
	}
}
