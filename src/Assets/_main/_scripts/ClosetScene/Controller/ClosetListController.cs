/*
 * Shows one closet tab's equipment as horizontally scrolled pages of eight items, with only five
 * page objects kept alive. InitPageList builds that pool once, and Create lays out data pages 0–3
 * plus the last page. As the scroll bar moves, its handler calls ReuseNeighbours, which moves a
 * page that has scrolled out of reach to the far side of the new position and refills it from the
 * sorted model list. Selection numbers, protect state and equip state are pushed onto whichever
 * items are loaded, found by equipment id. Sorting rebuilds the list from page one and plays a
 * slide-in animation.
 */
using Holoville.HOTween;
using Solnelix.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix.Api.Client;

public class ClosetListController : BaseListController {
    [SerializeField]
    private GameObject _itemEmpty = null;
    /// <summary>
    /// Pool of five page grids, each with eight item slots. InitPageList fills it once, and the
    /// same grids are reused for every data page.
    /// </summary>
    private List<UIGrid> _pageList = null;
    private int _sortOrder = 0;
    [SerializeField]
    private ClosetTabController _closetTabController = null;
    /// <summary>
    /// Data page the scroll handler last acted on. It starts at 0 and is compared with each new
    /// page to detect a page change.
    /// </summary>
    private int _lastPageIndex;
    /// <summary>
    /// Horizontal spacing between pages: data page i sits at x = 560 * i.
    /// </summary>
    private static float PAGE_WIDTH = 560f;
    public Action<int, int> onChange;
    /// <summary>
    /// PageIndex given to pooled pages that show no data page.
    /// </summary>
    private static int DEFAULT_PAGE_INDEX = -1;  

	/* Unityのライフタイム関数 *
	--------------------------------------------*/
    private void Awake() {
        // The capacity matches the five pages InitPageList creates.
        this._pageList = new List<UIGrid>(5);
    }
    
    void Start() {
        // Sort order restored from saved preferences. It is used whenever the list re-reads the
        // model.
        this._sortOrder = SortController.Get_SortByPrefs();
        // Lets protect-status changes from the detail view reach an item that is already on a
        // page.
        ClosetItemDetailController.Instance.ProtectStatusChangedEvent += ProtectStatusChanged;
    }

    /* どのimplもoverrideしない関数 *
	--------------------------------------------*/
    private void InitPageList(List<Equipment> equipments) {
        // Runs only once, because later calls return when the pool is already filled. A null or
        // empty list also returns without building anything, so the pool stays empty until a call
        // that has data.
        if (this._pageList.Count > 0 || equipments == null
        || equipments.Count == 0) {
            return;
        } 
        // EventDelegateを追加する.
        EventDelegate.Add(this.m_ScrollBar.onChange, () => {
            // 次のページを計算
            var pageIndex = Mathf.RoundToInt(this.m_ScrollBar.value * (PageCount - 1));
            // The scroll value (0..1) maps to a page index: with 10 pages and value 0.6, 0.6 * 9 =
            // 5.4 rounds to page 5. Only a real page change triggers recycling; the pager follows
            // in either case.
            if (pageIndex != _lastPageIndex) {
                ReuseNeighbours(pageIndex, _lastPageIndex);
                this._lastPageIndex = pageIndex;
            }
            // ページャの更新
            this.m_PagerController.Set(pageIndex);
        });
        
        for (var i = 0; i < 5; i++) {
            GameObject page = NGUITools.AddChild(this.m_ScrollView, this.m_PagePrefab);
            var grid = page.GetComponent<UIGrid>();
            // Marked as unused until Create assigns a data page.
            grid.GetComponent<PageController>().PageIndex = DEFAULT_PAGE_INDEX;
            _pageList.Add(grid);
            for (var j = 0; j < 8; j ++) {
                // Eight placeholder slots, all filled with the first equipment. Create and
                // UpdateReuseEquipments overwrite them with the right data.
                AddItemToPage(page, equipments[0]);
            }
    		grid.GetComponent<UIGrid>().Reposition();
        }
    }
    

