using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra {
	/// <summary>
	/// ギフトボックス：届いたギフトの一覧と、1件ずつ・まとめての受け取り
	/// </summary>
	public class GiftBoxPage : TorlaNorPage {

		[SerializeField] private GiftItemTableView m_Table;
		[SerializeField] private GameObject m_Empty;
		[SerializeField] private UIButton m_ReceiveAllButton;

		public GiftSource Source { get; private set; }
		public List<GiftBoxData> GiftDataList { get; private set; }

		protected override void Initialize() {
			base.Initialize();
			GiftDataList = new List<GiftBoxData>();
		}

		protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e) {
			base.OnNavigatedTo(e);
			Source = e.Parameter is int ? (GiftSource)(int)e.Parameter : GiftSource.None;
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.Show(true);
			Load();
		}

		public void Load() {
			GlobalUIController.Instance.EnableNaviShield(true);
			GiftModel.Instance.GetReceivedGiftsAsync(Source).OnCompleted(op => {
				GlobalUIController.Instance.EnableNaviShield(false);
				GiftDataList = op.Success ? op.Result.Select(ToData).ToList() : new List<GiftBoxData>();
				m_Empty.SetActive(GiftDataList.Count == 0);
				m_ReceiveAllButton.isEnabled = GiftDataList.Count > 0;
				m_Table.ReloadData(GiftDataList);
				foreach (var cell in m_Table.GetComponentsInChildren<UITableViewCell>()) {
					cell.onTouched = OnReceiveClick;
				}
			});
		}

		private static GiftBoxData ToData(Gift gift) {
			var type = ItemTypeData.GetItemData((int)gift.ItemType);
			var data = new GiftBoxData(type != null ? type.name : string.Empty, gift._itemId, gift.Amount, gift.ReceivedAt.ToString("yyyy/MM/dd"));
			data.gift = gift;
			return data;
		}

		public void OnReceiveClick(int rowIndex) {
			if (rowIndex < 0 || rowIndex >= GiftDataList.Count) {
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			var data = GiftDataList[rowIndex];
			GlobalUIController.Instance.EnableNaviShield(true);
			GiftModel.Instance.AcceptOneAsync(data.gift).OnCompleted(op => {
				GlobalUIController.Instance.EnableNaviShield(false);
				if (!op.Success) {
					PopUp.CreateCommonPrompt(SR.GiftBoxPopupItemLimitTitle, SR.GiftBoxPopupRecieveError);
					return;
				}
				PopUp.CreateGiftItemsReceivePopup(new List<GiftBoxData> { data }, Load);
			});
		}

		public void OnReceiveAllClick() {
			if (GiftDataList.Count == 0) {
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			var received = GiftDataList.ToList();
			GlobalUIController.Instance.EnableNaviShield(true);
			GiftModel.Instance.AcceptManyAsync(Source).OnCompleted(op => {
				GlobalUIController.Instance.EnableNaviShield(false);
				if (!op.Success) {
					PopUp.CreateCommonPrompt(SR.GiftBoxPopupItemLimitTitle, SR.GiftBoxPopupRecieveError);
					return;
				}
				PopUp.CreateGiftItemsReceivePopup(received, Load);
			});
		}
	}
}
