/*
 * Collects the UIWidgets under this object at Awake, giving each the first widget's depth, and
 * later shifts them all by a base depth passed in by DepthController.
 */
using UnityEngine;
using System.Collections.Generic;

public class DepthItemController : MonoBehaviour {

	protected List<UIWidget> m_Widgets;
	protected List<int> m_Depth;
	private int m_MasterDepth = -1;
	
	
	/// 初期化
	protected virtual void Awake()
	{
		m_Widgets = new List<UIWidget>();
		m_Depth = new List<int>();
		SearchWidget(transform);
	}
	/// 深度設定
	/// @return 設定した数
	public virtual int SetDepthDelta(int delta)
	{
		for(int i = 0; i < m_Widgets.Count; ++i)
		{
			m_Widgets[i].depth = delta + m_Depth[i];
		}
		
		return m_Widgets.Count;
	}

    /// <summary>
    /// World y position, which DepthController uses to sort items.
    /// </summary>
    public float Pos()
    {
        return gameObject.transform.position.y;
    }

	protected void SearchWidget(Transform trans)
	{
		var item = trans.GetComponent<UIWidget>();
		if(item != null)
		{
			m_Widgets.Add(item);
			if(m_MasterDepth == -1)
			{
				m_MasterDepth = item.depth;
			}

			// Every widget after the first takes the first one's depth, so m_Depth holds one
			// repeated value and SetDepthDelta gives all widgets delta plus that value.
			item.depth = m_MasterDepth;
			m_Depth.Add(item.depth);
		}
		
		int len = trans.childCount;
		for(int i = 0; i < len; ++i)
		{
			SearchWidget(trans.GetChild(i));
		}
	}
}
