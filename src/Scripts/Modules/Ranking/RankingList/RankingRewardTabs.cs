using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tab bar for ranking lists. Scene-placed default tabs come first, and extra tabs are instantiated
/// and joined to the same toggle group.
/// </summary>
public class RankingRewardTabs : MonoBehaviour 
{
	/// <summary>
	/// プレハブ
	/// </summary>
	[SerializeField]
	protected Teldanor.UIPrefabReference m_Prefabs;
	
	/// <summary>
	/// 親オブジェクト
	/// </summary>
	[SerializeField]
	protected GameObject m_Parent;
	
	/// <summary>
	/// プレハブLIST
	/// </summary>
	private List<UIToggle> m_Tabs;
	
	/// <summary>
	/// シーン設置用プレハブ
	/// </summary>
	[SerializeField]
	private UIToggle[] m_DefaultTab;
	
	/// <summary>
	/// リストスクロールバー
	/// </summary>
	[SerializeField]
	private UIScrollBar m_ScrollBar;
	
	/// <summary>
	/// GROUP値
	/// 最後に作成したScrollBarが有効になるとそちらのGROUPが優先的に展開されてしまう
	/// </summary>
	private int m_GroupNo;

	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void InitTab()
	{
		if( m_Tabs == null )
		{
			m_Tabs = new List<UIToggle>();
			
			// 設置１ボックス
			if( m_DefaultTab != null )
			{
				for( int cnt = 0; cnt < m_DefaultTab.Length; cnt ++ )
				{
					if( m_DefaultTab[cnt] == null ) continue;
					
					m_Tabs.Add(m_DefaultTab[cnt]);
					// The group of the last non-null default tab is kept, so created tabs toggle
					// exclusively with the default ones.
					m_GroupNo = m_DefaultTab[cnt].group;
				}
				
				// GetStartTab returns -1 when no tab starts active, and then every tab is switched
				// off.
				int index = GetStartTab();
				
				for( int cnt = 0; cnt < m_Tabs.Count; cnt ++ )
				{
					if( cnt != index && m_Tabs[cnt] != null )
					{
						m_Tabs[cnt].value = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the tab.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='list'>
	/// List.
	/// </param>
	public void AddTab( int index, string title, RankingList list )
	{
		if( m_Tabs == null )
		{
			InitTab();
		}
		
		// Indexes covered by default tabs only update the title; no tab is created.
		if( index < m_DefaultTab.Length )
		{
			if( m_DefaultTab[index] == null ) return;
			
			TabHeader tabHeader = m_DefaultTab[index].GetComponent<TabHeader>();
			if( tabHeader != null && title != null )
			{
				tabHeader.SetTitle(title);
			}
			
			return;
		}
		
		// タブを作成
		GameObject obj = Instantiate(m_Prefabs[0]) as GameObject;
		obj.transform.SetParent(m_Parent.transform, false);
		
		UIToggle toggle = obj.GetComponent<UIToggle>();
		toggle.group = m_GroupNo;
		
			UIToggledObjects objs = NGUITools.AddMissingComponent<UIToggledObjects>(toggle.gameObject);
			List<GameObject> activate = new List<GameObject>();
			List<GameObject> deactivate = new List<GameObject>();
			
			// 表示リスト追加
			activate.Add(list.gameObject);
			// The scroll bar is shown together with this tab's list.
			activate.Add(m_ScrollBar.gameObject);
		
			objs.activate = activate;
			objs.deactivate = deactivate;		
		
		TabHeader header = obj.GetComponent<TabHeader>();
		if( header != null )
		{
			header.SetTitle(title);
		}

		m_Tabs.Add(toggle);
	}

	/// <summary>
	/// Reposition this instance.
	/// </summary>
	public void Reposition()
	{
		UIGrid table = this.gameObject.GetComponent<UIGrid>();
		if( table != null )
		{
			table.Reposition();
			table.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Gets the start tab.
	/// </summary>
	/// <returns>
	/// The start tab.
	/// </returns>
	public int GetStartTab()
	{
		int index = m_Tabs.FindIndex(obj => obj.startsActive);
		return index;
	}
	
	/// <summary>
	/// Gets the select tab.
	/// </summary>
	/// <returns>
	/// The select tab.
	/// </returns>
	public int GetSelectTab()
	{
		// Returns -1 when no tab is selected.
		int select = m_Tabs.FindIndex(obj => obj.value);
		return select;
	}	
}
