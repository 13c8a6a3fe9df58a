/*
 * Keeps exactly one of its RadioBoxController entries checked. Init links each box's tap to
 * OnTapCheckBox with that box's list index, and both Init and Reset check the first box.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadioBoxGroup : MonoBehaviour
{
	[SerializeField] private List<RadioBoxController> m_RadioBoxes;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		for (int counter = 0; counter < m_RadioBoxes.Count; counter++)
		{
			// This copy gives each closure its own index; the shared loop variable would have
			// moved on to its final value by the time a tap arrives.
			int index = counter;
			m_RadioBoxes [counter].Init (()=>{
				this.OnTapCheckBox(index);
			});
		}
		m_RadioBoxes [0].SetCheck (true);
	}

	public void Reset()
	{
		m_RadioBoxes [0].SetCheck (true);
		for (int counter = 1; counter < m_RadioBoxes.Count; counter++)
		{
			m_RadioBoxes[counter].SetCheck(false);
		}
	}

	protected void OnTapCheckBox(int tag)
	{
		// Tapping a box that is already checked does nothing, so a box cannot be unchecked by
		// tapping it.
		if (!m_RadioBoxes [tag].IsCheck)
		{
			for (int counter = 0; counter < m_RadioBoxes.Count; counter++)
			{
				if (counter != tag)
				{
					m_RadioBoxes [counter].SetCheck (false);
				}
				else
				{
					m_RadioBoxes [counter].SetCheck (true);
				}
			}
		}
	}
}
