using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 壁の家具・敷物のDepth管理：保存された順（Depth 1 が一番前）に並べる
/// </summary>
public class MyRoomWallDepthController : MonoBehaviour
{
	[SerializeField]
	private int m_StartDepth = 10;

	public void Sort()
	{
		List<MyRoomAllOnFurnitureBase> l_List = new List<MyRoomAllOnFurnitureBase>();
		foreach (MyRoomAllOnFurnitureBase l_Furniture in GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true))
		{
			if (l_Furniture.m_MyFurniture != null) l_List.Add(l_Furniture);
		}
		//奥（Depthの大きいもの）から描く。新しく置いたもの（0）が一番前、並べた後は1から振り直す
		l_List.Sort((a, b) => b.m_MyFurniture.Depth.CompareTo(a.m_MyFurniture.Depth));

		int l_Depth = m_StartDepth;
		for (int i = 0; i < l_List.Count; ++i)
		{
			l_Depth = l_List[i].SetDepth(l_Depth) + 1;
			l_List[i].m_MyFurniture.Depth = l_List.Count - i;	//一番前が1
		}
	}
}
