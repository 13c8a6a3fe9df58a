using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 床の上のもの（家具・キャラ）一つ分のDepth管理。配下のUIWidgetの相対Depthを保ったまま並べ替える
/// </summary>
public class MyRoomFloorDepthItemController : MonoBehaviour
{
	public int m_Id { get; private set; }

	private List<UIWidget> m_Widgets = null;
	private List<int> m_Depth = null;
	private int m_BaseDepth = 0;

	/// <summary>
	/// 初期化：ウィジェットを探し、保存されていた並び順からIDを返す
	/// </summary>
	public int InitDepth(int a_Count)
	{
		Search();
		MyRoomAllOnFurnitureBase l_Furniture = GetComponent<MyRoomAllOnFurnitureBase>();
		if (l_Furniture != null && l_Furniture.m_MyFurniture != null && l_Furniture.m_MyFurniture.Depth > a_Count)
		{
			return l_Furniture.m_MyFurniture.Depth;
		}
		return a_Count;
	}

	public void SetID(int a_Id)
	{
		m_Id = a_Id;
	}

	/// <summary>
	/// Depth設定
	/// @return 最後に使ったDepth
	/// </summary>
	public int SetDepthDelta(int a_Delta)
	{
		if (m_Widgets == null) Search();
		m_BaseDepth = a_Delta;
		int l_Last = a_Delta;
		for (int i = 0; i < m_Widgets.Count; ++i)
		{
			if (m_Widgets[i] == null) continue;
			m_Widgets[i].depth = a_Delta + m_Depth[i];
			if (m_Widgets[i].depth > l_Last) l_Last = m_Widgets[i].depth;
		}
		return l_Last;
	}

	/// <summary>
	/// 現在の基準Depth
	/// </summary>
	public int Depth()
	{
		if (m_Widgets == null) Search();
		return m_Widgets.Count > 0 ? m_BaseDepth : 0;
	}

	/// <summary>
	/// 足元の高さ（低いほど手前）
	/// </summary>
	public float Pos()
	{
		UIWidget l_Widget = GetComponent<UIWidget>();
		if (l_Widget == null) return transform.position.y;
		return transform.position.y - l_Widget.height * 0.5f * transform.lossyScale.y;
	}

	/// <summary>
	/// 今の並び順を家具データに残す
	/// </summary>
	public void Save_InitDepth()
	{
		MyRoomAllOnFurnitureBase l_Furniture = GetComponent<MyRoomAllOnFurnitureBase>();
		if (l_Furniture != null && l_Furniture.m_MyFurniture != null)
		{
			l_Furniture.m_MyFurniture.Depth = m_Id;
		}
	}

	private void Search()
	{
		m_Widgets = new List<UIWidget>();
		m_Depth = new List<int>();
		SearchWidget(transform);
		int l_Min = int.MaxValue;
		for (int i = 0; i < m_Widgets.Count; ++i) l_Min = Mathf.Min(l_Min, m_Widgets[i].depth);
		for (int i = 0; i < m_Widgets.Count; ++i) m_Depth.Add(m_Widgets[i].depth - l_Min);
		m_BaseDepth = m_Widgets.Count > 0 ? l_Min : 0;
	}

	//別のDepth管理が付いている子（乗っているキャラなど）は含めない
	private void SearchWidget(Transform a_Trans)
	{
		if (a_Trans != transform && a_Trans.GetComponent<MyRoomFloorDepthItemController>() != null) return;
		UIWidget l_Widget = a_Trans.GetComponent<UIWidget>();
		if (l_Widget != null) m_Widgets.Add(l_Widget);
		for (int i = 0; i < a_Trans.childCount; ++i)
		{
			SearchWidget(a_Trans.GetChild(i));
		}
	}
}
