/*
 * Serves as one cell in the avatar creation item lists. SetItem fills the icon from equipment or
 * avatar-parts data at 0.8 scale, and records the item's type and id. OnClick applies that choice
 * to the avatar when the avatar creation page is current. On any other page it opens an equipment
 * detail popup, and only equipment cells can do so. It then fires the parent scroll view's
 * drag-finished callback.
 */
using UnityEngine;
using Solnelix.Models;

namespace ZendeTra
{
	public class CAItemController : MonoBehaviour
	{
		[SerializeField]
		private EquipmentIconController m_IconController;

		[HideInInspector]
		public CAItemType ItemType;

		[HideInInspector]
		public int ItemId;

		private UIScrollView _uiScrollView;
		public UIScrollView UiScrollView
		{
			// The parent UIScrollView is looked up on first access and cached. The lookup repeats
			// while none is found.
			get { return _uiScrollView ? _uiScrollView : _uiScrollView = GetComponentInParent<UIScrollView>(); }
		}

		private EquipmentData m_Data;

		public void SetItem(EquipmentData data, CAItemType type)
		{
			m_IconController.Set(data);
			m_IconController.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			ItemType = type;
			ItemId = data.Id;

			m_Data = data;
		}

		public void SetItem(AvatarPartsData data, CAItemType type)
		{
			m_IconController.Set(data);
			m_IconController.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			ItemType = type;
			ItemId = data.Id;

			// Avatar parts keep no data, so tapping them outside the avatar creation page only
			// plays the sound and fires the scroll callback.
			m_Data = null;
		}

		public void OnClick()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");

			if (NavigationHelper.Instance.isCurrentType(typeof(CreateAvatarSceneController)))
			{
				CreateAvatarSceneController.Instance.SetAvatar(ItemType, ItemId);
			}
			else if (m_Data != null)
			{
				PopUp.CreateEquipmentDetailPopup(m_Data);
			}

			// A tap is reported to scroll view listeners as the end of a drag, the same way
			// CAPageDragController does.
			if (UiScrollView && UiScrollView.onDragFinished != null)
			{
				UiScrollView.onDragFinished();
			}
		}
	}
}
