using UnityEngine;

/// <summary>
/// タブの見出し
/// </summary>
public class TabHeader : MonoBehaviour
{
	[SerializeField]
	private UILabel[] m_Titles;

	public void SetTitle(string title)
	{
		for (int i = 0; i < m_Titles.Length; i++)
		{
			m_Titles[i].text = title;
		}
	}
}