    /* overrideする関数 *
	--------------------------------------------*/
    public override void Show(bool isShow) {
        // The pager restarts from the current scroll position, so a tab that is shown again keeps
        // its page.
        gameObject.SetActive(isShow);
        if (isShow) {
            this.RefreshPageCount();
            var pageIndex = Mathf.RoundToInt(this.m_ScrollBar.value * (PageCount - 1));
            this.m_PagerController.Begin(PageCount, pageIndex);
        }
    }
    
    private void UpdateReuseEquipments(UIGrid movePage, int moveToIndex) {
        // Moves the recycled page to its new slot. The y value, 640 * 0.03125 = 20, is the same
        // height Create uses.
        movePage.gameObject.transform.localPosition = new Vector3(PAGE_WIDTH * moveToIndex, 640 * 0.03125f, 0);
        movePage.GetComponent<PageController>().PageIndex = moveToIndex;
        movePage.gameObject.name = "Page_" + (moveToIndex + 1);
        var copyEquipments = movePage.GetComponentsInChildren<ClosetItemController>(true);
        // Takes this page's slice of the sorted model list: for page 6 with 50 items, the start is
        // 48 and the count is min(8, 2) = 2. Only the first count slots are rewritten; later slots
        // are left as they were.
        var startIndex = moveToIndex * 8;
        var allEquipments = this.GetSyncEquipmentsWithOrder(_sortOrder);
        var fitEquipments = allEquipments.GetRange(startIndex, Mathf.Min(8, allEquipments.Count - startIndex));
        for (var i = 0; i < copyEquipments.Length && i < fitEquipments.Count; i++) {
            var item = copyEquipments[i];
            var equipment = fitEquipments[i];
            item.SetItem(equipment, SoldOutDetailController.Instance.IsShow, false);
        }
    }

    /// <summary>
    /// Restores selection marks on a recycled page. An item found in SelectEquipments shows its
    /// 1-based position there; any other item has its mark cleared.
    /// </summary>
    private void UpdateSelectIndex(UIGrid movePage) {
        var items = movePage.GetComponentsInChildren<ClosetItemController>(true);
        foreach (var item in items) {
            var equipmentID = item.EquipItem.Id;
            var hitEquipment = this._closetTabController.SelectEquipments.FirstOrDefault((e) => {
                return e.Id == equipmentID;
            });
            if (hitEquipment != null) {
                var selectedPos = this._closetTabController.SelectEquipments.IndexOf(hitEquipment) + 1;
                item.SetSelectedNumber(selectedPos, true);
            } else {
                item.SetSelectedNumber(0, false);
            }
        }
    }

