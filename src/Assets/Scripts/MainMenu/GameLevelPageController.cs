/*
 * Splits a ClassData list into pages of five, one prefab instance per page under the banner base,
 * then repositions the grid, hooks centering to DragBanner and shows the current page.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldanor; 
using Solnelix.Models;

public class GameLevelPageController : BannerController {

	[SerializeField]
	protected UIPrefabReference			m_Prefabs;

	// Use this for initialization
	void Start () {
		base.Start ();
		// Shows only when a SetData call has already built at least one page.
		if (m_max > 0) Show (true);
	}

	public void SetData(List<ClassData> data, System.Action<int> onClick){
		if (data == null) return;

		int num = 5;
		// The page count is the ceiling of count/5: 12 items give 2 full pages plus 1 for the
		// remaining 2, so 3.
		m_max = data.Count / num;
		if (data.Count % num > 0) 
			m_max++;

		for (int i = 0; i < m_max; i++) {
			GameObject go = Instantiate (m_Prefabs [0]) as GameObject;
			go.transform.SetParent (m_BannerBase.transform, false);
			go.name = BannerBase + i.ToString ("000");		

			GamePlantPage page = go.GetComponent<GamePlantPage> ();
			page.SetData (i, data, onClick);
			m_banner.Add (go);
		}

		UIGrid grid = m_BannerBase.GetComponent<UIGrid> ();
		grid.Reposition ();

		m_center = m_BannerBase.GetComponent<UICenterOnChild> ();
		m_center.onCenter = DragBanner;

		SetPage(m_now);

	}

	/// <summary>
	/// Same paging as the other overload, but pages are AvatarInfoGamePlantPage filled with the
	/// player's levels.
	/// </summary>
	public void SetData(List<MyPageProfileGameLevel> levels, List<ClassData> data){
		if (data == null) return;

		int num = 5;
		m_max = data.Count / num;
		if (data.Count % num > 0) 
			m_max++;

		for (int i = 0; i < m_max; i++) {
			GameObject go = Instantiate (m_Prefabs [0]) as GameObject;
			go.transform.SetParent (m_BannerBase.transform, false);
			go.name = BannerBase + i.ToString ("000");		
			
			AvatarInfoGamePlantPage page = go.GetComponent<AvatarInfoGamePlantPage> ();
			page.SetData (i, levels, data);
			m_banner.Add (go);
		}

		UIGrid grid = m_BannerBase.GetComponent<UIGrid> ();
		grid.Reposition ();

		m_center = m_BannerBase.GetComponent<UICenterOnChild> ();
		m_center.onCenter = DragBanner;

		SetPage(m_now);
		
	}

	// Update is called once per frame
	void Update () {

	}
}
