/*
 * Keeps a row of page-indicator sprites in step with a UIScrollBar. AddPage creates indicators,
 * RePosition lays out the grid and recounts the active ones, and each scroll change lights the
 * indicator nearest the bar's value.
 */
using UnityEngine;
using System.Collections.Generic;

public class StampPagerController : MonoBehaviour {
	[SerializeField] GameObject m_PagerPrefab;

	private List<UISprite> m_Pagers;

	private int m_CurrentActive;

	// Use this for initialization
	void Start ()
	{
		EventDelegate.Add(GetComponent<UIScrollBar>().onChange, UpdatePager);
	}

	public void AddPage()
	{
		if(m_Pagers == null)
		{
			m_Pagers = new List<UISprite>();
		}
		GameObject go = NGUITools.AddChild(gameObject, m_PagerPrefab);
		m_Pagers.Add(go.GetComponent<UISprite>());
	}

	public void DeactivePager(int index)
	{
		m_Pagers[index].gameObject.SetActive(false);
	}

	public void EnactivePager(int index)
	{
		m_Pagers[index].gameObject.SetActive(true);
	}

	public void RePosition()
	{
		GetComponent<UIGrid>().Reposition();
		// Must follow any Deactive or Enactive change, because UpdatePager reads this cached
		// active count.
		CountActive();
	}

	private void CountActive()
	{
		m_CurrentActive = 0;
		for(int i = 0; i < m_Pagers.Count; i++)
		{
			if(m_Pagers[i].gameObject.activeSelf)
			{
				m_CurrentActive++;
			}
		}
	}

	private void UpdatePager()
	{
		if(m_Pagers == null || UIProgressBar.current == null)
		{
			return;
		}
		// Maps the 0 to 1 bar value onto the active indicators: with 4 active, a value of 0.5
		// gives round(1.5) = 2. The loop indexes all pagers, active or not.
		int page = Mathf.RoundToInt(UIProgressBar.current.value * (m_CurrentActive - 1));
		for(int i = 0; i < m_Pagers.Count; i++)
		{
			if(i == page)
			{
				m_Pagers[i].spriteName = "pager_on";
			}
			else
			{
				m_Pagers[i].spriteName = "pager_off";
			}
			m_Pagers[i].MakePixelPerfect();
		}
	}
}
