/*
 * Builds one reward row: a range label for a span of ranks, one gift cell per reward item, and a
 * border when the player's rank falls inside the span. RankRewardItem wraps an item number, count
 * and type in the GiftBoxData that the gift cells display.
 */
using UnityEngine;
using Solnelix.Models;

public class RankRewardItem
{
	public int itemNo;
	public int itemCount;
	public GiftBoxData gift;
	
	public RankRewardItem( GameItemType type, int no, int count )
	{
		this.itemNo = no;
		this.itemCount = count;
		
		Solnelix.Models.Gift itemData = new Solnelix.Models.Gift();
		itemData._itemId = no;
		itemData.ItemType = type;
		
		// The gift box is stamped with the current local time as its date string.
		gift = new GiftBoxData(string.Empty,itemNo,itemCount,System.DateTime.Now.ToString());
		gift.gift = itemData;
	}
}

public class RankingRewardPage : MonoBehaviour 
{
	[SerializeField]
	protected Teldanor.UIPrefabReference m_Prefabs;
	
	[SerializeField]
	protected GameObject m_Parent;
	
	[SerializeField]
	protected GameObject m_Border;
	
	private void Start()
	{

	}
	
	private void Update()
	{
	}
	
	public bool SetData( RankReward reward, int myRank )
	{
		GameObject obj = Instantiate(m_Prefabs[0]) as GameObject;
		obj.transform.SetParent(m_Parent.transform, false);
		
		obj.name = "rank_" + reward.start.ToString() + "-" + reward.end.ToString();
		
		// 順位表示
		RankingRewardRank rank = obj.GetComponent<RankingRewardRank>();
		rank.SetData(reward.start, reward.end);

		// 自分の順位に枠
		if( myRank >= reward.start && ( reward.end < 0 || myRank <= reward.end ) )
		{
			m_Border.SetActive(true);
		}
		else
		{
			m_Border.SetActive(false);
		}
		
		// 報酬表示
		for( int cnt = 0; cnt < reward.items.Count; cnt ++ )
		{
			obj = Instantiate(m_Prefabs[1]) as GameObject;
			obj.transform.SetParent(m_Parent.transform, false);
			obj.name = "reward_" + (cnt + 1).ToString();
	
			GiftItemCellController cell = obj.GetComponent<GiftItemCellController>();
			cell.UpdateCellData( reward.items[cnt].gift );
		}
		
		//UITable排列再設定
		UITable table = m_Parent.GetComponent<UITable>();
		table.Reposition();
		table.repositionNow = true;
		
		// Returns whether the border is showing, which RankingList.SetReward uses to find the
		// player's reward row.
		return m_Border.activeSelf;
	}
}
