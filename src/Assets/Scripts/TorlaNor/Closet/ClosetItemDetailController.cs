/*
 * Drives the closet detail panel for one piece of equipment. SetItem loads an Equipment into the
 * panel and sets which buttons are shown, enabled or greyed, and Show slides the panel in or out.
 * The tap handlers act on that stored equipment: they update the avatar and the three slot cards
 * (index 0 head, 1 body, 2 foot), report the change through events and close the panel. A shared
 * ButtonGuard flag blocks repeat taps on the power-up, evolution and sale actions. SetItem must
 * run before any tap handler, since they read m_CurrentEquipment directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Solnelix;
using Solnelix.Models;
using ZendeTra;

public class ClosetItemDetailController : MonoBehaviour
{
    public delegate void ProtectStatusChangedHandler (int equipmentID, bool isProtected);

    public delegate void EquipmentChangedHandler(Equipment lastEquipment, Equipment currEquipment);

    public delegate void SoldOutHandler();

    public delegate void UnEquipmentChangedHandler(Equipment lastEquipment);

    /// <summary>
    /// Awake sets this to the most recently awakened component, so other closet code reaches the
    /// panel statically.
    /// </summary>
    public static ClosetItemDetailController Instance { get; private set; }

    public event ProtectStatusChangedHandler ProtectStatusChangedEvent;

    public event EquipmentChangedHandler EquipmentChangedEvent;

    public event UnEquipmentChangedHandler UnEquipmentChangedEvent;

    public event SoldOutHandler SoldOutEvent; 

    [SerializeField] AvatarController m_AvatarController;

    /// <summary>
    /// Slot cards for the equipped set, indexed by type: 0 head, 1 body, 2 foot, as the tap
    /// handlers and SetItemCard use them.
    /// </summary>
    [SerializeField] ClosetItemDisplayController[] m_ItemCard;

    /// <summary>
    /// Card that shows the equipment passed to SetItem.
    /// </summary>
    [SerializeField] ClosetItemDisplayController m_SelectingItem;

    [HideInInspector] public bool IsShow;

    Equipment m_CurrentEquipment;

    [SerializeField] UIToggle m_ProtectedToggle;
    [SerializeField] UIButton m_EquipmentButton;
    [SerializeField] UIButton m_UnEquipmentButton;
    [SerializeField] UIButton m_SaleButton;
    [SerializeField] UILabel m_UseNumberLabel;
    [SerializeField] UIButton m_PowerUpButton;
    [SerializeField] UIButton m_EvolButton;

    [SerializeField] UIProgressBar m_Exp;

    [SerializeField] SkillStatusPlusController m_SkillStatusPlusController;

    [SerializeField] GameObject m_Cursor;

    /// <summary>
    /// Set by the power-up, evolution and sale taps so that further taps are ignored. Only the sell
    /// flow clears it, either when the popup is dismissed or when the sale request completes.
    /// </summary>
    bool ButtonGuard;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The toggle's click is routed to OnClick, so the stored flag is changed through ItemModel
        // first and the toggle is then set from the result in protectChanged.
        UIEventListener.Get(m_ProtectedToggle.gameObject).onClick = OnClick;
    }

    #region Unity for UI
    public void OnCloseTap()
    {
        // Hiding the panel brings back the cursor that Show(true) deactivated.
        Show(false);
        if(m_Cursor != null)
        {
            m_Cursor.SetActive(true);
        }
    }

    public void OnPowerUpTap()
    {
        if (ButtonGuard)
        {
            return;
        }
        ButtonGuard = true;
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        // The current equipment is passed as the navigation argument to the target scene.
        NavigationHelper.Instance.Navigate(typeof(PowerUpSceneController), m_CurrentEquipment);
    }

    public void OnEvolTap()
    {
        if (ButtonGuard)
        {
            return;
        }
        ButtonGuard = true;
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        NavigationHelper.Instance.Navigate(typeof(EvolutionSceneController), m_CurrentEquipment);
    }

    public void OnUnEquipTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        // Each known slot gets a fixed default id on the avatar, and its card is cleared. A type
        // outside these three changes nothing here, but it still raises the event and closes the
        // panel.
        switch(m_CurrentEquipment.Data.Type)
        {
            case EquipmentType.Head:
                m_AvatarController.SetHeadEquipment(0, HairVisibility.Visible);
                m_ItemCard[0].SetInfor(null);
                break;
            case EquipmentType.Body:
                m_AvatarController.SetBodyEquipment(310000, (int)BottomVisibility.Visible);
                m_ItemCard[1].SetInfor(null);
                break;
            case EquipmentType.Foot:
                m_AvatarController.SetFootEquipment(410000);
                m_ItemCard[2].SetInfor(null);
                break;
        }

        if(UnEquipmentChangedEvent != null)
        {
            UnEquipmentChangedEvent(m_CurrentEquipment);
        }

        Show(false);
    }

    public void OnEquipTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        // Stays null for an unlisted type, or when the slot card held nothing, so listeners can
        // receive null as the previous equipment.
        Equipment lastEquipment = null;
        switch(m_CurrentEquipment.Data.Type)
        {
            case EquipmentType.Head:
                m_AvatarController.SetHeadEquipment(m_CurrentEquipment.Data.Id, m_CurrentEquipment.Data.HairVisibility);
                // The card's old equipment is read before SetInfor overwrites it, so listeners get
                // both the previous and the new item.
                lastEquipment = m_ItemCard[0].CurrentEquipment;
                m_ItemCard[0].SetInfor(m_CurrentEquipment);
                break;
            case EquipmentType.Body:
                m_AvatarController.SetBodyEquipment(m_CurrentEquipment.Data.Id, m_CurrentEquipment.Data.Bottoms);
                lastEquipment = m_ItemCard[1].CurrentEquipment;
                m_ItemCard[1].SetInfor(m_CurrentEquipment);
                break;
            case EquipmentType.Foot:
                m_AvatarController.SetFootEquipment(m_CurrentEquipment.Data.Id);
                lastEquipment = m_ItemCard[2].CurrentEquipment;
                m_ItemCard[2].SetInfor(m_CurrentEquipment);
                break;
        }

        if(EquipmentChangedEvent != null)
        {
            EquipmentChangedEvent(lastEquipment, m_CurrentEquipment);
        }

        Show(false);
    }

    public void OnSaleTap()
    {
        if (ButtonGuard)
        {
            return;
        }
        ButtonGuard = true;

        // Confirming in the popup calls OnSoldButtonClick. The other callback only releases the
        // guard, so a cancelled sale accepts taps again.
        PopUp.CreateClosetSellSinglePopup(m_CurrentEquipment.Id,
                                                                      OnSoldButtonClick,
                                                                         () =>
                                                                         {
                                                                             ButtonGuard = false;
                                                                         }
        );
    }

    void OnSoldButtonClick()
    {
        // SellEquipments takes a list, so the single item is wrapped in a one-element list.
        var sellEquipmentIds = new List<Equipment>(1);
        sellEquipmentIds.Add(m_CurrentEquipment);
        // The continuation releases the guard. The coin refresh and the confirmation prompt run
        // only when something subscribes to SoldOutEvent.
        ItemModel.Instance.SellEquipments(sellEquipmentIds).ContinueWith(_ =>
        {
            ButtonGuard = false;
            if (SoldOutEvent != null)
            {
                SoldOutEvent();
                GlobalUIController.Instance.UpdateCoin();
                 
                PopUp.CreateCommonPrompt(SR.ClosetSoldConfirmTitle,
                    SR.ClosetSoldConfirmMsg,
                    OnOkClick);

            }
        });
    }

    /// <summary>
    /// Pressing OK on the sale confirmation prompt closes the panel.
    /// </summary>
    void OnOkClick()
    {
        Show(false);
    }
    #endregion

    /// <summary>
    /// Loads the given equipment into the panel. Equipment must be non-null, because its fields and
    /// Data are read without checks.
    /// </summary>
    public void SetItem(Equipment equipment)
    {
        m_CurrentEquipment = equipment;
        m_SelectingItem.SetInfor(m_CurrentEquipment);
        m_ProtectedToggle.value = equipment.IsProtected;
        // The use-count label appears only for a positive MaxUseInAGame; zero or a negative value
        // hides it.
        if(equipment.Data.SkillData.MaxUseInAGame > 0)
        {
            m_UseNumberLabel.text = equipment.Data.SkillData.MaxUseInAGame.ToString();
            m_UseNumberLabel.gameObject.SetActive(true);
        }
        else
        {
            m_UseNumberLabel.gameObject.SetActive(false);
        }

        var avatarStatus = new AvatarStatusController.AvatarStatus()
        {
            HP = equipment.HitPoint,
            Technic = equipment.Technique,
            Power = equipment.Power,
            Luck = equipment.Luck
        };

        if (m_Exp != null)
        {
            // When the level's max experience is zero, the fixed divisor 100000 is used in its
            // place, which avoids dividing by zero.
            if (equipment.CurrentLevelMaxExperience == 0)
            {
                m_Exp.value = equipment.CurrentExperience / 100000;
            }
            else
            {
                m_Exp.value = equipment.CurrentExperience / equipment.CurrentLevelMaxExperience;
            }
        }

        m_SkillStatusPlusController.SetStatus(avatarStatus);

        // isEquipped picks whether equip or unequip is visible. anyEquipmentSelected, the wider
        // check across sets, also blocks selling below.
        bool isEquipped = CharaClosetSceneController.Instance.IsCurrentSetEquipped(equipment);
        bool anyEquipmentSelected = CharaClosetSceneController.Instance.IsAnyEquipmentSetEquipped(equipment);
        if (isEquipped)
        {
            m_UnEquipmentButton.gameObject.SetActive(true);
            m_EquipmentButton.gameObject.SetActive(false);
        }
        else
        {
            m_UnEquipmentButton.gameObject.SetActive(false);
            m_EquipmentButton.gameObject.SetActive(true);
        }

        // Sale is disabled and greyed when the item is protected, belongs to any equipped set, the
        // sold-out detail panel is open, or the tutorial is running.
        if (equipment.IsProtected || anyEquipmentSelected || SoldOutDetailController.Instance.IsShow || (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING))
        {
            m_SaleButton.enabled = false;
            m_SaleButton.defaultColor = Color.gray;
        }
        else
        {
            m_SaleButton.enabled = true;
            m_SaleButton.ResetDefaultColor();
        }

        // Power-up is greyed at max level or during the tutorial. For example, level 10 with
        // MaxLevel 10 disables it.
        if (equipment.Level >= equipment.Data.MaxLevel || (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING))
        {
            m_PowerUpButton.enabled = false;
            m_PowerUpButton.defaultColor = Color.gray;
        }
        else
        {
            m_PowerUpButton.enabled = true;
            m_PowerUpButton.ResetDefaultColor();
        }

        // Evolution is offered only when ItemModel returns evolution data for this equipment and
        // the tutorial is not running.
        EvolutionData evolutionData = ItemModel.Instance.GetEvolutionData(equipment);
        if(evolutionData == null || (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING))
        {
            m_EvolButton.enabled = false;
            m_EvolButton.defaultColor = Color.gray;
        }
        else
        {
            m_EvolButton.enabled = true;
            m_EvolButton.ResetDefaultColor();
        }

    }

    /// <summary>
    /// Fills the three slot cards from a set. A null piece hides its card and shows the card's
    /// empty placeholder.
    /// </summary>
    public void SetItemCard(EquipmentSet equipmentSet)
    {
        m_ItemCard[0].SetInfor(equipmentSet.HeadEquipment);
        m_ItemCard[1].SetInfor(equipmentSet.BodyEquipment);
        m_ItemCard[2].SetInfor(equipmentSet.FootEquipment);
    }

    /// <summary>
    /// Does the same as the overload above for the no-skill set type.
    /// </summary>
    public void SetItemCard(EquipmentSetNoSkill equipmentSet)
    {
        m_ItemCard[0].SetInfor(equipmentSet.HeadEquipment);
        m_ItemCard[1].SetInfor(equipmentSet.BodyEquipment);
        m_ItemCard[2].SetInfor(equipmentSet.FootEquipment);
    }

    /// <summary>
    /// Showing tweens the panel to the local origin and hiding tweens it to y = 600, over 0.4
    /// seconds unless immediate is set. The slide sound plays in both directions.
    /// </summary>
    public void Show(bool isShow, bool immediate = false)
    {
        // IsShow is updated first so that the left-group checks at the end see the new state.
        IsShow = isShow;
        SoundManager.Instance.PlaySE("Sound/SE/se_window_slide");
        if (isShow)
        {
            if (immediate)
            {
                gameObject.transform.localPosition = Vector3.zero;
            }
            else
            {
                HOTween.To(gameObject.transform, 
                           0.4f, 
                           new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack));
            }

            if (m_Cursor != null)
            {
                m_Cursor.SetActive(false);
            }
        }
        else
        {
            if (immediate)
            {
                gameObject.transform.localPosition = new Vector3(0, 600, 0);
            }
            else
            {
                HOTween.To(gameObject.transform, 
                           0.4f, 
                           new TweenParms().Prop("localPosition", new Vector3(0, 600, 0)).Ease(EaseType.EaseInBack));
            }
        }

        // The global left group is hidden while this panel is open and shown again on close. Both
        // calls are skipped while the sold-out detail panel is showing.
        if(IsShow && !SoldOutDetailController.Instance.IsShow)
        {
            GlobalUIController.Instance.HideLeftGroup(false);
        }

        if (!IsShow && !SoldOutDetailController.Instance.IsShow)
        {
            GlobalUIController.Instance.ShowLeftGroup(false);
        }
    }

    void OnClick (GameObject gameObject)
    {
        // Clicks made before SetItem has loaded an item are ignored.
        if(m_CurrentEquipment == null)
        {
            return;
        }

        // The stored status is toggled only when a listener exists, because protectChanged invokes
        // ProtectStatusChangedEvent without a null check.
        if (ProtectStatusChangedEvent != null)
        {
            ItemModel.Instance.ToggleEquipmentProtectedStatus(m_CurrentEquipment).ContinueWith(
                _ =>
                {
                    protectChanged();
                }
            );
        }
    }

    /// <summary>
    /// Runs after the toggle request and reads the protected flag back from the equipment. It syncs
    /// the toggle and the sale button, then notifies listeners. Only the protected and equipped-set
    /// conditions are rechecked here.
    /// </summary>
    void protectChanged()
    {
        int equipmentID = m_CurrentEquipment.Id;
        bool isProtect = m_CurrentEquipment.IsProtected;
        bool anyEquipmentSelected = CharaClosetSceneController.Instance.IsAnyEquipmentSetEquipped(m_CurrentEquipment);
        m_ProtectedToggle.value = isProtect;
        if(isProtect || anyEquipmentSelected)
        {
            m_SaleButton.enabled = false;
            m_SaleButton.defaultColor = Color.gray;
        }
        else
        {
            m_SaleButton.enabled = true;
            m_SaleButton.ResetDefaultColor();
        }
        ProtectStatusChangedEvent(equipmentID, isProtect);
    }

}
