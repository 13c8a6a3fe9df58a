/*
 * Base for paged stamp lists. Each page holds six stamps, pages sit 640 units apart on x, and each
 * page has a matching pager entry. CreatePage sizes the page set for a stamp count, reusing pages
 * and parking spares under m_InactivePage. Subclasses then fill the pages in SetStamp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class ListBaseStampController : MonoBehaviour
{        
    [SerializeField]
    protected GameObject m_PagePrefab;

    [SerializeField]
    protected StampPagerController m_PagerController;

    [SerializeField]
    protected Transform m_InactivePage;

    protected List<BaseStampPageController> m_Pages;

	private bool m_Enable;
	/// <summary>
	/// When false, the pager is hidden while there is a single page.
	/// </summary>
	public bool IsPageEnable
	{
		get
		{
			return m_Enable;
		}
		set
		{
			m_Enable = value;
		}
	}
	/// <summary>
	/// Does nothing here; subclasses override it.
	/// </summary>
	public virtual void SetStamp(List<string> stamp, System.Action onClick, System.Object obj)
	{

	}

	protected void CreatePage(int stampCount)
    {
        // Rounds up: 13 stamps give 2 full pages plus 1 partial page, so 3 pages.
        int pageCount = stampCount / 6;
        if (stampCount % 6 != 0)
        {
            pageCount++;
        }
		m_PagerController.gameObject.SetActive (true);
        if (m_Pages == null)
        {
            m_Pages = new List<BaseStampPageController>();
        }
		
        // When growing, new pages go after the existing ones and each adds a pager entry; then
        // every page is enabled and reset.
        if (m_Pages.Count < pageCount)
        {
            int deltaPage = pageCount - m_Pages.Count;

            int tempCount = m_Pages.Count;

            for (int i = 0; i < deltaPage; i++)
            {
                GameObject newPage = NGUITools.AddChild(gameObject, m_PagePrefab);
                newPage.transform.localPosition = new Vector3((i + tempCount) * 640, 0f, 0f);
                m_Pages.Add(newPage.GetComponent<BaseStampPageController>());

                m_PagerController.AddPage();
            }
			
            for (int i = 0; i < m_Pages.Count; i++)
            {
                EnactivePage(i);
            }
        }
        else if (m_Pages.Count > pageCount)
        {
            for (int i = 0; i < pageCount; i++)
            {
                EnactivePage(i);
            }
            for (int i = pageCount; i < m_Pages.Count; i++)
            {
                DeactivePage(i);
            }
        }
        else
        {
            for (int i = 0; i < pageCount; i++)
            {
                EnactivePage(i);
            }
        }

		// With zero pages or several pages, the pager stays active.
		if (pageCount == 1)
		{
			m_PagerController.gameObject.SetActive(m_Enable);
		}
    }

    protected void DeactivePage(int index)
    {
        m_Pages[index].gameObject.SetActive(false);
        m_Pages[index].transform.parent = m_InactivePage;
        m_PagerController.DeactivePager(index);
    }

    protected void EnactivePage(int index)
	{
		// Only a parked page is reparented and repositioned; the stamps of every enabled page are
		// reset either way.
		if (!m_Pages[index].gameObject.activeSelf)
		{
			m_Pages[index].transform.parent = transform;
			m_Pages[index].transform.localPosition = new Vector3(index * 640, 0f, 0f);
			m_Pages[index].gameObject.SetActive(true);
			m_PagerController.EnactivePager(index);
		}
		m_Pages[index].ResetStamp();
    }
};
