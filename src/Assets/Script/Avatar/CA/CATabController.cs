/*
 * Sets up the four avatar creation tabs (face, hair, top and bottom), each with its own paged list
 * of default item ids from the game database, plus one shared prev/next arrow control. Every list
 * reports its page changes to OnChange, which updates the arrow and stores the page. Arrow clicks
 * go to whichever list is current. Start needs m_Lists to hold at least four CAListController
 * entries in face, hair, top, bottom order, with the face list shown first.
 */
using System;
using System.Linq;
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;
using ZendeTra;

public class CATabController : BaseTabController
{

	/// <summary>
	/// Every list shows eight items per page.
	/// </summary>
	private int ITEM_PER_PAGE = 8;

	[SerializeField]
	private ArrowController m_Arrow;

	private int Page;

	private int PageMax;
	
	protected override void Start()
	{
		base.Start();

		// Ids that are multiples of 1000 are dropped from each list, so 2000 is left out while
		// 2001 stays.
		var topList = GameDb.From<EquipmentData>()
							.GetDefaults(EquipmentType.Body)
							.Select(s => s.Id)
							.Where(s => s % 1000 != 0)
							.ToList();

		var bottomList = GameDb.From<EquipmentData>()
							.GetDefaults(EquipmentType.Foot)
							.Select(s => s.Id)
							.Where(s => s % 1000 != 0)
							.ToList();

		var hairList = GameDb.From<AvatarPartsData>()
							.GetDefaults(AvatarPartsType.Haircut)
							.Select(s => s.Id)
							.Where(s => s % 1000 != 0)
							.ToList();

		var faceList = GameDb.From<AvatarPartsData>()
							.GetDefaults(AvatarPartsType.Face)
							.Select(s => s.Id)
							.Where(s => s % 1000 != 0)
							.ToList();

		// Each list is sorted by descending id, so the highest id is shown first.
		topList.Sort((e1, e2) =>
			 {
				 return e2.CompareTo(e1);
			 });

		bottomList.Sort((e1, e2) =>
			 {
				 return e2.CompareTo(e1);
			 });

		hairList.Sort((e1, e2) =>
			 {
				 return e2.CompareTo(e1);
			 });

		faceList.Sort((e1, e2) =>
			 {
				 return e2.CompareTo(e1);
			 });

		m_TabHeaders[0].ChangeToOn(true);

		m_Lists[0].SetListType((int)CAItemType.Face);
		m_Lists[0].Create(faceList, ITEM_PER_PAGE);
		m_Lists[0].Show(true);

		// Each list reports its page changes here. The cast requires the entry to be a
		// CAListController.
		var list = m_Lists[0] as CAListController;

		list.onChange = OnChange;

		m_Lists[1].SetListType((int)CAItemType.Hair);
		m_Lists[1].Create(hairList, ITEM_PER_PAGE);
		m_Lists[1].Show(false);

		list = m_Lists[1] as CAListController;

		list.onChange = OnChange;

		m_Lists[2].SetListType((int)CAItemType.Top);
		m_Lists[2].Create(topList, ITEM_PER_PAGE);
		m_Lists[2].Show(false);

		list = m_Lists[2] as CAListController;

		list.onChange = OnChange;

		m_Lists[3].SetListType((int)CAItemType.Bottom);
		m_Lists[3].Create(bottomList, ITEM_PER_PAGE);
		m_Lists[3].Show(false);

		list = m_Lists[3] as CAListController;

		list.onChange = OnChange;

		if(m_Arrow != null)
		{
			m_Arrow.onClickPrev = OnClickPrev;
			m_Arrow.onClickNext = OnClickNext;

			// Sets the arrow to page 0 of 1 until a list reports its real page count.
			m_Arrow.SetValue(0, 1, true);
		}

		CurrentList = m_Lists[0];
	}

	/// <summary>
	/// Page and PageMax hold the last page reported by any list, not only the current one.
	/// </summary>
	void OnChange(int current, int max)
	{
		if(m_Arrow != null)
		{
			m_Arrow.SetValue(current, max, true);
		}

		Page = current;
		PageMax = max;
	}

	public void OnClickPrev()
	{
		var list = CurrentList as CAListController;

		if(list != null)
		{
			list.OnClickPrev();
		}
	}

	public void OnClickNext()
	{
		var list = CurrentList as CAListController;

		if(list != null)
		{
			list.OnClickNext();
		}

	}
}
