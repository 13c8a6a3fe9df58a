/*
 * Builds a horizontally paged list of items under an NGUI scroll view and keeps a pager display in
 * step with the scroll bar. Create splits the list into pages. Show counts the pages again from
 * the scroll view's children and restarts the pager. The scroll bar's change callback maps its
 * 0..1 value to a page index. Subclasses supply each item's content through AddItemToPage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseListController : MonoBehaviour
{
    [SerializeField] protected GameObject m_ItemPrefab;
    [SerializeField] protected GameObject m_PagePrefab;
    [SerializeField] protected GameObject m_ScrollView;
    [SerializeField] protected UIProgressBar m_ScrollBar;
    [SerializeField] protected BasePagerController m_PagerController;

    public int PageCount { get; protected set; }

    protected int m_ListType;
    public Type NextSceneType { get; set; }

    public void SetListType(int listType)
    {
        m_ListType = listType;
    }

    public virtual void CustomCreate(object param)
    { }

    public virtual void Create(object param, int itemPerPage)
    {
        // The scroll value is scaled to a zero-based page index; for example, 0.5 with 5 pages
        // gives round(0.5 * 4) = 2, the third page.
        EventDelegate.Add(m_ScrollBar.onChange, () =>
        {
            var current = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));
            m_PagerController.Set(current);
        });

        var list = param as List<int>;
        var itemCount = list.Count;

        // This is ceiling division: 7 items at 3 per page gives 2 here, and the remainder check
        // raises it to 3 pages.
        PageCount = itemCount / itemPerPage;
        if (itemCount % itemPerPage != 0)
            PageCount++;

        for (var i = 0; i < PageCount; i++)
        {
            var page = NGUITools.AddChild(m_ScrollView, m_PagePrefab);
            page.name = "Page_" + (i + 1);

            for (var j = 0; j < itemPerPage; j++)
            {
                // Items are taken from the end of the list backward, so the last element lands
                // first on page 1, and the final page may be only partly filled.
                if (itemCount > 0)
                {
                    itemCount--;
                    AddItemToPage(page, list[itemCount]);
                }
            }
            page.GetComponent<UIGrid>().Reposition();
            // Pages sit 640 units apart along x, one step per page index.
            page.transform.localPosition = new Vector3(640 * i, 0);
        }
        m_ScrollView.GetComponent<UICenterOnChild>().Recenter();
    }

    public virtual void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
        if (isShow)
        {
            // Here the page count comes from the scroll view's children, not from the value Create
            // computed.
            PageCount = m_ScrollView.transform.childCount;
			var temp = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));
            m_PagerController.Begin(PageCount, temp);
        }
    }

    protected virtual void AddItemToPage(GameObject page, object data)
    {
        GameObject item;
        item   = NGUITools.AddChild(page, m_ItemPrefab);
    }
}
