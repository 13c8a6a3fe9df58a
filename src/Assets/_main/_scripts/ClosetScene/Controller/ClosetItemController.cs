using System;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// クローゼット・ベース選択の一覧のアイテムセル
/// </summary>
public class ClosetItemController : MonoBehaviour {
    [SerializeField]
    private EquipmentIconController m_Icon;
    [SerializeField]
    private UILabel m_Level;
    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private GameObject m_ProtectMark;
    [SerializeField]
    private GameObject m_EquipMark;
    [SerializeField]
    private GameObject m_SelectedMask;
    [SerializeField]
    private UILabel m_SelectedNumber;

    public Equipment EquipItem { get; private set; }
    public bool IsVisible { get; private set; }
    // 売却一覧で選択されている番号（1から、0は未選択）
    public int m_SelectedIndex { get; private set; }
    // 設定されていればタップ時にこちらを呼ぶ（ベース選択）
    public Action<Equipment> OnClickCallback;

    private bool m_IsSoldOutMode;
    private bool m_IsEvolution;

    public void SetItem(Equipment equipment, bool isSoldOutMode = false, bool isEvolution = false) {
        this.EquipItem = equipment;
        this.m_IsSoldOutMode = isSoldOutMode;
        this.m_IsEvolution = isEvolution;
        if (equipment == null) {
            this.SetItemIsVisible(false);
            return;
        }
        this.m_Icon.Set(equipment.Data);
        this.m_Level.text = equipment.IsMaxLevel ? "MAX" : "Lv" + equipment.Level;
        this.SetProtectStatus(isSoldOutMode);
        this.SetEquipStatus(isSoldOutMode);
    }

    public void SetItemIsVisible(bool isVisible) {
        this.IsVisible = isVisible;
        this.m_Content.SetActive(isVisible);
        if (!isVisible) {
            this.SetSelectedNumber(0, false);
        }
    }

    public void SetSelectedNumber(int selectedIndex, bool isVisible) {
        this.m_SelectedIndex = selectedIndex;
        this.m_SelectedNumber.text = selectedIndex.ToString();
        this.m_SelectedMask.SetActive(isVisible && selectedIndex > 0);
    }

    public void SetProtectStatus(bool isSoldOutMode) {
        this.m_IsSoldOutMode = isSoldOutMode;
        this.m_ProtectMark.SetActive(this.EquipItem != null && this.EquipItem.IsProtected);
        this.UpdateColor();
    }

    public void SetEquipStatus(bool isSoldOutMode) {
        this.m_IsSoldOutMode = isSoldOutMode;
        this.m_EquipMark.SetActive(this.EquipItem != null && this.EquipItem.IsEquiped);
        this.UpdateColor();
    }

    /// <summary>
    /// 売却できるか（保護中・どこかのセットで装備中・チュートリアル中は不可）
    /// </summary>
    public bool CanSell {
        get {
            return this.EquipItem != null && !this.EquipItem.IsProtected && !this.EquipItem.IsEquiped
                && CatalogueComp.QuestLevel != CatalogueComp.Level.TUTORIAL_RUNNING;
        }
    }

    private bool IsUsable {
        get {
            if (this.m_IsSoldOutMode) {
                return this.CanSell;
            }
            if (this.m_IsEvolution) {
                return ItemModel.Instance.GetEvolutionData(this.EquipItem) != null;
            }
            return true;
        }
    }

    private void UpdateColor() {
        if (this.EquipItem == null) {
            return;
        }
        this.m_Icon.Color = this.IsUsable ? Color.white : Color.gray;
    }

    public void OnClick() {
        if (!this.IsVisible || this.EquipItem == null) {
            return;
        }
        if (this.OnClickCallback != null) {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
            this.OnClickCallback(this.EquipItem);
            return;
        }
        var soldOut = SoldOutDetailController.Instance;
        if (soldOut != null && soldOut.IsShow) {
            if (this.m_SelectedIndex > 0) {
                SoundManager.Instance.PlaySE("Sound/SE/se_select");
                soldOut.ModifiedSoldOut(SoldOutDetailController.ModifiedType.Remove, this.EquipItem.Id);
            } else if (this.CanSell && soldOut.NumberOfSoldItem < SoldOutDetailController.MAX_SOLD_OUT_ITEM) {
                SoundManager.Instance.PlaySE("Sound/SE/se_select");
                soldOut.ModifiedSoldOut(SoldOutDetailController.ModifiedType.Add, this.EquipItem.Id);
            } else {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
            }
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        ClosetItemDetailController.Instance.SetItem(this.EquipItem);
        ClosetItemDetailController.Instance.Show(true);
    }
}
