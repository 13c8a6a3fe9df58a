using UnityEngine;
using Solnelix;

namespace ZendeTra {
	/// <summary>
	/// ギフト送信の確認ポップアップ：はいで SendGiftInfo.OKAction、いいえで CancelAction
	/// </summary>
	public class SendGiftPopupController : CommonPopupController {

		public SendGiftInfo Info { get; private set; }

		public override void OnSet(object data) {
			Info = data as SendGiftInfo;
			m_Title.text = SR.GiftPopupSendGiftTitle;
			m_Content.text = SR.GiftPopupSendGiftMsg(Info.Profile != null ? Info.Profile.Name : string.Empty);
			m_YesButton.SetActive(true);
			m_NoButton.SetActive(true);
			m_YesCallback = Info.OKAction;
			m_NoCallback = Info.CancelAction;
		}
	}
}
