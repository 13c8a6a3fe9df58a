/*
 * Builds one scrollable tab of catalogue quests. It instantiates prefabs under m_Parent and then
 * repositions the table. Prefab 0 is a quest cell, prefab 1 is a placeholder shown when the list
 * is empty, and prefab 2 is a banner block. SetData creates one cell per row, hands each the
 * "Piece" or "Item" atlas, wires the cell's navigation tap to this list's onClick, and wires the
 * icon tap straight to the caller's callback. It turns m_Notice on if any row is flagged.
 * SetBanner adds the banner block once and refreshes its loaders on each call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Teldanor;


public class CatalogQuestList : MonoBehaviour
{
	[SerializeField]
	protected UIPrefabReference m_Prefabs;

	[SerializeField]
	protected GameObject m_Parent;
	[SerializeField]
	protected UITable m_Table;

    [SerializeField]
    protected GameObject m_Notice;

	private List<CatalogueData> m_Data;
	private List<CatalogQuestCellController> m_List;
    private List<SLoadObj> m_Loader;
    private List<CatalogQuestBannerContent> m_Banner;
    private Dictionary<string, SLoadObj> m_Pictures;
    private CatalogQuestBannerController m_BannerSet;

    public Action<int> onClick;

	void Start()
	{
	}

	void Update()
	{
	}
		
    /// <summary>
    /// The atlas dictionary must contain "Piece" and "Item" keys. A null list changes nothing
    /// except hiding the notice, and an empty list adds only the placeholder.
    /// </summary>
    public void SetData(List<CatalogueData> data, Action<CatalogueData> callback, Dictionary<string, UIAtlas> atlas)
	{
        if (m_Notice != null) {
            m_Notice.SetActive(false);
        }
        if (data == null) {
			return;
		}
		if ( data.Count == 0) {
			var item = GameObject.Instantiate(m_Prefabs[1]) as GameObject;
			item.transform.SetParent(m_Parent.transform, false);
			m_Table.Reposition();
            m_Table.repositionNow = true;
			return;
		}
		// On a repeat call, the existing cells are kept and only release their atlas, and new
		// cells are added after them.
		if (m_List == null) {
			m_List = new List<CatalogQuestCellController>();
		} else {
			ReleaseAtlas();
		}
		for (var i = 0; i < data.Count; i++) {
			var item = GameObject.Instantiate(m_Prefabs[0]) as GameObject;
			item.transform.SetParent(m_Parent.transform, false);
			// Each cell object is named after its row's Index.
			item.name = data[i].Index.ToString();
			CatalogQuestCellController cell = item.GetComponent<CatalogQuestCellController>();
			if (data[i].ItemType == GameItemType.PaintPiece) {
				cell.SetData(i, data[i], atlas["Piece"] );
			} else {
				cell.SetData(i, data[i], atlas["Item"] );
			}
			// Navigation taps go through OnClickNavi, so whatever onClick holds at tap time is
			// used, even if it is set after this call.
			cell.onClick = OnClickNavi;
			cell.onIcon = callback;
			m_List.Add (cell);
            if (data[i].Notice) {
                if (m_Notice != null) {
                    m_Notice.SetActive(true);
                }
            }
		}
		m_Table.Reposition();
        m_Table.repositionNow = true;
		m_Data = data;
	}

	private void OnClickNavi(int scene)
	{
		if (onClick != null) {
			onClick(scene);
		}
	}

	public void ReleaseAtlas()
	{
		if (m_List == null) return;
		for (var i = 0; i < m_List.Count; i++) {
			m_List[i].ReleaseAtlas();
		}
	}

	/// <summary>
	/// The banner object is created at most once, and only when the first non-empty banner list
	/// arrives.
	/// </summary>
	public void SetBanner(List<SLoadObj> loader, List<CatalogQuestBannerContent> catalogue, Dictionary<string, SLoadObj> pictures)
	{
		m_Loader = loader;
		m_Banner = catalogue;
		m_Pictures = pictures;

		if( m_BannerSet == null && m_Banner.Count > 0 ) {
			var item = GameObject.Instantiate(m_Prefabs[2]) as GameObject;
			item.transform.SetParent(m_Parent.transform, false);
			m_BannerSet = item.GetComponent<CatalogQuestBannerController>();
		}

		if( m_BannerSet != null ) {
			m_BannerSet.SetLoader(m_Loader, m_Banner, m_Pictures);
		}
	}

	/// <summary>
	/// Same as the public overload, but reuses the stored lists and also calls SetTexture on the
	/// banner.
	/// </summary>
	private void SetBanner()
	{
		if( m_BannerSet != null ) {
            m_BannerSet.SetLoader(m_Loader, m_Banner, m_Pictures);
			m_BannerSet.SetTexture();
		}
	}
}
