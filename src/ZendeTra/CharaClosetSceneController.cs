using Beltelio;
using Beltelio.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// クローゼット画面（装備の一覧・装備変更・保護・売却）。ベース選択画面の基底でもある。
	/// </summary>
	public class CharaClosetSceneController : TorlaNorPage
	{
		public static new CharaClosetSceneController Instance { get; private set; }

		[SerializeField]
		protected ClosetTabController m_ClosetTabController;

		[SerializeField]
		protected AvatarController m_AvatarController;

		/// <summary>現在の装備セット</summary>
		public EquipmentSet CurrentEquipmentSet { get; protected set; }

		/// <summary>全ての装備セット（ID順）</summary>
		public List<EquipmentSet> CurrentEquipmentSets { get; protected set; }

		protected int m_LastEquipmentSetID;

		private bool m_OpenSoldOut;

		protected override void Initialize()
		{
			base.Initialize();
			Instance = this;
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			RefreshEquipmentSets();
			m_LastEquipmentSetID = CurrentEquipmentSet != null ? CurrentEquipmentSet.Id : 0;
			m_ClosetTabController.RefreshCurrmentEquipmentSetStatus();

			// 所持数オーバーのポップアップから売却のために来た場合
			m_OpenSoldOut = e.Parameter is bool && (bool)e.Parameter;
		}

		private void Start()
		{
			ChatController.Instance.Show(false);
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.Show(true);

			m_AvatarController.LoadAvatar(ProfileModel.Instance.CurrentPlayer.Avatar);

			var detail = ClosetItemDetailController.Instance;
			if (detail != null) {
				detail.EquipmentChangedEvent += OnEquipmentChanged;
				detail.UnEquipmentChangedEvent += OnUnEquipmentChanged;
				if (CurrentEquipmentSet != null) {
					detail.SetItemCard(CurrentEquipmentSet);
				}
				detail.Show(false, true);
			}
			if (SoldOutDetailController.Instance != null) {
				SoldOutDetailController.Instance.Show(m_OpenSoldOut, true);
			}

			IsBackEnable = true;
		}

		protected override void OnNavigatingFrom(NavigationCancelEventArgs e)
		{
			var detail = ClosetItemDetailController.Instance;
			if (detail != null) {
				detail.EquipmentChangedEvent -= OnEquipmentChanged;
				detail.UnEquipmentChangedEvent -= OnUnEquipmentChanged;
			}
		}

		private void RefreshEquipmentSets()
		{
			CurrentEquipmentSet = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet;
			CurrentEquipmentSets = ProfileModel.Instance.CurrentPlayer.EquipmentSets.OrderBy(s => s.Id).ToList();
		}

		/// <summary>
		/// 現在のセットで装備中か
		/// </summary>
		public bool IsCurrentSetEquipped(Equipment equipment)
		{
			return IsEquippedIn(CurrentEquipmentSet, equipment);
		}

		/// <summary>
		/// いずれかのセットで装備中か
		/// </summary>
		public bool IsAnyEquipmentSetEquipped(Equipment equipment)
		{
			return CurrentEquipmentSets != null && CurrentEquipmentSets.Any(s => IsEquippedIn(s, equipment));
		}

		private static bool IsEquippedIn(EquipmentSet set, Equipment equipment)
		{
			if (set == null || equipment == null) {
				return false;
			}
			return (set.HeadEquipment != null && set.HeadEquipment.Id == equipment.Id)
				|| (set.BodyEquipment != null && set.BodyEquipment.Id == equipment.Id)
				|| (set.FootEquipment != null && set.FootEquipment.Id == equipment.Id);
		}

		private void OnEquipmentChanged(Equipment lastEquipment, Equipment currEquipment)
		{
			ItemModel.Instance.Equip(CurrentEquipmentSet, currEquipment)
				.OnCompleted(op => AfterEquipChanged(op, () => m_ClosetTabController.EquipmentChanged(lastEquipment, currEquipment)));
		}

		private void OnUnEquipmentChanged(Equipment lastEquipment)
		{
			if (!IsCurrentSetEquipped(lastEquipment)) {
				return;
			}
			ItemModel.Instance.TakeOff(CurrentEquipmentSet, lastEquipment)
				.OnCompleted(op => AfterEquipChanged(op, () => m_ClosetTabController.UnEquipmentChanged(lastEquipment)));
		}

		private void AfterEquipChanged(Operation op, System.Action refreshList)
		{
			RefreshEquipmentSets();
			if (op.Success) {
				refreshList();
			} else {
				// サーバーに保存できなかったので表示を元に戻す
				m_AvatarController.LoadAvatar(ProfileModel.Instance.CurrentPlayer.Avatar);
				if (ClosetItemDetailController.Instance != null && CurrentEquipmentSet != null) {
					ClosetItemDetailController.Instance.SetItemCard(CurrentEquipmentSet);
				}
			}
		}

		/// <summary>
		/// 売却ボタン押下時処理
		/// </summary>
		public void OnSaleButtonTap()
		{
			if (SoldOutDetailController.Instance == null || SoldOutDetailController.Instance.IsShow) {
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			SoldOutDetailController.Instance.Show(true);
		}

		/// <summary>
		/// ソートボタン押下時処理
		/// </summary>
		public void OnSortButtonTap()
		{
			var list = m_ClosetTabController.CurrentList as ClosetListController;
			if (list != null) {
				PopUp.CreateAlertSortPopup(list.SortResult);
			}
		}
	}
}
