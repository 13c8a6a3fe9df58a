/*
 * Drives one material icon that acts either as an entry in the material list or as one of the
 * power-up slots. Tapping a list entry takes one unit from its count and asks the slot controller
 * to place it in a free slot, which keeps a link back to that entry. Tapping a filled slot gives
 * the unit back to the linked entry, and the slot empties once its own count reaches zero.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PowerUpMaterialItemController : MaterialItemController {

	/// <summary>
	/// Length of the spend animation in seconds. The two 0.3-second waits in IUseItemAnim add up to
	/// it, and the slot controller builds AnimTime from it.
	/// </summary>
	public const float USE_TIME = 0.6f;

    [HideInInspector]
    public bool IsListItem;

    [SerializeField]
    private PowerUpMaterialSlotController m_SlotController;

    public int SlotIndex { get; private set; }
    public Solnelix.Models.CraftMaterial CurCraftMaterial { get; private set; }
    /// <summary>
    /// Set only on slot items: the list entry this slot was filled from. Its count is raised again
    /// when the slot is tapped.
    /// </summary>
    private PowerUpMaterialItemController m_Link;
    private Color m_Green = new Color(0.5019608f, 1f, 0.13333334f);

    public override void Init () {
        base.Init();

        Data = null;
        if (m_CountLabel.gameObject.activeSelf) {
            m_CountLabel.gameObject.SetActive(false);
        }
    }

    #region Anim
    public override void UseItemAnim () {
        m_MaterialIcon.alpha = 1f;
        m_CountLabel.gameObject.SetActive(false);

        StartCoroutine(IUseItemAnim());
    }

    IEnumerator IUseItemAnim () {
        // The item rises 120 units over USE_TIME. Halfway through, the icon tints and fades, and
        // at the end it snaps back down with a white, invisible icon.
        Vector3 position = transform.localPosition;
        position.y += 120;
        HOTween.To(transform, USE_TIME, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.3f);

        HOTween.To(m_MaterialIcon, 0.1f, new TweenParms().Prop("color", m_Green));
        HOTween.To(m_MaterialIcon, 0.3f, new TweenParms().Prop("alpha", 0.1f).Ease(EaseType.EaseInQuad));

        yield return new WaitForSeconds(0.3f);

        m_MaterialIcon.alpha = 0;
        m_MaterialIcon.color = Color.white;

        // position still holds the raised target, so subtracting 120 gives back the starting
        // position.
        position.y -= 120;
        transform.localPosition = position;

        // Leaves the item as an empty slot, so Data is null once the animation finishes.
        SlotMode();
    }

    #endregion

    /// <summary>
    /// Keeps the model for GetItemLinkRawData and wraps its id and amount as a craft-type item for
    /// the base SetData.
    /// </summary>
    public void SetData (Solnelix.Models.CraftMaterial data) {
        CurCraftMaterial = data;
        
        MaterialItemData itemData = new MaterialItemData {
            Id = data.Data.Id,
            Amount = data.Amount,
            Type = MaterialItemType.Craft
        };

        SetData(itemData);
    }

    public void SetItemLink (PowerUpMaterialItemController link) {
        m_Link = link;
    }

    public void SetMaterialIcon (bool isTouchable) {
        if(isTouchable) {
            m_MaterialIcon.color = Color.white;
        } else {
            m_MaterialIcon.color = Color.gray;
        }
    }

    /// <summary>
    /// Runs after SetMaterialIcon in the list refresh, so entries with nothing left stay gray even
    /// when the list is touchable.
    /// </summary>
    public void CheckItemAmount () {
        if (Data.Amount <= 0) {
            m_MaterialIcon.color = Color.gray;
        }
    }

    public Solnelix.Models.CraftMaterial GetItemLinkRawData () {
        // Slot controller reads this for each filled slot, so it returns the model of the list
        // entry this slot was filled from.
        return m_Link.CurCraftMaterial;
    }

    public void CountUp () {
        Data.Amount ++;
        m_MaterialIcon.color = Color.white;

        ApplyMaterialHave();
    }

    public void SetSlotIndex (int index) {
        SlotIndex = index;
    }

    public void SetSlotController (PowerUpMaterialSlotController slotController) {
        m_SlotController = slotController;
    }

    #region Function

    public void OnClick () {
        if (ZendeTra.PowerUpSceneController.Instance.IsPopup) {
            Debug.LogWarning("Can't Add. PowerUp");
            return;
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_select");

        // An empty slot opens the list instead of giving anything back.
        if(Data == null) {
            m_SlotController.OnClick();
        } else if (Data.Amount <= 0) {
            return;
        } else {
            if (IsListItem) {
                // CanAdd refuses once the preview reports a limit or every slot is full. The count
                // only drops when the add is allowed.
                if (m_SlotController.CanAdd(Data.Id) && Data.Amount > 0) {
                    Data.Amount --;
                    if(Data.Amount <= 0) {
                        m_MaterialIcon.color = Color.gray;
                    }
                    m_CountLabel.text = Data.Amount.ToString();
                    m_SlotController.AddMaterial(this);                    
                }
            } else {
                // The slot gives one unit back: the linked entry's model is removed from the
                // selection and the entry counts up.
                Data.Amount --;
                m_SlotController.RemoveMaterial(m_Link);
                m_Link.CountUp();
                if(Data.Amount <= 0) {
                    m_SlotController.ResetSlot(SlotIndex);
                } else {
                    m_CountLabel.text = Data.Amount.ToString();
                }

                // Tapping a slot always makes the list entries touchable again, undoing the
                // gray-out applied when every slot was full.
                ZendeTra.PowerUpSceneController.Instance.MaterialList.RefreshIcon(true);
                if (!ZendeTra.PowerUpSceneController.Instance.MaterialList.IsShow) {
                    ZendeTra.PowerUpSceneController.Instance.MaterialList.Show(true);
                }
            }
        }
    }

    public void SlotMode () {
        m_CountLabel.gameObject.SetActive(false);
        m_MaterialIcon.enabled = false;
        Data = null;
    }

    #endregion
}
