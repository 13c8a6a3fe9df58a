/*
 * Log list view. When shown, it re-lays its table and resets its scroll view. Create only
 * recenters the scroll view and ignores its arguments.
 */
using UnityEngine;

public class LogListController : BaseListController
{
	private static float PAGE_WIDTH = 560f;

    private static int DEFAULT_PAGE_INDEX = -1;


	// Use this for initialization
	void Awake ()
	{
	}

	void Start () 
	{
	}

    public override void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
		if (isShow)
		{
			//Recalculate X coordinate of scroll handle
			m_ScrollView.GetComponent<UITable>().Reposition();
			m_ScrollView.GetComponent<UIScrollView>().ResetPosition();
		}
    }
   
	public override void Create(object param, int itemPerPage)
	{
		m_ScrollView.GetComponent<UICenterOnChild>().Recenter();
	}
	
	protected override void AddItemToPage (GameObject page, object itemData)
	{
	}
}
