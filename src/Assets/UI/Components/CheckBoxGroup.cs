using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チェックボックスのグループ（複数選択できる）
/// m_MaxCheck が 0 より大きければ、それ以上はチェックできない
/// </summary>
public class CheckBoxGroup : MonoBehaviour
{
	[SerializeField] private List<RadioBoxController> m_CheckBoxes;
	[SerializeField] private int m_MaxCheck;

	/// <summary>
	/// 初期化（すべて未チェック）
	/// </summary>
	public void Init()
	{
		for (int counter = 0; counter < m_CheckBoxes.Count; counter++)
		{
			int index = counter;
			m_CheckBoxes [counter].Init (()=>{
				this.OnTapCheckBox(index);
			});
		}
	}

	public void Reset()
	{
		for (int counter = 0; counter < m_CheckBoxes.Count; counter++)
		{
			m_CheckBoxes[counter].SetCheck(false);
		}
	}

	/// <summary>
	/// チェックを切り替える
	/// </summary>
	public void OnTapCheckBox(int tag)
	{
		if (tag < 0 || tag >= m_CheckBoxes.Count)
		{
			return;
		}

		bool check = !m_CheckBoxes [tag].IsCheck;
		if (check && m_MaxCheck > 0 && GetCurrentCheck().Count >= m_MaxCheck)
		{
			return;
		}
		m_CheckBoxes [tag].SetCheck (check);
	}

	/// <summary>
	/// チェックされている番号（昇順）
	/// </summary>
	public List<int> GetCurrentCheck()
	{
		var result = new List<int>();
		for (int counter = 0; counter < m_CheckBoxes.Count; counter++)
		{
			if (m_CheckBoxes[counter].IsCheck)
			{
				result.Add(counter);
			}
		}
		return result;
	}
}
