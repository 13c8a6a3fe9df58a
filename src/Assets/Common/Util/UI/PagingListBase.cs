/*
 * Shows a slice of a data list as cells under m_Parent, one page at a time. InitList stores the
 * data and works out PageMax. ChangePage destroys the parent's children and then calls SetPage,
 * which is empty here; set walks the page's index range and passes each item to the overridable
 * UpdateCellData. Enabling the component redraws the current page, and disabling clears it. After
 * filling or clearing, the parent's UITable is repositioned and its UIScrollView is reset to the
 * top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページング付きリスト表示の基底クラス
/// </summary>
public class PagingListBase : MonoBehaviour
{
	public bool Paging = false;

	[SerializeField]
	protected Teldanor.UIPrefabReference m_Prefabs;

	[SerializeField]
	protected GameObject m_Parent;

	protected List<GameObject> m_List;

	/// <summary>
	/// 表示するデータリストです。
	/// メッセージボックスやセーブデータなど、様々なものが入ると思われます。
	/// </summary>
	protected List<System.Object> m_Data;

    public int Page = 0;

	public int PageMax = 0;

	public Action<GameObject> onEnable;

    public Action<int, int> pager;

	public bool IsDisable = false;

    public int LineMax = 100;

    protected void Start()
    {
    }

    protected void Update()
    {
    }

    public void UpdateThumbTexture()
    {
        if (m_List == null)
        {
            return;
        }
        var max = this.m_List.Count;
        for (var index = 0; index < max; index++)
        {
        }
    }

    virtual protected void UpdateCellData(int no, int index, object data) { }

	protected GameObject CreateCell(int no, string name)
	{
		// m_Prefabs is indexed by no, and the copy keeps its local transform relative to the
		// parent because worldPositionStays is false.
		GameObject cell = Instantiate(m_Prefabs[no]) as GameObject;
        cell.transform.SetParent(m_Parent.transform, false);
		cell.name = name;
		return cell;
	}

    virtual public void SetPage(int page) { }
    /// <summary>
    /// With Paging off, start is always 0. Otherwise, with LineMax 100 and page 2, the range runs
    /// from 200 up to 300, clamped to the data count. With no data, max stays 0 and no cell is
    /// updated.
    /// </summary>
    public void set(int page, int no)
    {
		int start = 0;
		if (Paging)
		{
			start = page * LineMax;
		}
		int till = start + LineMax;

		int max = 0;
		if (m_Data != null)
		{
			max = m_Data.Count;
		}

        if (till > max)
        {
            till = max;
        }

		int num = 0;

		for (int i = start; i < till; i++)
		{
			UpdateCellData(no, i, m_Data[i]);
			num++;
		}

        // UITableの再配置
        var table = m_Parent.GetComponent<UITable>();
        table.Reposition();
        table.repositionNow = true;

        // スクロールバー位置をトップに戻す
        var scrollview = m_Parent.GetComponent<UIScrollView>();
        scrollview.ResetPosition();

        // Page is recorded only after the cells have been filled.
        Page = page;
    }

    virtual public void ClearPage()
    {
		if (m_Parent == null)
		{
			return;
		}

        // The count is read before the loop. Destroy is deferred to the end of the frame, so every
        // child is still at its index while the loop runs.
        int max = m_Parent.transform.childCount;

		for (int i = 0; i < max; i++)
		{
            GameObject.Destroy(m_Parent.transform.GetChild(i).gameObject);
		}

        // UITableの再配置
        var table = m_Parent.GetComponent<UITable>();
        table.Reposition();
        table.repositionNow = true;

        // スクロールバー位置をトップに戻す
        var scrollview = m_Parent.GetComponent<UIScrollView>();
        scrollview.ResetPosition();
    }

	public void ChangePage(int page)
	{
		this.ClearPage ();
		this.SetPage (page);
	}

    /// <summary>
    /// If list is not a List&lt;object&gt;, the as cast leaves m_Data null and pageMax is used as
    /// given. If pageMax is 0, it is derived by rounding up: 250 items with LineMax 100 gives 2,
    /// plus 1 for the remainder, so 3.
    /// </summary>
    virtual public void InitList(int pageMax, System.Object list)
    {
        m_Data = list as List<System.Object>;

        this.Page = 0;

        if (pageMax == 0 && m_Data != null)
        {
            this.PageMax = m_Data.Count / this.LineMax;
			
            if (m_Data.Count % this.LineMax != 0)
            {
                this.PageMax++;
            }
        }
        else
        {
			this.PageMax = pageMax;
        }
    }

    /// <summary>
    /// The handler is added with +=, so calling this twice on the same cell registers it twice.
    /// </summary>
    protected void SetAction(int index, GameObject obj, UITableViewCell.OnTouchedNotification action)
    {
        if (obj == null) return;

		var cell = obj.GetComponent<UITableViewCell>();
        if (cell != null)
        {
            cell.Index = index;
            cell.onTouched += action;
        }
    }

    protected void OnEnable()
    {
		// Setting IsDisable skips both the redraw and the onEnable callback.
		if (IsDisable){
			Debug.LogWarning ("can't OnEnable.");
			return;
		}

        ChangePage(Page);

		if (onEnable != null)
		{
			onEnable.Invoke(this.gameObject);
		}
    }

    protected void OnDisable()
    {
		// The page is cleared only when m_List has been set.
		if (this.m_List == null)
		{
			return;
		}
		
		Debug.Log ("Delete PagingListBase : " + this.name);
		this.ClearPage();
    }
}
