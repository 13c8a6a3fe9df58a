/*
 * Drives one bonus card with five stamp slots and an optional gift icon. Init sets how many stamps
 * are already shown and which icon widget displays the gift. AddNewStamp moves each new stamp from
 * a world position back to its slot with a staggered animation. It then shows the "get" label once
 * the card reaches five.
 */
using UnityEngine;
using Holoville.HOTween;

using Solnelix.Models;
public class QuotaBonusCardsController : MonoBehaviour {

	[SerializeField] private EquipmentIconController m_GiftIcon;
	[SerializeField] private MyRoomFurnitureIcon m_Furniture;
	
	[SerializeField] private UISprite m_ItemIcon;

	[SerializeField] private UISprite m_GetLabel;

	[SerializeField] private GoodStampController[] m_Stamps;
	
	
	/// <summary>
	/// Count of stamps shown, which is also the index of the next free slot.
	/// </summary>
	public int CurrentStamp { get; private set; }

	public void Init(int index, int currentHave, SchoolNewsItem gift = null) {

		CurrentStamp = currentHave;
		
		// Expects at least five stamp controllers; the first currentHave slots start visible.
		for (int i = 0; i < 5; i++) {
			m_Stamps[i].Enable(i < currentHave);
		}
		
		// gift
		if (gift != null) {
			// Equipment and room items use their own icon widgets, and all other types use the
			// plain sprite. Types not listed in the inner branches leave that sprite active but
			// unchanged.
			if (gift.ItemType == GameItemType.Equipment) {
				m_ItemIcon.gameObject.SetActive(false);
				m_GiftIcon.gameObject.SetActive(true);
				m_Furniture.gameObject.SetActive(false);
				var equipment = gift.GetItemData<EquipmentData>();
				m_GiftIcon.Set(equipment);
			} else if (gift.ItemType == GameItemType.RoomItem) {
				m_ItemIcon.gameObject.SetActive(false);
				m_GiftIcon.gameObject.SetActive(false);
				m_Furniture.gameObject.SetActive(true);
				var furniture = gift.GetItemData<FurnitureData>();
				m_Furniture.Set(furniture, false);
			} else {
				m_ItemIcon.gameObject.SetActive(true);
				m_GiftIcon.gameObject.SetActive(false);
				m_Furniture.gameObject.SetActive(false);
				if (gift.ItemType == GameItemType.Coin || gift.ItemType == GameItemType.Diamond || gift.ItemType == GameItemType.FriendPoint || gift.ItemType == GameItemType.SkillRecovertyItem || gift.ItemType == GameItemType.StaminaRecoveryItem || gift.ItemType == GameItemType.YCoupon) {
					Utilities.SetGiftIconExceptEquipment(m_ItemIcon, gift.ItemType, null);
				} else if (gift.ItemType == GameItemType.PaintPiece) {
					var paintPiece = gift.GetItemData<PaintPieceData>();
					Utilities.SetGiftIconExceptEquipment(m_ItemIcon, gift.ItemType, paintPiece);
				} else if (gift.ItemType == GameItemType.EvolutionMaterial) {
					var evolutionMaterial = gift.GetItemData<EvolutionMaterialData>();
					Utilities.SetGiftIconExceptEquipment(m_ItemIcon, gift.ItemType, evolutionMaterial);
				} else if (gift.ItemType == GameItemType.CraftMaterial) {
					var craftMaterial = gift.GetItemData<CraftMaterialData>();
					Utilities.SetGiftIconExceptEquipment(m_ItemIcon, gift.ItemType, craftMaterial);
				}
			}
		} else {
			m_GiftIcon.gameObject.SetActive(false);
			m_ItemIcon.gameObject.SetActive(false);
			m_Furniture.gameObject.SetActive(false);
		}
		m_GetLabel.enabled = false;

		UIPanel panel = GetComponent<UIPanel>();
		// Each later card gets a higher panel depth, so the second card draws above the first.
		panel.depth = 7 + index;
	}
	
	public void Show() {
		GetComponent<Animation>().Play();
	}

	public void ShowGift() {
		Transform trans = m_GetLabel.transform;
		trans.localScale = new Vector3(2, 2, 1);
		m_GetLabel.enabled = true;
		HOTween.To(trans, 0.3f,
			new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Adding stamps is all or nothing. With 3 stamps, two new ones fill slots 3 and 4 and total 5.
	/// With 4 stamps, two new ones would total 6, so it returns false and changes nothing.
	/// </summary>
	public bool AddNewStamp(params Vector3[] stampPositions) {
		int nextStamp = CurrentStamp + stampPositions.Length;
		if (nextStamp < 6) {
			for (int i = 0; i < stampPositions.Length; i++) {
				// SetGlobalPosition records the slot's local position before moving it, so the
				// stamp animation can tween back to that slot.
				m_Stamps[CurrentStamp].SetGlobalPosition(stampPositions[i]);
				m_Stamps[CurrentStamp].ShowGetStampAnim(i*0.2f);
				CurrentStamp++;
			}

			if (nextStamp == 5) {
				// Shows the gift label after the stamps have begun their animation.
				Invoke("ShowGift", 0.35f);
			}

			return true;
		}
		return false;
	}

	private void OnDestroy() {
		m_ItemIcon.atlas = null;
	}
}
