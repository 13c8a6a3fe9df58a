/*
 * Fills one page of AvatarInfoGamePlant slots from the class data list. Each entry's mini-game
 * type is matched against the player's level list.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class AvatarInfoGamePlantPage : MonoBehaviour
{
	[SerializeField]
	private AvatarInfoGamePlant[] m_GameLevel;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	public void SetData(int page, List<MyPageProfileGameLevel> levels, List<ClassData> data)
	{
		int dataIndex = 0;
		for (int i = 0; i < m_GameLevel.Length; i++) {
			// The page offset is slot count times page. With 4 slots, page 2 and slot 1, the index
			// is 9.
			dataIndex = m_GameLevel.Length * page + i;
			if (dataIndex >= data.Count) {
				// Past the end of the data, the slot gets an empty name, which makes it hide its
				// level.
				m_GameLevel [i].SetData (i, -1, 0, string.Empty);
				continue;
			}
			if (levels == null) {
				m_GameLevel [i].SetData (i, -1, 0, data [dataIndex].Name);
				continue;
			}
			// This linear search takes the first matching level. If j reaches Count, nothing
			// matched and the slot shows "?".
			int j = 0;
			for (; j < levels.Count; j++) {
				if (data[dataIndex].MiniGameType == levels[j].MiniGameType) {
					m_GameLevel[i].SetData(i, (int)levels[j].MiniGameType, levels[j].MasteryLevel, data[dataIndex].Name);
					break;
				}
			}
			if (j == levels.Count) {
				m_GameLevel[i].SetData(i, -1, 0, data[dataIndex].Name);
			}
		}
	}
	
	/// <summary>
	/// Returns the number of slots per page, or 0 when the array is unassigned.
	/// </summary>
	public int GetCellCount()
	{
		if (m_GameLevel == null) {
			return 0;
		}
		return m_GameLevel.Length;
	}
}
