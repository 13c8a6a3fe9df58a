/*
 * Drives the closet's four equipment lists (head, body, foot and all) and keeps them in step. On
 * start it subscribes to sold-out and detail events, wires the arrow buttons and builds the lists
 * one per frame. During the tutorial, the first tab shown follows the type of the last equipment
 * in sorted order. SelectEquipments holds the selection in order, and each mark change goes to the
 * list for the equipment's type (m_Lists 0–2) and to the all list (m_Lists 3). Page changes from
 * each list update the arrow, and arrow clicks page the current list.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix.Api.Client;
using System.Collections;

public class ClosetTabController : BaseTabController {
    [SerializeField]
    private ArrowController _arrow = null;
    private int _sortOrder = 0;
    /// <summary>
    /// Selected equipment in selection order. An item's mark shows its index here plus one.
    /// </summary>
    public List<Equipment> SelectEquipments { get; private set; }
    [SerializeField]
    public int ItemPerPage = 8;
    [SerializeField]
    private UILabel m_HaveNum;

	/// <summary>
	/// Values passed to SetListType. List 0 gets Head (1), list 1 Body, list 2 Foot and list 3 All
	/// (0), so a list's index and its enum value differ.
	/// </summary>
	public enum ClosetTabType : int {
        All = 0,
        Head = 1,
        Body = 2,
		Foot = 3,
    };

	/* Unityのライフタイム関数 *
	--------------------------------------------*/
    protected override void Start() {
        base.Start ();
        this.SelectEquipments = new List<Equipment>(10);
        // Each event source is optional, and its subscriptions are skipped when its instance is
        // absent.
        if (SoldOutDetailController.Instance != null) {
            SoldOutDetailController.Instance.SoldOutItemChangedEvent += this.SelectedEquipmentChanged;
            SoldOutDetailController.Instance.SoldOutEvent += this.SelectedEquipmentsSoldOut;
            SoldOutDetailController.Instance.SoldOutDetailShowEvent += this.RefreshEquipmentProtectStatus;
        }
        if (ClosetItemDetailController.Instance != null) {
            ClosetItemDetailController.Instance.SoldOutEvent += this.SelectedEquipmentSoldOut;
        }
        
        if (this._arrow != null) {
            this._arrow.onClickPrev = this.OnClickPrev;
            this._arrow.onClickNext = this.OnClickNext;
            // The arrow starts at page 0 of 1 until the current list reports its pager.
            this._arrow.SetValue(0, 1, true);
        }
        // Set before the lists are built and again at the end of DelayLoadEquipment, because
        // m_FirstTab can change while loading.
        this.CurrentList = this.m_Lists[this.m_FirstTab];
        StartCoroutine(this.DelayLoadEquipment());
    }

    /// <summary>
    /// Index into m_Lists of the tab shown first. It is 0 (head) unless the tutorial rule picks
    /// another.
    /// </summary>
    int m_FirstTab = 0;

    /// <summary>
    /// Builds the four lists on successive frames, yielding once between each. Each list is
    /// created, shown or hidden depending on whether it is the first tab, and wired to OnChange.
    /// </summary>
    IEnumerator DelayLoadEquipment() {
        // setHaveNum可以让装备框表示装备个数
        this.SetHaveNum();
        // ソートオーダを取得
        var sortOrder = SortController.Get_SortByPrefs();

        // すべてのタブを全ページ分ループ
        var allEquipments = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.Equipments.OrderBy(sortOrder);
        // During the tutorial, the last equipment in sorted order decides the first tab; for
        // example, a body item gives tab 1. The switch never picks tab 3.
        if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING && allEquipments != null && allEquipments.Count > 0) {
            var type = allEquipments[allEquipments.Count - 1].Data.Type;
            switch (type) {
                case EquipmentType.Head:
                    m_FirstTab = 0;
                    break;
                case EquipmentType.Body:
                    m_FirstTab = 1;
                    break;
                case EquipmentType.Foot:
                    m_FirstTab = 2;
                    break;
            }
        }

        // 帽子のリストビュー生成
        var hatEquipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Head).OrderBy(sortOrder);
        // Only the first tab's header is switched on.
        this.m_TabHeaders[this.m_FirstTab].ChangeToOn(true);

        this.m_Lists[0].SetListType(1);
        this.m_Lists[0].Create(hatEquipments, this.ItemPerPage);
        if (this.m_FirstTab == 0) {
            this.m_Lists[0].Show(true);
        } else {
            this.m_Lists[0].Show(false);
        }
        var list = this.m_Lists[0] as ClosetListController;
        if (list != null) {
            list.onChange = OnChange;
        }

        yield return null;

        // トップスのリストビュー生成
        var topEquipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Body).Where(s => s.Data.Id % 10000 != 0).OrderBy(sortOrder);
        // The body and foot lists leave out equipment whose data id is a multiple of 10000; the
        // head and all lists keep every item.
        this.m_Lists[1].SetListType(2);
        this.m_Lists[1].Create(topEquipments, this.ItemPerPage);
        if (this.m_FirstTab == 1) {
            this.m_Lists[1].Show(true);
        } else {
            this.m_Lists[1].Show(false);
        }
        list = this.m_Lists[1] as ClosetListController;
        if (list != null) {
            list.onChange = OnChange;
        }

        yield return null;

        // ボトムスのリストビュー生成
        var bottomEquipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Foot).Where(s => s.Data.Id % 10000 != 0).OrderBy(sortOrder);
        this.m_Lists[2].SetListType(3);
        this.m_Lists[2].Create(bottomEquipments, this.ItemPerPage);
        if (this.m_FirstTab == 2) {
            this.m_Lists[2].Show(true);
        } else {
            this.m_Lists[2].Show(false);
        }
        list = this.m_Lists[2] as ClosetListController;
        if (list != null) {
            list.onChange = OnChange;
        }

        yield return null;
        
        // 全部 リストビュー生成
        this.m_Lists[3].SetListType(0);
        this.m_Lists[3].Create(allEquipments, this.ItemPerPage);
        if (this.m_FirstTab == 3) {
            this.m_Lists[3].Show(true);
        } else {
            this.m_Lists[3].Show(false);
        }
        list = this.m_Lists[3] as ClosetListController;
        if (list != null) {
            list.onChange = OnChange;
        }
        // CurrentList now matches the tab chosen above.
        this.CurrentList = this.m_Lists[this.m_FirstTab];
    }

    /* オーバーライドする関数 *
	--------------------------------------------*/ 
    private void AddSelectedMark(Equipment equipment, int selectedIndex) {
        // Marks the item in its type's list and in the all list. A type other than head, body or
        // foot falls back to list 0.
        var tabIndex = 0;
        switch (equipment.Data.Type) {
            case EquipmentType.Head:
                tabIndex = 0;
                break;
            case EquipmentType.Body:
                tabIndex = 1;
                break;
            case EquipmentType.Foot:
                tabIndex = 2;
                break;

        }
        ((ClosetListController)this.m_Lists[tabIndex]).AddSelectedMark(equipment, selectedIndex);
        ((ClosetListController)this.m_Lists[3]).AddSelectedMark(equipment, selectedIndex);
    }

    /// <summary>
    /// Clears the removed item's mark in its type's list and in the all list. It then lowers by one
    /// the numbers of the selections after it, in all four lists.
    /// </summary>
    private void DeleteSelectedMark(Equipment equipment, List<Equipment> reduceEquipments) {
        var tabIndex = 0;
        switch (equipment.Data.Type) {
            case EquipmentType.Head:
                tabIndex = 0;
                break;
            case EquipmentType.Body:
                tabIndex = 1;
                break;
            case EquipmentType.Foot:
                tabIndex = 2;
                break;

        }
        ((ClosetListController)this.m_Lists[tabIndex]).DeleteSelectedMark(equipment);
        ((ClosetListController)this.m_Lists[3]).DeleteSelectedMark(equipment);
        for (var i = 0; i < 4; i++) {
            ((ClosetListController)this.m_Lists[i]).SelectedMarkReduceOne(reduceEquipments);
        }
    }

    /// <summary>
    /// Looks up the equipment by id in the player's list. selectedIndex is taken before the add or
    /// remove, so on removal it is the removed item's old position.
    /// </summary>
    private void SelectedEquipmentChanged(bool isAdd, int equipmentID) {
        var equipment = ProfileModel.Instance.CurrentPlayer.Equipments.FirstOrDefault((e) => {
            return e.Id == equipmentID;
        });
        var selectedIndex = this.SelectEquipments.IndexOf(equipment);
        if (isAdd) {
            this.SelectEquipments.Add(equipment);
            AddSelectedMark(equipment, this.SelectEquipments.Count);
        } else {
            this.SelectEquipments.Remove(equipment);
            // These are the entries that followed the removed one: with [A, B, C] and B removed,
            // selectedIndex 1 gives [C], whose mark drops from 3 to 2.
            var reduceEquipment = this.SelectEquipments.GetRange(selectedIndex, this.SelectEquipments.Count - selectedIndex);
            DeleteSelectedMark(equipment, reduceEquipment);
        }
    }

    /// <summary>
    /// After a bulk sale, clears every mark, empties the selection, rebuilds all lists and updates
    /// the owned count.
    /// </summary>
    private void SelectedEquipmentsSoldOut() {
        for (var i = 0; i < 4; i++) {
            ((ClosetListController)this.m_Lists[i]).DeleteSelectedMarks(this.SelectEquipments);
        }
        this.SelectEquipments.Clear();
        foreach (ClosetListController list in this.m_Lists) {
            list.RefreshEquipmentsUI();
        }

        this.SetHaveNum();
    }

    /// <summary>
    /// After a single item's sale, rebuilds all lists and the count but keeps the selection.
    /// </summary>
    private void SelectedEquipmentSoldOut() {
        foreach (ClosetListController list in this.m_Lists) {
            list.RefreshEquipmentsUI();
        }

        this.SetHaveNum();
    }

    private void SetHaveNum() {
        if (m_HaveNum != null)
        {
            // For example, 12 owned items with capacity 50 show 12/50.
            m_HaveNum.text = SystemManager.Instance.CurrentProfile.Equipments.Count().ToString() + "/" + SystemManager.Instance.CurrentProfile.BasicInfo.EquipmentCapacity;
        }
        Debug.Log("所持数"+ SystemManager.Instance.CurrentProfile.Equipments.Count() + "/" + SystemManager.Instance.CurrentProfile.BasicInfo.EquipmentCapacity);
    }

	/* オーバーライド専用関数 *
	--------------------------------------------*/
    public virtual void RefreshEquipmentProtectStatus() {
        // Redraws the visible items in every list. This also runs when the sold-out detail view is
        // shown.
        foreach (ClosetListController list in this.m_Lists) {
            list.RefreshProtectedAndEquippedStatus();
        }
    }

    public void RefreshCurrmentEquipmentSetStatus() {
        this.RefreshEquipmentProtectStatus();
    }
    

    /// <summary>
    /// Updates only the equipment's own type list and the all list. A null argument does nothing.
    /// </summary>
    public void UnEquipmentChanged(Equipment curEquipment) {
        Debug.Log("Change UnEquipment status.");
        // 装備を変更した時リストの内容を更新するための作業
        // 最初に前に装備してた物と変更した物の将に属するタブを更新する
        if (curEquipment != null) {
            var tabIndex = 0;
            switch (curEquipment.Data.Type) {
                case EquipmentType.Head:
                    tabIndex = 0;
                    break;
                case EquipmentType.Body:
                    tabIndex = 1;
                    break;
                case EquipmentType.Foot:
                    tabIndex = 2;
                    break;
            }
            ((ClosetListController)this.m_Lists[tabIndex]).EquipmentChanged(curEquipment);
            ((ClosetListController)this.m_Lists[3]).EquipmentChanged(curEquipment);
        }
    }

    /// <summary>
    /// Updates the previously equipped item, if there is one, and the new one, each in its type's
    /// list and in the all list. curEquipment must not be null.
    /// </summary>
    public void EquipmentChanged(Equipment lastEquipment, Equipment curEquipment) {
        Debug.Log("Change equipment status.");
        // 装備を変更した時リストの内容を更新するための作業
        // 最初に前に装備してた物と変更した物の将に属するタブを更新する
        if (lastEquipment != null) {
            var tabIndex = 0;
            switch (lastEquipment.Data.Type) {
                case EquipmentType.Head:
                    tabIndex = 0;
                    break;
                case EquipmentType.Body:
                    tabIndex = 1;
                    break;
                case EquipmentType.Foot:
                    tabIndex = 2;
                    break;
            }

            ((ClosetListController)this.m_Lists[tabIndex]).EquipmentChanged(lastEquipment);
            ((ClosetListController)this.m_Lists[3]).EquipmentChanged(lastEquipment);
        }
        var curTabIndex = 0;
        switch (curEquipment.Data.Type) {
            case EquipmentType.Head:
                curTabIndex = 0;
                break;
            case EquipmentType.Body:
                curTabIndex = 1;
                break;
            case EquipmentType.Foot:
                curTabIndex = 2;
                break;
        }
        ((ClosetListController)this.m_Lists[curTabIndex]).EquipmentChanged(curEquipment);
        ((ClosetListController)this.m_Lists[3]).EquipmentChanged(curEquipment);
    }

    /// <summary>
    /// 次のSceneを設定
    /// </summary>
    /// <param name="nextSceneType">次のSceneの種類</param>
    public void SetNextScene(Type nextSceneType) {
        // Every list gets the same next scene type.
        for (int i = 0, length = this.m_Lists.Length; i < length; ++i) {
            this.m_Lists[i].NextSceneType = nextSceneType;
        }
    }

    /// <summary>
    /// Each list's onChange points here, so its pager position drives the arrow.
    /// </summary>
    private void OnChange(int current, int max) {
        if (this._arrow != null) {
            this._arrow.SetValue(current, max, true);
        }
    }

    /// <summary>
    /// Forwarded only when the current list is a ClosetListController.
    /// </summary>
    public void OnClickPrev() {
        var currentList = this.CurrentList as ClosetListController;
        if (currentList != null) {
            currentList.OnClickPrev();
        }
    }

    public void OnClickNext() {
        var currentList = this.CurrentList as ClosetListController;
        if (currentList != null) {
            currentList.OnClickNext();
        }
    }

}
