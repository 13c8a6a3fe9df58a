/*
 * Builds a three-column grid of buttons from the recently used magic words, destroying any earlier
 * set first. A tap sends that button's label to the password popup as input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solnelix.Models;

public class LastInputController : MonoBehaviour
{
	[SerializeField]
	GameObject m_BtnPrefab;
	[SerializeField]
	GameObject m_Grid;
	[SerializeField] PasswordPopupController m_PasswordPopup;

	List<LastInputButton> m_Btns;

	public void Create()
	{
		if (m_Btns == null)
		{
			m_Btns = new List<LastInputButton>();
		}
		else
		{
			for (int i = 0; i < m_Btns.Count; ++i)
			{
				Destroy(m_Btns[i].gameObject);
			}
			m_Btns.Clear();
		}

		int itemX = 185;
		int itemY = 90;
		int x = -itemX;
		int y = 0;
		List<string> words = MissionModel.Instance.RecentUsedMagicWords.ToList();
		for (int i = 0; i < words.Count; ++i)
		{
			// The loop index is copied so each button's callback keeps its own value.
			int index = i;
			GameObject item = NGUITools.AddChild(m_Grid, m_BtnPrefab);
			item.transform.localPosition = new Vector3(x, y, 1);
			LastInputButton laseInputBtn = item.GetComponent<LastInputButton>();
			laseInputBtn.Init(words[i], () => { OnBtnTap(index); });

			m_Btns.Add(laseInputBtn);

			// Columns sit at x = -185, 0 and 185. In C#, -185 % 3 is -2, 0 % 3 is 0 and 185 % 3 is
			// 2, so only the third column wraps to a new row 90 units lower.
			if (x % 3 == 2)
			{
				x = -itemX;
				y -= itemY;
			}
			else
			{
				x += itemX;
			}
		}
	}

	void OnBtnTap(int index)
	{
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		m_PasswordPopup.SetInput(m_Btns[index].GetLabel());
	}
}