    /// <summary>
    /// Keeps the pages around the current one loaded by moving one pooled page from behind the
    /// scroll direction to the far side of the current page. The first and last data pages are
    /// never picked, because the searches require a PageIndex above 0 and below PageCount - 1.
    /// </summary>
    private void ReuseNeighbours(int curPageIndex, int lastPageIndex) {
        // Returns at the last page, outside the page range, or when the page has not changed.
        if (curPageIndex < 0 || curPageIndex >= PageCount - 1 || curPageIndex == lastPageIndex) {
            return;
        }
        var movePageIndex = 0;
        var setEquipmentPageIndex = 0;
        UIGrid toUpdatePage = null;
        if (curPageIndex > lastPageIndex) {
            // 右にスライドする
            Debug.Log("Slide to right" + "From Page:" + lastPageIndex + "To Page:" + curPageIndex);
            // Sliding right with 10 pages: going from page 2 to page 3 gives movePageIndex 1,
            // which passes the check 0 < 1 < 6. The pooled page showing data page 1 is then
            // refilled as page 4.
            movePageIndex = lastPageIndex - 1;
            if (movePageIndex <= 0 || movePageIndex >= PageCount - 1 - 3) {
                return;
            }
            toUpdatePage = this._pageList.FirstOrDefault((e) => {
                return e.GetComponent<PageController>().PageIndex <= movePageIndex 
                && e.GetComponent<PageController>().PageIndex > 0;
            });
            setEquipmentPageIndex = curPageIndex + 1;
        } else {
            // 左にスライドする
            Debug.Log("Slide to left" + "From Page:" + lastPageIndex + "To Page:" + curPageIndex);
            // Sliding left with 10 pages: going from page 5 to page 4 gives movePageIndex 6, which
            // passes the check 3 < 6 < 9. A pooled page showing data page 6, 7 or 8 is then
            // refilled as page 3.
            movePageIndex = lastPageIndex + 1;
            if (movePageIndex <= 3 || movePageIndex >= PageCount - 1) {
                return;
            }
            toUpdatePage = this._pageList.FirstOrDefault((e) => {
                return e.GetComponent<PageController>().PageIndex >= movePageIndex 
                && e.GetComponent<PageController>().PageIndex < PageCount - 1;
            });
            setEquipmentPageIndex = curPageIndex - 1;
        }
        // Data is refilled before the marks are set, so the marks match the new items.
        if (toUpdatePage != null) {
            this.UpdateReuseEquipments(toUpdatePage, setEquipmentPageIndex);
            this.UpdateSelectIndex(toUpdatePage);
        }
    }

    /// <summary>
    /// リストビュー生成
    /// </summary>
    public override void Create(object param, int itemPerPage) {
        // リストデータのキャッシュ
        List<Equipment> equipments = param as List<Equipment>;
        // Builds the pool on the first call that has data, since the loop below indexes into it.
        this.InitPageList(equipments);
        var equipmentCount = equipments.Count;
        // PageCount comes from the model list re-read with the current sort order, not from param.
        this.RefreshPageCount();
        var remainSpace = equipmentCount % itemPerPage;
        var index = 0;
        // Only pages 0–3 and the last page are laid out, at most five, one per pooled page. With
        // 10 pages that means pages 0, 1, 2, 3 and 9; ReuseNeighbours loads the rest later.
        for (var i = 0; i < PageCount; i++) {
            if (i > 3 && i < PageCount - 1) {
                continue;
            }
            var grid = this._pageList[index];
            var page = grid.gameObject;
            page.SetActive(true);
            page.name = "Page_" + (i + 1);
            page.GetComponent<PageController>().PageIndex = i;
            for (var j = 0; j < itemPerPage; j++) {
                // アイテム数
                var itemNumber = i * itemPerPage + j;
                // Slot j of this page shows data item i * itemPerPage + j; for example, page 1
                // slot 2 with 8 per page shows item 10.
                var item = grid.GetComponentsInChildren<ClosetItemController>(true)[j];
                // 表示したアイテムが最大値より大きい場合
                if (itemNumber >= equipmentCount) {
                    // Slots past the end of the data are hidden: with 20 items, only 4 slots of
                    // page 2 are filled.
                    item.SetItemIsVisible(false);
                    continue;
                }
                // 暴力的
                if (equipments[itemNumber].Data.Id % 10000 == 0) {
                    // Equipment whose data id is a multiple of 10000 is skipped, and its slot
                    // keeps whatever visibility and content it already had.
                    continue;
                }
                item.SetItemIsVisible(true);
                // 表示データ設定
                item.SetItem(equipments[itemNumber], SoldOutDetailController.Instance.IsShow, false);
            }
            // ページ再配置
            page.GetComponent<UIGrid>().Reposition();
            // Page i is placed at x = 560 * i, so scroll positions line up with data pages.
            page.transform.localPosition = new Vector3(PAGE_WIDTH * i, 640 * 0.03125f, 0);
            index ++;
        }
        // When there are fewer than five data pages, the unneeded pooled pages are marked unused
        // and hidden.
        for (var i = index; i < this._pageList.Count; i++) {
            var page = this._pageList[i].gameObject;
            page.GetComponent<PageController>().PageIndex = DEFAULT_PAGE_INDEX;
            page.SetActive(false);
        }
        // Snaps the scroll view to the nearest page after the layout change.
        m_ScrollView.GetComponent<UICenterOnChild>().Recenter();

        // ページャに変更が入った時のイベントリスナを登録
        var pagerController = m_PagerController as TextPagerController;
        // Pager page changes are forwarded to onChange through OnChange.
        pagerController.onChange = OnChange;
    }

