using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tabbed set of RankingList objects. The first m_DefaultCount lists are placed in the scene, and
/// the rest are instantiated from m_Prefabs[0].
/// </summary>
public class RankingRewardList : MonoBehaviour 
{
	[SerializeField]
	protected Teldanor.UIPrefabReference m_Prefabs;
	
	[SerializeField]
	protected GameObject m_Parent;
	
	private List<RankRewardInfo> m_Reward;
	
	/// <summary>
	/// ランキングListスクリプト
	/// </summary>
	private List<RankingList> m_List;
	
	/// <summary>
	/// 通常ランキングリスト
	/// </summary>
	[SerializeField]
	private RankingList[] m_DefaultList;
	private int m_DefaultCount;
	
	/// <summary>
	/// タブリスト
	/// </summary>
	[SerializeField]
	private RankingRewardTabs m_Tabs;
	
	private RankingSceneController.RankScene m_RankScene;
	private MissionLevelData.MiniGameType m_GameType;
	
	//--------------------

	/// <summary>
	/// オブジェクトアクティブ時のコールバック
	/// </summary>
	public System.Action<GameObject> onEnable;

	/// <summary>
	/// 順位取得エラー
	/// </summary>
	public System.Action<int> errorPopup;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

	private void SetReward( RankingSceneController.RankType type, bool total, int pageMax, Solnelix.Models.RANKING_TYPE gameType, int[] friends, System.Action<RankData> myRank )
	{
		if( m_Reward == null ) return;
		
		// Starts after the scene-placed lists, so their reward entries are not built twice.
		for( int cnt = m_DefaultCount; cnt < m_Reward.Count; cnt ++ )
		{
			GameObject obj = Instantiate(m_Prefabs[0]) as GameObject;
			obj.transform.SetParent(m_Parent.transform, false);
			
			RankingList rankingList = obj.GetComponent<RankingList>();
			// Each list gets its own reward entries and the player's rank for that set.
			rankingList.InitList(m_RankScene, type, m_GameType, total, m_Reward[cnt].reward, pageMax, gameType, friends, myRank, m_Reward[cnt].myRank);
			
			rankingList.onEnable = onEnable;
			rankingList.errorPopup = errorPopup;

			m_List.Add(rankingList);
			// AddTab creates a new tab only for indexes beyond the scene's default tabs.
			m_Tabs.AddTab(cnt, m_Reward[cnt].title, rankingList);
		}
		
		m_Tabs.Reposition();
	}
		
	/// <summary>
	/// Inits the list.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='list'>
	/// List.
	/// </param>
	public void InitList( RankingSceneController.RankScene scene, RankingSceneController.RankType type, bool total, object list, int pageMax, Solnelix.Models.RANKING_TYPE gameType, MissionLevelData.MiniGameType game, int[] friends, System.Action<RankData> myRank )
	{
		m_RankScene = scene;
		m_GameType = game;
		
		m_List = new List<RankingList>();
		
		m_Reward = list as List<RankRewardInfo>;
		
		if( m_DefaultList != null )
		{
			// Null slots still count, so the index of each later entry stays aligned with
			// m_Reward.
			m_DefaultCount = m_DefaultList.Length;
			
			for( int cnt = 0; cnt < m_DefaultCount; cnt ++ )
			{
				if( m_DefaultList[cnt] == null ) continue;
				
				// When no reward data exists for this slot, a default RankRewardInfo is used.
				RankRewardInfo info = new RankRewardInfo();
				
				if( m_Reward != null && m_Reward.Count > cnt )
				{
					info = m_Reward[cnt];
				}
				
				m_DefaultList[cnt].InitList(m_RankScene, type, m_GameType, total, info.reward, pageMax, gameType, friends, myRank, info.myRank);
				// onEnable and errorPopup are copied here, so they must be assigned before
				// InitList.
				m_DefaultList[cnt].onEnable = onEnable;
				m_DefaultList[cnt].errorPopup = errorPopup;
				m_List.Add(m_DefaultList[cnt]);
				m_Tabs.AddTab(cnt, info.title, m_DefaultList[cnt]);
			}
		}
		
		if( m_Reward != null && m_Reward.Count > m_DefaultCount )
		{
			SetReward(type, total, pageMax, gameType, friends, myRank);
		}
	}

	/// <summary>
	/// Determines whether this instance is calc the specified calc.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is calc the specified calc; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='calc'>
	/// If set to <c>true</c> calc.
	/// </param>
	public void IsCalc( bool calc )
	{
		// Calls made before InitList have no effect.
		if( m_List == null ) return;
		
		for( int cnt = 0; cnt < m_List.Count; cnt++ )
		{
			if( m_List[cnt] == null ) continue;
			
			m_List[cnt].IsCalc = calc;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is disable the specified disable.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is disable the specified disable; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='disable'>
	/// If set to <c>true</c> disable.
	/// </param>
	public void IsDisable( bool disable )
	{
		if( m_List == null ) return;
		
		for( int cnt = 0; cnt < m_List.Count; cnt++ )
		{
			if( m_List[cnt] == null ) continue;
			
			m_List[cnt].IsDisable = disable;
		}
	}
	
	/// <summary>
	/// Gets the select tab.
	/// </summary>
	/// <returns>
	/// The select tab.
	/// </returns>
	public int GetSelectTab()
	{
		return m_Tabs.GetSelectTab();
	}	
}
