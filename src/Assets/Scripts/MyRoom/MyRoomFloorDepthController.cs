/*
 * Assigns draw depths to the MyRoomFloorDepthItemController components under this object, ordering
 * them by Pos() from highest to lowest and breaking ties by ID. Init walks the hierarchy
 * depth-first and lets each item claim a starting depth and an ID. Update re-sorts and reassigns
 * depths every frame, starting from 1. UpdateList gives an item the newest ID, and DestroyList
 * takes an item out of the ordering.
 */
using UnityEngine;
using Teldanor;
using System.Collections.Generic;

public class MyRoomFloorDepthController : MonoBehaviour
{
	public int LastDepth { get; private set; }

	public List<MyRoomFloorDepthItemController> m_Widgets = null;
	private int m_WidgetsCount = 0;
	#region Initialize

	/// <summary>
	/// セットアップ
	/// </summary>
	public virtual void Init()
	{
		// すでに初期化済みの場合は、リストデータを全消去し、新規でリスト作成
		if (m_Widgets != null)
		{
			m_Widgets.Clear();
			m_Widgets = null;
		}

		// 初期化
		m_WidgetsCount = 1;
		m_Widgets = new List<MyRoomFloorDepthItemController>();

		// 子要素を回して、UIWidgetのカウント
		SearchWidget( this.transform );

		LastDepth = 0;
		SetDepthDelta(this.LastDepth);

		return;
	}

	/// <summary>
	/// trans以下からUIWidgetをカウント
	/// </summary>
	/// <param name="trans">Trans.</param>
	protected void SearchWidget(Transform trans)
	{
		// 自分がUIWidgetの場合
		MyRoomFloorDepthItemController widget = trans.GetComponent<MyRoomFloorDepthItemController>();
		if (widget != null)
		{
			m_WidgetsCount = widget.InitDepth(m_WidgetsCount);
			widget.SetID(m_WidgetsCount);

			// 配列に格納
			m_Widgets.Add(widget);

			m_WidgetsCount += 1;
		}

		// 子要素を回して、Depth更新
		int max = trans.childCount;
		for (int i = 0; i < max; ++i)
		{
			SearchWidget(trans.GetChild(i));
		}
	}
	#endregion
	#region Depth All Update

	/// <summary>
	/// Depth更新
	/// </summary>
	public virtual int SetDepthDelta(int delta)
	{
		int nextDepth = delta;

		// IDでソート
		m_Widgets.Sort(CompareByID);

		// 子から見ていく前面にある方から確認
		int len = m_Widgets.Count;
		for (int i = 0; i < len; ++i)
		{
			nextDepth = m_Widgets[i].SetDepthDelta(nextDepth) + 1;
		}

		this.LastDepth = nextDepth;
		return m_Widgets.Count;
	}

	/// <summary>
	/// IDで比較
	/// </summary>
	private static int CompareByID(MyRoomFloorDepthItemController a, MyRoomFloorDepthItemController b)
	{
		if (a == null) return 0;
		if (b == null) return 0;
		if (a.gameObject == null) return 0;
		if (b.gameObject == null) return 0;

		// 距離順
		if (a.Pos() > b.Pos()) return -1;
		else if (a.Pos() < b.Pos()) return 1;

		// 距離同じならID順
		if (a.Pos() == b.Pos())
		{
			if (a.m_Id > b.m_Id) return 1;
			else if (a.m_Id < b.m_Id) return -1;
		}
		return 0;
	}

	void Update()
	{
		if (this.m_Widgets != null)
		{
			SetDepthDelta(1);
		}
	}

	#endregion
	#region List

	/// <summary>
	/// リストを最前面に移動
	/// </summary>
	/// <param name="a_Item"></param>
	public void UpdateList(MyRoomFloorDepthItemController a_Item)
	{
		if ( this.m_Widgets == null )
		{
			return;
		}

		// リストの最後尾に移動
		m_Widgets.Remove ( a_Item );
		// The item gets the newest ID, so among items with equal Pos it sorts last and receives
		// the highest depth. An item not already in the list is simply added.
		a_Item.SetID( m_WidgetsCount );
		m_Widgets.Add( a_Item );
		m_WidgetsCount++;
	}

	/// <summary>
	/// リストを最背面に移動
	/// </summary>
	/// <param name="a_Item"></param>
	public void DestroyList(MyRoomFloorDepthItemController a_Item)
	{
		if ( m_Widgets == null )
		{
			return;
		}

		// Resets the item's depth before removing it, since Update no longer reaches items outside
		// the list.
		a_Item.SetDepthDelta( 0 );
		m_Widgets.Remove ( a_Item );
	}

	/// <summary>
	/// 定位置の更新
	/// </summary>
	public void Save_InitDepth()
	{
		// Requires Init to have run first, or m_Widgets is null and the loop throws.
		for(int i=0; i < m_Widgets.Count; i++)
		{
			m_Widgets[i].Save_InitDepth();
		}
	}
	#endregion
}
