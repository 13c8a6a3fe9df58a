using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;

namespace ZendeTra {
	/// <summary>
	/// フレンド・フレンド申請の削除確認ポップアップ
	/// </summary>
	public class FriendDeletePopup : CommonPopupController {

		[SerializeField] private UILabel m_Names;

		public List<FriendDataBasic> Friends { get; private set; }
		public bool IsFriendDelete { get; private set; }

		public override void OnSet(object data) {
			var args = data as Dictionary<string, object>;
			Friends = args["friends"] as List<FriendDataBasic>;
			IsFriendDelete = (args["isFriendDelete"] as string) == "1";
			m_Title.text = SR.FriendPopupDeleteTitle;
			m_Content.text = IsFriendDelete ? SR.FriendDeletePopupMsg(Friends.Count) : SR.FriendRequestDeletePopupMsg(Friends.Count);
			m_Names.text = string.Join("\n", Friends.Select(f => f.UserName).ToArray());
			m_YesButton.SetActive(true);
			m_NoButton.SetActive(true);
			m_YesCallback = args["callback"] as Action;
		}
	}
}