    /// <summary>
    /// Creates one item slot under page from the item prefab and fills it with the given equipment.
    /// </summary>
    protected override void AddItemToPage(GameObject page, object itemData) {
        GameObject item = NGUITools.AddChild(page, this.m_ItemPrefab);
        ClosetItemController closetItemController = item.GetComponent<ClosetItemController>();
        Equipment equipment = (Equipment) itemData;
        closetItemController.SetItem(equipment);
    }

    /// <summary>
    /// Redraws every visible item in the pooled pages from the equipment it already holds, picking
    /// up new protect and equip state.
    /// </summary>
    public void RefreshProtectedAndEquippedStatus() {
        var listItems = this.GetCurrentEquipmentItems();
        foreach (var item in listItems) {
            if (item.IsVisible) {
                item.SetItem(item.EquipItem, SoldOutDetailController.Instance.IsShow, false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list fully from the model, with the current sort order, starting at page one.
    /// </summary>
    public void RefreshEquipmentsUI() {
        this.BackToFirstPage();
        var newEquipments = this.GetSyncEquipmentsWithOrder(_sortOrder);
        this.Create(newEquipments, 8);
    }

    private void RefreshPageCount() {
        var syncEquipments = this.GetSyncEquipmentsWithOrder(_sortOrder);
        var count = (float)syncEquipments.Count / 8;
        // Pages hold eight items, rounded up: 17 items give 17 / 8 = 2.125, so 3 pages; no items
        // give 0 pages.
        this.PageCount = Mathf.CeilToInt(count);
    }

	/* オーバーライド専用関数 *
	--------------------------------------------*/
    private void ProtectStatusChanged(int equipmentID, bool isProtect) {
        // Only an item currently loaded on a pooled page is updated.
        var currentItem = GetCurrentClosetItemWithEquipmentID(equipmentID);
        if (currentItem == null) {
            return;
        }
        currentItem.SetProtectStatus(SoldOutDetailController.Instance.IsShow);
    }

    public void EquipmentChanged(Equipment equipment) {
        var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
        if (currentItem == null) {
            return;
        }
        currentItem.SetEquipStatus(SoldOutDetailController.Instance.IsShow);
    }

    /// <summary>
    /// The order matters. Marks are cleared while items still show the old order, then the list is
    /// rebuilt in the new order, and finally marks are placed on whichever items now hold selected
    /// equipment.
    /// </summary>
    public void SortResult(int sortOrder) {
        this.DeleteSelectedMarks(_closetTabController.SelectEquipments);
        this._sortOrder = sortOrder;
        this.BackToFirstPage();
        this.RefreshEquipmentsUI();
        this.AddSelectedMarks(this._closetTabController.SelectEquipments);
        this.ShouldPlaySortAnimate();
    }

    private void BackToFirstPage() {
        // Resets both the scroll view's x position and the panel clip offset to 0 so page one
        // shows, then sets the pager to match.
        this.m_ScrollView.transform.localPosition = new Vector2(0, this.m_ScrollView.transform.localPosition.y);
        this.m_ScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        this.m_PagerController.Set(0);
    }

    /// <summary>
    /// Horizontal start position from which the first page's items slide back into place.
    /// </summary>
    private const int ANIMATE_WIDTH = 400;

    private void ShouldPlaySortAnimate() {
        BackToFirstPage();
        // 如果不是一个当前激活的ClosetScene则返回不执行播放动画
        if (!this.gameObject.activeSelf 
        // 如果，这个ClosetScene下什么都没有则不执行播放动画
        || this.m_ScrollView.transform.childCount <= 0) {
            return;
        }
        // 表示中の全ページを取得
        var grids = this.m_ScrollView.transform.GetComponentsInChildren<UIGrid>(true);
        // 如果是，某种原因导致在ClosetScene没有获取到任何装备包则返回，不执行动画
        if (grids == null || grids.Count() <= 0) {
            return;
        }
        // The first grid found has its items pushed out to x = 400, with their original positions
        // saved in posList in child order. Every other grid stays transparent until the animation
        // ends.
        UIGrid firstPage = null;
        var posList = new List<Vector3>();
        var index = 0;
        foreach (var grid in grids) {
            if (index == 0) {
                firstPage = grid;
                foreach (var tran in grid.GetChildList()) {
                    var pos = tran.localPosition;
                    posList.Add(pos);
                    tran.localPosition = new Vector3(ANIMATE_WIDTH, tran.localPosition.y);
                }
            } else {
                grid.GetComponent<UIWidget>().alpha = 0;
            }
            index ++;
        }
        // 开始动画
        StartCoroutine(this.PlaySortAnimate(firstPage.GetChildList(), posList, grids));
    }

    /// <summary>
    /// Turns the transparent mask on, waits 0.2 s, then tweens each first-page item back to its
    /// saved position over 0.3 s, starting each one 0.1 s after the last. It then shows the other
    /// pages again and turns the mask off. With 8 items the mask stays on for about 0.2 + 8 * 0.1 +
    /// 0.1 = 1.1 s.
    /// </summary>
    private IEnumerator PlaySortAnimate(List<Transform> firstPageTrans, List<Vector3> originPositions, UIGrid[] pages) {
        TransparentMaskController.Instance.SetMask(true);
        var count = firstPageTrans.Count;
        yield return new WaitForSeconds(0.2f);
        for (var i = 0; i < count; i ++) {
            var itemTran = firstPageTrans[i];
            // originPositions is read in the same child order it was recorded in, so GetChildList
            // has to return the items in the same order both times.
            var position = originPositions[i];
            var animInterval = 0.3f;
            HOTween.To(itemTran, animInterval, new TweenParms().Prop("localPosition", position)
                .Ease(EaseType.EaseOutBack))
                .Play();
            yield return new WaitForSeconds(0.1f);
        }
        foreach (var page in pages) {
            page.GetComponent<UIWidget>().alpha = 1;
        }
        yield return new WaitForSeconds(0.1f);
        TransparentMaskController.Instance.SetMask(false);
    }

    /// <summary>
    /// The number counts every entry in the list, including equipment not on a loaded page, so each
    /// mark shown matches its position in the selection.
    /// </summary>
    private void AddSelectedMarks(List<Equipment> equipments) {
        var number = 0;
        foreach (var equipment in equipments) {
            number ++;
            var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
            if (currentItem == null) {
                continue;
            }
            currentItem.SetSelectedNumber(number, true);
        }
    }

    public void AddSelectedMark(Equipment equipment, int selectedIndex) {
        var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
        if (currentItem == null) {
            return;
        }
        currentItem.SetSelectedNumber(selectedIndex, true);
    }

    public void DeleteSelectedMarks(List<Equipment> equipments) {
        foreach (var equipment in equipments) {
            var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
            if (currentItem == null) {
                continue;
            }
            currentItem.SetSelectedNumber(0, false);
        }
    }

    public void DeleteSelectedMark(Equipment equipment) {
        var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
        if (currentItem == null) {
            return;
        }
        currentItem.SetSelectedNumber(0, false);
    }

    /// <summary>
    /// Each listed item that is loaded shows its number one lower. This is used for the selections
    /// that came after a removed one.
    /// </summary>
    public void SelectedMarkReduceOne(List<Equipment> equipments) {
        foreach (var equipment in equipments) {
            var currentItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);
            if (currentItem == null) {
                continue;
            }
            currentItem.SetSelectedNumber(currentItem.m_SelectedIndex - 1, true);
        }
    }

    /// <summary>
    /// Collects the slots from all five pooled pages, including hidden slots and inactive pages.
    /// </summary>
    private List<ClosetItemController> GetCurrentEquipmentItems() {
        var closetItems = new List<ClosetItemController>();
        foreach (var page in this._pageList) {
            var closetItem = page.GetComponentsInChildren<ClosetItemController>(true).ToList();
            closetItems.AddRange(closetItem);
        }
        return closetItems;
    }

    /// <summary>
    /// Reads the player's equipment for this list's tab type and sorts it. A list type outside the
    /// four tab values returns null.
    /// </summary>
    private List<Equipment> GetSyncEquipmentsWithOrder(int sortOrder) {
        List<Equipment> equipments = null;
        switch ((ClosetTabController.ClosetTabType)this.m_ListType) {
            case ClosetTabController.ClosetTabType.All:
                equipments = ProfileModel.Instance.CurrentPlayer.Equipments.OrderBy(sortOrder);
                break;
            case ClosetTabController.ClosetTabType.Head:
                equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Head).OrderBy(sortOrder);
                break;
            case ClosetTabController.ClosetTabType.Body:
                equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Body).OrderBy(sortOrder);
                break;
            case ClosetTabController.ClosetTabType.Foot:
                equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(EquipmentType.Foot).OrderBy(sortOrder);
                break;
        }
        return equipments;
    }

    /// <summary>
    /// Searches the pooled slots in order and returns the first slot whose equipment has this id,
    /// or null when no loaded page holds it.
    /// </summary>
    private ClosetItemController GetCurrentClosetItemWithEquipmentID(int getEquipmentID) {
        var closetItems = this.GetCurrentEquipmentItems();
        foreach (var closetItem in closetItems) {
            var itemID = closetItem.EquipItem.Id;
            if (itemID == getEquipmentID) {
                return closetItem;
            }
        }
        return null;
    }

    private void OnChange(int current, int max) {
        if (this.onChange != null) {
            this.onChange(current, max);            
        }
    }

    /// <summary>
    /// Steps the scroll bar back one page: with 5 pages at value 0.5 the page is 2, and the new
    /// value is 1 / 4 = 0.25. Setting the value runs the scroll-bar handler from InitPageList,
    /// which recycles pages and updates the pager.
    /// </summary>
    public void OnClickPrev() {
        var pageIndex = Mathf.RoundToInt(this.m_ScrollBar.value * (PageCount - 1));
        pageIndex --;

        // 次のスクロールバーの位置を計算
        var nextValue = (float)pageIndex / (PageCount - 1);
        m_ScrollBar.value = nextValue;

        // スクロールビューを更新して対応しているページにあわせる
        var scrollView = this.m_ScrollView.GetComponent<UIScrollView>();
        // The scroll view then updates from the scroll bar, and the drag-finished callback snaps
        // it to the page.
        if (scrollView != null) {
            scrollView.UpdatePosition();
            scrollView.onDragFinished();
        }
    }

    /// <summary>
    /// Works like OnClickPrev but moves one page forward: with 5 pages at page 2, the value becomes
    /// 3 / 4 = 0.75.
    /// </summary>
    public void OnClickNext() {
        var pageIndex = Mathf.RoundToInt(this.m_ScrollBar.value * (PageCount - 1));
        pageIndex ++;

        // 次のスクロールバーの位置を計算
        var nextValue = (float)pageIndex / (PageCount - 1);
        m_ScrollBar.value = nextValue;

        // スクロールビューを更新して対応しているページにあわせる
        var scrollView = this.m_ScrollView.GetComponent<UIScrollView>();
        if (scrollView != null) {
            scrollView.UpdatePosition();
            scrollView.onDragFinished();
        }
    }

}
