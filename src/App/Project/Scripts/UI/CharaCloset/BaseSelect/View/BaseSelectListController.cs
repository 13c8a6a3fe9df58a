/*
 * Shows a player's equipment as vertically stacked pages of item cells, recycling a pool of five
 * page grids instead of building one grid per page. InitPageList builds the pool once with
 * placeholder cells and hooks the scrollbar. Create then binds pool pages to pages 0–3 and the
 * last page and hides the rest. As the scrollbar moves, ReuseNeighbours moves a pooled page to an
 * index next to the current one and refills it from the sorted list. Selection numbers, protect
 * and equip flags are written onto whichever pooled cell currently holds an equipment ID, so
 * selection numbers are re-applied after each rebind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

public class BaseSelectListController : BaseListController
{
	/// <summary>
	/// Vertical spacing between pages: a page's y is PAGE_HEIGHT * index, so page 3 sits at y =
	/// -2400.
	/// </summary>
	private static float PAGE_HEIGHT = -800;
	/// <summary>
	/// Marks a pooled page bound to no index; both searches in ReuseNeighbours exclude it because
	/// they require an index above 0 or above 3.
	/// </summary>
	private static int DEFAULT_PAGE_INDEX = -1;

	[SerializeField]
	private GameObject _itemEmpty;
    [SerializeField]
    private ClosetTabController _closetTabController;

	/// <summary>
	/// Pool of page grids, filled once by InitPageList and rebound by Create and ReuseNeighbours.
	/// </summary>
	private List<UIGrid> _pageList;
	/// <summary>
	/// Loaded from prefs in Start and replaced by SortResult; every equipment lookup sorts with it.
	/// </summary>
	private int _sortOrder;

	/// <summary>
	/// Page the scrollbar last resolved to; starts at 0, matching the first page after Create.
	/// </summary>
	private int _lastPageIndex;
	private bool IsShow = false;
	private Vector3 _initView;

	private void Awake()
	{
		_pageList = new List<UIGrid>(5);
	}

	private void Start()
	{
		_sortOrder = SortController.Get_SortByPrefs();

		// Lets protect changes made in the detail view reach a bound cell; nothing is subscribed
		// when no instance exists at Start.
		if (ClosetItemDetailController.Instance != null) {
			ClosetItemDetailController.Instance.ProtectStatusChangedEvent += ProtectStatusChanged;
		}
		_initView = m_ScrollView.transform.localPosition;
	}

	private void InitPageList(List<Solnelix.Models.Equipment> equipments)
	{
		// Builds the pool only once, and only with at least one equipment, because every
		// placeholder cell is bound to equipments[0] until Create rebinds it.
		if (_pageList.Count > 0 || equipments == null || equipments.Count <= 0) {
			return;
		}

		// Added once thanks to the guard. With 10 pages and value 0.34, 0.34 * 9 = 3.06 rounds to
		// page 3; a page change recycles before _lastPageIndex is updated.
		EventDelegate.Add(m_ScrollBar.onChange, () => {

			int index = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));
			if (index != _lastPageIndex) {
				ReuseNeighbours(index, _lastPageIndex);
				_lastPageIndex = index;
			}

			if (m_PagerController != null) {
				m_PagerController.Set(index);
			}

		});

		// Five pages cover what Create binds at once: pages 0–3 plus the last one.
		for (int i = 0; i < 5; i++) {
			GameObject page = NGUITools.AddChild(m_ScrollView, m_PagePrefab);
			UIGrid pageGrid = page.GetComponent<UIGrid>();
			pageGrid.GetComponent<PageController>().PageIndex = DEFAULT_PAGE_INDEX;
			_pageList.Add(pageGrid);

			int itemCount = _closetTabController.ItemPerPage;

			// Each page gets ItemPerPage cells, which Create later reads by position j.
			for (int j = 0; j < itemCount; j++) {
				Solnelix.Models.Equipment equip = equipments[0];
				AddItemToPage(page, equip);
			}

			pageGrid.GetComponent<UIGrid>().Reposition();
		}
	}

	public override void Show(bool isShow)
	{
		gameObject.SetActive(isShow);
		if (isShow) {
			// The page count is recomputed before the pager starts, so the pager uses the current
			// list size and scroll position.
			RefreshPageCount();
			int index = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));

			if (m_PagerController != null) {
				m_PagerController.Begin(PageCount, index);
			}
		}
	}

	private void UpdateReuseEquipments(UIGrid movePage, int moveToIndex)
	{
		// Places the page at its new slot and names it 1-based, e.g. index 5 becomes "Page_6" at y
		// = -4000.
		movePage.gameObject.transform.localPosition = new Vector3(movePage.gameObject.transform.localPosition.x, PAGE_HEIGHT * moveToIndex, 0);
		movePage.GetComponent<PageController>().PageIndex = moveToIndex;
		movePage.gameObject.name = "Page_" + (moveToIndex + 1);

		ClosetItemController[] items = movePage.GetComponentsInChildren<ClosetItemController>(true);

		int itemCount = _closetTabController.ItemPerPage;
		// With 12 per page and index 5 the slice starts at item 60 and takes min(12, count - 60);
		// startIndex above the list count makes GetRange throw.
		int startIndex = moveToIndex * itemCount;
		List<Equipment> allEquipments = GetSyncEquipmentsWithOrder(_sortOrder);
		List<Equipment> equipments = allEquipments.GetRange(startIndex, Mathf.Min(itemCount, allEquipments.Count - startIndex));
		// On a short final slice the surplus cells keep their previous binding.
		int count = Mathf.Min(items.Length, equipments.Count);

		for (int i = 0; i < count; i++) {
			ClosetItemController item = items [i];
			Solnelix.Models.Equipment equipment = equipments [i];

			bool isEvolution = false;
			if (NextSceneType != null && NextSceneType.Name.Equals("EvolutionSceneController")) {
				isEvolution = true;
			}

			item.SetItem(equipment, IsShow, isEvolution);
		}
	}

	private void UpdateSelectIndex(UIGrid movePage)
	{
		// Shown numbers are 1-based positions in the tab's selection list, so the third selected
		// equipment shows 3; unselected cells are cleared.
		ClosetItemController[] items = movePage.GetComponentsInChildren<ClosetItemController>(true);

		foreach (ClosetItemController item in items) {
			int equipmentID = item.EquipItem.Id;
			Equipment selectedEquipment = _closetTabController.SelectEquipments.FirstOrDefault(e => e.Id == equipmentID);

			if (selectedEquipment != null) {
				int selectedIndex = _closetTabController.SelectEquipments.IndexOf(selectedEquipment) + 1;
				item.SetSelectedNumber(selectedIndex, true);
			} else {
				item.SetSelectedNumber(0, false);
			}
		}
	}

	private void ReuseNeighbours(int curPageIndex, int lastPageIndex)
	{
		// The last page and an unchanged index never recycle; the searches below also skip pages 0
		// and PageCount - 1, so those stay where Create put them.
		if (curPageIndex < 0 || curPageIndex >= (PageCount - 1) || curPageIndex == lastPageIndex) {
			return;
		}

		int movePageIndex = 0;
		int movedPageIndex = 0;
		UIGrid movePage = null;

		if (curPageIndex > lastPageIndex) {
			Debug.Log("Slide to rightFrom Page:" + lastPageIndex + "To Page:" + curPageIndex);

			// Forward: with 12 pages, moving from 3 to 4 gives candidate 2 (above 0, below 8), so
			// a page indexed 1 or 2 becomes page 5.
			movePageIndex = lastPageIndex - 1;

			if (movePageIndex <= 0 || movePageIndex >= (PageCount - 1) - 3) {
				return;
			}

			movePage = _pageList.FirstOrDefault(e => e.GetComponent<PageController>().PageIndex <= movePageIndex && e.GetComponent<PageController>().PageIndex > 0);

			movedPageIndex = curPageIndex + 1;
		} else {
			Debug.Log("Slide to leftFrom Page:" + lastPageIndex + "To Page:" + curPageIndex);

			// Backward mirrors this: with 12 pages, moving from 6 to 5 gives candidate 7 (above 3,
			// below 11), so a page indexed 7–10 becomes page 4.
			movePageIndex = lastPageIndex + 1;

			if (movePageIndex <= 3 || movePageIndex >= (PageCount - 1)) {
				return;
			}

			movePage = _pageList.FirstOrDefault(e => e.GetComponent<PageController>().PageIndex >= movePageIndex && e.GetComponent<PageController>().PageIndex < PageCount - 1);

			movedPageIndex = curPageIndex - 1;
		}

		if (movePage != null) {
			UpdateReuseEquipments(movePage, movedPageIndex);
			UpdateSelectIndex(movePage);
		}
	}

	public override void Create(object param, int itemPerPage) 
	{
		// param must be a List of Equipment, or the cast gives null and Count throws; the
		// itemPerPage argument is replaced by the tab's value.
		List<Solnelix.Models.Equipment> equipments = param as List<Solnelix.Models.Equipment>;
		int equipCount = equipments.Count;
		itemPerPage = _closetTabController.ItemPerPage;
        
		InitPageList(equipments);
		RefreshPageCount();
		LoadingLite.Show();
        
		int cachePageIndex = 0;
		for (int i = 0; i < PageCount; i++) {
 
			// Only pages 0–3 and the last page are bound here; with 8 pages, indices 0, 1, 2, 3
			// and 7 take pool slots 0–4, and ReuseNeighbours fills the middle later.
			if (i > 3 && 
			    i < PageCount - 1) {
				continue;
			}

			UIGrid pageGrid = _pageList[cachePageIndex];
			GameObject page = pageGrid.gameObject;

			page.SetActive(true);
			page.name = "Page_" + (i + 1);
			page.GetComponent<PageController>().PageIndex = i;

			for (int j = 0; j < itemPerPage; j++) {
				int equipmentIndex = i * itemPerPage + j;

				ClosetItemController item = pageGrid.GetComponentsInChildren<ClosetItemController>(true)[j];
				// Cells past the end of the list are hidden; an equipment whose data Id is a
				// multiple of 10000 leaves its cell as it was.
				if (equipmentIndex >= equipCount) {
					item.SetItemIsVisible(false);
					item.gameObject.SetActive(false);
				} else if (equipments[equipmentIndex].Data.Id %10000 == 0) {
					continue;
				} else {
					item.SetItemIsVisible(true);
					item.gameObject.SetActive(true);

					bool isEvolution = false;
					if (NextSceneType != null && NextSceneType.Name.Equals("EvolutionSceneController")) {
						isEvolution = true;
					}

					item.SetItem(equipments[equipmentIndex], IsShow, isEvolution);
				}
			}
            
			page.GetComponent<UIGrid>().Reposition();
			page.transform.localPosition = new Vector3(page.transform.localPosition.x, PAGE_HEIGHT * i, 0);

			cachePageIndex ++;
		}

		// With fewer than five pages the spare pool slots are unbound and hidden.
		for (int k = cachePageIndex; k < _pageList.Count; k++) {

			GameObject page = _pageList[k].gameObject;

			page.GetComponent<PageController>().PageIndex = DEFAULT_PAGE_INDEX;
			page.SetActive(false);
		}

		m_ScrollView.GetComponent<UICenterOnChild>().Recenter();
		m_ScrollView.GetComponent<UIScrollView>().ResetPosition();

		LoadingLite.Hide();
	}

	protected override void AddItemToPage(GameObject page, object itemData)
	{
		GameObject item = NGUITools.AddChild(page, m_ItemPrefab);
		ClosetItemController itemCtlr = item.GetComponent<ClosetItemController>();
		Solnelix.Models.Equipment equip = (Solnelix.Models.Equipment)itemData;

		bool isEvolution = false;
		if (NextSceneType != null && NextSceneType.Name.Equals("EvolutionSceneController")) {
			isEvolution = true;
		}

		itemCtlr.SetItem(equip,false, isEvolution);
		itemCtlr.OnClickCallback = OnClickCallback;
	}

	public void RefreshProtectedAndEquippedStatus()
	{
		// Rebinding each visible cell to its own equipment redraws its protect and equip state;
		// hidden cells are skipped.
		List<ClosetItemController> itemCtlrs = GetCurrentEquipmentItems();

		foreach (ClosetItemController itemCtlr in itemCtlrs) {
			if (itemCtlr.IsVisible) {
				bool isEvolution = false;
				if (NextSceneType != null && NextSceneType.Name.Equals("EvolutionSceneController")) {
					isEvolution = true;
				}

				itemCtlr.SetItem(itemCtlr.EquipItem, IsShow, isEvolution);
			}
		}
	}

	public void RefreshEquipmentsUI()
	{
		BackToFirstPage();
		List<Solnelix.Models.Equipment> equipments = GetSyncEquipmentsWithOrder(_sortOrder);
		Create(equipments, _closetTabController.ItemPerPage);
	}

	private void RefreshPageCount()
	{
		// Ceiling of items over page size: 25 items at 12 per page gives 2.08, so 3 pages; an
		// empty list gives 0.
		float pageSize = (float)GetSyncEquipmentsWithOrder(_sortOrder).Count / _closetTabController.ItemPerPage;
		PageCount = Mathf.CeilToInt(pageSize);
	}

	private void ProtectStatusChanged(int equipmentID, bool isProtect)
	{
		// Only a cell currently bound to that equipment is updated; otherwise the change is
		// dropped.
		ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equipmentID);

		if (closetItem == null) {
			return;
		}

		closetItem.SetProtectStatus(IsShow);
	}

	public void EquipmentChanged(Solnelix.Models.Equipment equipment)
	{
		ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);

		if (closetItem == null) {
			return;
		}

		closetItem.SetEquipStatus(IsShow);
	}

	public void SortResult(int sortOrder)
	{
		// Marks live on pooled cells, so they are cleared while cells still hold the old order,
		// then re-applied after the rebuild to whichever cells now hold the selected equipment.
		DeleteSelectedMarks(_closetTabController.SelectEquipments);

		_sortOrder = sortOrder;
		BackToFirstPage();
		RefreshEquipmentsUI();

		AddSelectedMarks(_closetTabController.SelectEquipments);

		ShouldPlaySortAnimate();
	}

	private void BackToFirstPage()
	{
		// Transform and clip offset are reset together, as the scroll view moves both.
		m_ScrollView.transform.localPosition = new Vector2(_initView.x, _initView.y);
		m_ScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

		if (m_PagerController != null) {
			m_PagerController.Set(0);
		}
	}

	private void ShouldPlaySortAnimate()
	{
		BackToFirstPage();
        
		if (!gameObject.activeSelf ||
			m_ScrollView.transform.childCount <= 0) {
			return;
		}

		// Pages are found in hierarchy order, inactive ones included; the first is animated and
		// the rest stay at alpha 0 until the animation ends.
		UIGrid[] pages = m_ScrollView.transform.GetComponentsInChildren<UIGrid>(true);
		if (pages == null ||
			pages.Count() <= 0) {
			return;
		}

		UIGrid firstPage = null;
		List<Vector3> originPositions = new List<Vector3>();

		int i = 0;
		foreach (UIGrid page in pages) {

			if (i == 0) {
				firstPage = page;
                
				// Origins follow GetChildList order, which PlaySortAnimate relies on to pair each
				// item with its position.
				foreach (Transform itemTran in page.GetChildList()) {
					Vector3 origin = itemTran.localPosition;
					originPositions.Add(origin);
					itemTran.localPosition = new Vector3(itemTran.localPosition.x, itemTran.localPosition.y);
				} 
			} else {
				page.GetComponent<UIWidget>().alpha = 0;   
			}

			i++;
		}

		StartCoroutine(PlaySortAnimate(firstPage.GetChildList(), originPositions, pages));
	}

	private IEnumerator PlaySortAnimate(List<Transform> firstPageTrans, List<Vector3> originPositions, UIGrid[] pages)
	{
		if (TransparentMaskController.Instance != null) {
			TransparentMaskController.Instance.SetMask(true);
		}

		int count = firstPageTrans.Count;

		// After 0.2 s each item tweens for 0.3 s with EaseOutBack, one starting every 0.1 s, so
		// the 12th item starts 1.3 s in.
		yield return new WaitForSeconds(0.2f);
		for (int i = 0; i < count; i++) {
			Transform itemTran = firstPageTrans [i];
			Vector3 position = originPositions [i];

			float animInterval = 0.3f;
			Tweener pos = HOTween.To(itemTran, animInterval, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutBack));
			pos.Play();
			yield return new WaitForSeconds(0.1f);
		}

		// The other pages reappear only after the last tween has started; the mask is then cleared
		// after another 0.1 s.
		foreach (UIGrid page in pages) {
			page.GetComponent<UIWidget>().alpha = 1;
		}

		yield return new WaitForSeconds(0.1f);

		if (TransparentMaskController.Instance != null) {
			TransparentMaskController.Instance.SetMask(false);
		}
	}

	private void AddSelectedMarks(List<Solnelix.Models.Equipment> equipments)
	{
		int i = 0;
		// The counter advances even for equipment with no bound cell, so each number matches its
		// list position.
		foreach (Solnelix.Models.Equipment equip in equipments) {
			i++;
			ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equip.Id);

			if (closetItem == null) {
				continue;
			}

			closetItem.SetSelectedNumber(i, true);
		}
	}

	public void AddSelectedMark(Solnelix.Models.Equipment equipment, int selectedIndex)
	{
		ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);

		if (closetItem == null) {
			return;
		}

		closetItem.SetSelectedNumber(selectedIndex, true);
	}

	public void DeleteSelectedMarks(List<Equipment> equipments)
	{
		foreach (Equipment equip in equipments) {
			ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equip.Id);

			if (closetItem == null) {
				continue;
			}

			closetItem.SetSelectedNumber(0, false);
		}
	}

	public void DeleteSelectedMark(Equipment equipment)
	{
		ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equipment.Id);

		if (closetItem == null) {
			return;
		}

		closetItem.SetSelectedNumber(0, false);
	}

	public void SelectedMarkReduceOne(List<Solnelix.Models.Equipment> equipments)
	{
		foreach (Solnelix.Models.Equipment equip in equipments) {
			ClosetItemController closetItem = GetCurrentClosetItemWithEquipmentID(equip.Id);

			if (closetItem == null) {
				continue;
			}

			// E.g. a shown 3 becomes 2; equipment with no bound cell is skipped.
			closetItem.SetSelectedNumber(closetItem.m_SelectedIndex - 1, true);
		}
	}

	private List<ClosetItemController> GetCurrentEquipmentItems()
	{
		List<ClosetItemController> itemCtlrs = new List<ClosetItemController>();

		foreach (UIGrid page in _pageList) {
			// Includes cells on inactive pages and hidden cells, so lookups reach them too.
			List<ClosetItemController> items = page.GetComponentsInChildren<ClosetItemController>(true).ToList();
			itemCtlrs.AddRange(items);
		}

		return itemCtlrs;
	}

	private List<Solnelix.Models.Equipment> GetSyncEquipmentsWithOrder(int sortOrder)
	{
		List<Solnelix.Models.Equipment> equipments = null;

		// Any tab type not listed returns null.
		switch ((ClosetTabController.ClosetTabType)m_ListType) {
			case ClosetTabController.ClosetTabType.All:
				equipments = ProfileModel.Instance.CurrentPlayer.Equipments.OrderBy(sortOrder);
				break;
			case ClosetTabController.ClosetTabType.Head:
				equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(Solnelix.Models.EquipmentType.Head).OrderBy(sortOrder);
				break;
			case ClosetTabController.ClosetTabType.Body:
				equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(Solnelix.Models.EquipmentType.Body).OrderBy(sortOrder);
				break;
			case ClosetTabController.ClosetTabType.Foot:
				equipments = ProfileModel.Instance.CurrentPlayer.Equipments.WithType(Solnelix.Models.EquipmentType.Foot).OrderBy(sortOrder);
				break;
		}

		return equipments;
	}

	private ClosetItemController GetCurrentClosetItemWithEquipmentID(int getEquipmentID)
	{
		List<ClosetItemController> items = GetCurrentEquipmentItems();

		// Linear scan of the pool; the first cell bound to the ID wins.
		foreach (ClosetItemController item in items) {
			int equipmentID = item.EquipItem.Id;

			if (equipmentID == getEquipmentID) {
				return item;
			}
		}

		return null;
	}

	private void OnClickCallback(Solnelix.Models.Equipment data)
	{
		// Clicks do nothing unless a next scene is set; otherwise the clicked equipment is passed
		// to it.
		if (NextSceneType == null) {
			return;
		}

		NavigationHelper.Instance.Navigate(NextSceneType, data);
	}
}
