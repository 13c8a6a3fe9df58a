/*
 * Holds the fixed row of material slots and the models of the units placed in them. List items
 * call CanAdd and then AddMaterial, which fills the first empty slot and refreshes the equipment
 * preview. Slot items call RemoveMaterial and ResetSlot when a unit is given back. The preview's
 * result is kept as a limit flag that stops further adds, and UseMaterial plays a staggered spend
 * animation over the filled slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solnelix.Models;

public class PowerUpMaterialSlotController : MonoBehaviour {

    [SerializeField]
    private PowerUpMaterialItemController[] m_Slots;

    [SerializeField]
    private PowerUpMaterialListController m_ListController;

    [SerializeField]
    private ItemUpInforDisplayController m_InforDisplay;

    [SerializeField]
    private BoxCollider m_BoxCollider;

    /// <summary>
    /// Models of the placed units, in the order they were added. One model appears once for each
    /// unit of it placed.
    /// </summary>
    private List<CraftMaterial> m_CurrentCraftMaterials;

    private float m_AnimDelayTime = 0.01f;

    public float AnimTime { get; private set; }
    private bool m_IsLimit;

    public bool IsEmpty {
        get {
            // True when the list was never created or holds no models.
            return !(m_CurrentCraftMaterials != null && m_CurrentCraftMaterials.Count > 0);
        }
    }

    public void Init () {
        // Created on the first call only. Later Init calls keep its contents until
        // SetCurrentCraftMaterialEmpty clears them.
        if (m_CurrentCraftMaterials == null) m_CurrentCraftMaterials = new List<CraftMaterial>();

        m_BoxCollider.enabled = true;
        for(int i = 0; i < m_Slots.Length; i++) {
            m_Slots[i].Init();
        }
    }

    public void EnableTouch(bool enable) {
        m_BoxCollider.enabled = enable;
    }

    public void SetCurrentCraftMaterialEmpty () {
        m_CurrentCraftMaterials.Clear();
    }

    public List<CraftMaterial> GetCurrentItemID () {
        // Returns the linked list entry's model for each filled slot in slot order, so several
        // units of one material repeat the same model.
        return m_Slots.Where(s => s.Data != null).Select(s => s.GetItemLinkRawData()).ToList();
    }

    #region Function

    public void OnClick () {
        if (!m_ListController.IsShow) {
            m_ListController.Show(true);
        }
    }

    public void UseMaterial () {
        m_BoxCollider.enabled = false;

        int count = m_Slots.Count(s => s.Data != null);
        // Simplifies to USE_TIME + (count-1)*m_AnimDelayTime, when the last slot's animation ends.
        // Three filled slots give 1.8 - 2*0.59 = 0.62 seconds.
        AnimTime = count * PowerUpMaterialItemController.USE_TIME - (count-1)*(PowerUpMaterialItemController.USE_TIME - m_AnimDelayTime);

        StartCoroutine(IUseMaterial());
    }

    public bool CanAdd(int materialId) {
        if(m_IsLimit) {
            return false;
        }

        if(m_Slots.Any(s => s.Data == null)) {
            return true;
        }

        // Reached only with every slot filled. It yields true if any slot has a CurCraftMaterial
        // and false if none does.
        bool isEqual = true;

        int count = 0;
        while(m_Slots[count].CurCraftMaterial == null) {
            count ++;
            if (count == m_Slots.Length) {
                isEqual = false;
                break;
            }
        }

        return isEqual;
    }

    void SetPowerUpPreview () {
        if (m_CurrentCraftMaterials.Count <= 0) {
            // An empty selection is passed as null. The returned flag becomes m_IsLimit, which
            // makes CanAdd refuse.
            m_IsLimit = m_InforDisplay.SetPreview(ZendeTra.PowerUpSceneController.Instance.CurrentEquipment, null);
        } else {
            m_IsLimit = m_InforDisplay.SetPreview(ZendeTra.PowerUpSceneController.Instance.CurrentEquipment, m_CurrentCraftMaterials);
        }
    }

    public void RemoveMaterial (PowerUpMaterialItemController current) {
        // Receives the slot's linked list item, whose model is the same reference AddMaterial
        // stored, so one matching entry is dropped.
        m_CurrentCraftMaterials.Remove(current.CurCraftMaterial);

        SetPowerUpPreview();
    }

    public void AddMaterial (PowerUpMaterialItemController current) {
        int index = 0;
        // Scans for the first empty slot. If all slots are full, it returns without adding
        // anything.
        while (m_Slots[index].Data != null) {
            index ++;
            if (index == m_Slots.Length) return;
        }

        PowerUpMaterialItemController temp = m_Slots[index];

        temp.Copy(current);
        temp.SetItemLink(current);
        temp.SetSlotIndex(index);
        m_CurrentCraftMaterials.Add(current.CurCraftMaterial);

        SetPowerUpPreview();

        // Once every slot holds a unit, all list entries are grayed out.
        if (m_CurrentCraftMaterials.Count >= m_Slots.Length) {
            ZendeTra.PowerUpSceneController.Instance.MaterialList.RefreshIcon(false);
        }
    }

    public void ResetSlot (int index) {
        m_Slots[index].SlotMode();
    }

    IEnumerator IUseMaterial () {
        // Each filled slot starts its animation m_AnimDelayTime after the previous one.
        for(int i = 0; i < m_Slots.Length; i++) {
            if (m_Slots[i].Data != null) {
                m_Slots[i].UseItemAnim();
                yield return new WaitForSeconds(m_AnimDelayTime);
            }
        }
    }

    #endregion
}
