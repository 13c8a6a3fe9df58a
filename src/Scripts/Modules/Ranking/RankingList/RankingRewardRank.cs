/*
 * Sets a label to a rank span, so (4, 10) shows as "4～10位", and an end below 0 is open-ended, so
 * (101, -1) shows as "101位～".
 */
using UnityEngine;

public class RankingRewardRank : MonoBehaviour 
{
	/// <summary>
	/// 掲載順位
	/// </summary>
	[SerializeField]
	protected UILabel _rankRange;
	
	private void Start()
	{
		
	}
	
	private void Update()
	{
		
	}
	
	public void SetData( int start, int end )
	{
		string str = null;
		if( end < 0 )
		{
			str = string.Format("{0}位～", start);
		}
		else
		{
			str = string.Format("{0}～{1}位", start, end);
		}
		
		_rankRange.text = str;
	}
}
