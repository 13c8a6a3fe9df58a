/*
 * Creates one clickable bonus item for each uncleared monthly quest location. LocationId counts
 * from one: LocationId 1 puts the prefab under m_Parents[0], and that parent's UIWidget is passed
 * to the item with the location data.
 */
using Solnelix.Models;
using UnityEngine;

public class DailyBonusController : MonoBehaviour
{
	[SerializeField] private GameObject m_ItemPrefab;
	[SerializeField] private GameObject[] m_Parents;

	public void CreateItem()
	{
		var enumData = MyPageModel.Instance.GetMonthlyQuestLocations();
		
		//----------------------------------------------------------------
		foreach(var Data in enumData)
		{			
			//-----マス目クリア
			if( Data.IsCleared == true){
				continue;

			}
			int Index = Data.LocationId - 1;
			GameObject item = NGUITools.AddChild(m_Parents[Index],m_ItemPrefab);
			
			DailyBonusItem itemScript = item.GetComponent<DailyBonusItem>();
			itemScript.Set(m_Parents[Index].GetComponent<UIWidget>(),Data);
		}

	}
}
