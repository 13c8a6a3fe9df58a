/*
 * Collects every DepthItemController under this object and renumbers their widget depths in order
 * of screen height, highest first, giving each item a depth range after the earlier ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class DepthController : MonoBehaviour {

	protected List<DepthItemController> m_Widgets;
	
	/// 初期化
	public virtual void Init()
	{
		m_Widgets = new List<DepthItemController>();
		SearchWidget(transform);
	}
	/// 深度設定
	/// @return 設定した数
	public virtual int SetDepthDelta(int delta)
	{
		int l_depth = delta;

		m_Widgets.Sort(CompareByID);

		for(int i = 0; i < m_Widgets.Count; ++i)
		{
			// Each item starts at the running depth plus the widgets earlier items set: delta 10
			// with items of 3 and 2 widgets gives 10, then 13.
			l_depth += m_Widgets[i].SetDepthDelta(l_depth);
		}
		// Returns the number of items, not the number of widgets.
		return m_Widgets.Count;
	}

	/// ID比較
	private static int CompareByID(DepthItemController a, DepthItemController b)
    {
        // Null entries compare as equal to anything.
        if(a == null) return 0;
        if(b == null) return 0;
        if(a.gameObject == null) return 0;
        if(b.gameObject == null) return 0;
        
        if (a.Pos() > b.Pos()) return -1;
        if (a.Pos() < b.Pos()) return 1;
        
        return 0;
    }
	protected void SearchWidget(Transform trans)
	{
		var item = trans.GetComponent<DepthItemController>();
		if(item != null)
		{
			m_Widgets.Add(item);
		}
		
		int len = trans.childCount;
		for(int i = 0; i < len; ++i)
		{
			SearchWidget(trans.GetChild(i));
		}
	}
}
