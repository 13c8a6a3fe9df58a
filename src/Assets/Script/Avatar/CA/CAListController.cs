/*
 * Shows a paged list of avatar choices. Create builds the pages through the base class and routes
 * the pager's page changes out through onChange. AddItemToPage fills each cell from the item
 * database according to the list type. OnClickPrev and OnClickNext step one page by moving the
 * scroll bar and then notify the scroll view.
 */
using System;
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;

namespace ZendeTra
{

	public class CAListController : BaseListController
	{
		public Action<int, int> onChange;

		public override void Create(object param, int itemPerPage)
		{
			base.Create(param, itemPerPage);

			// This hookup only works when the list's pager is a CAPagerController.
			var pager = m_PagerController as CAPagerController;

			pager.onChange = OnChange;
		}

		protected override void AddItemToPage(GameObject page, object id)
		{
			GameObject item = NGUITools.AddChild(page, m_ItemPrefab);
			var i = item.GetComponent<CAItemController>();

			// The id is unboxed as int. Face and Hair read avatar parts, while Top and Bottom read
			// equipment. Any other list type leaves the cell unset.
			switch ((CAItemType)m_ListType)
			{
				case CAItemType.Face:
					i.SetItem(GameDb.From<AvatarPartsData>().Get((int)id) ,CAItemType.Face);
					break;
				case CAItemType.Hair:
					i.SetItem(GameDb.From<AvatarPartsData>().Get((int)id), CAItemType.Hair);
					break;
				case CAItemType.Top:
					i.SetItem(GameDb.From<EquipmentData>().Get((int)id), CAItemType.Top);
					break;
				case CAItemType.Bottom:
					i.SetItem(GameDb.From<EquipmentData>().Get((int)id), CAItemType.Bottom);
					break;
			}
		}

		void OnChange(int current, int max)
		{
			if (onChange != null)
			{
				onChange(current, max);
			}
		}

		public void OnClickPrev()
		{
			// The scroll bar value from 0 to 1 maps onto page indexes 0 to PageCount-1. With 5
			// pages, a value of 0.5 gives page 2, and stepping back gives 1/4 = 0.25.
			var page = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));

			page--;
			var value = ((float)page) / (PageCount - 1);

			m_ScrollBar.value = value;
			
			// UpdatePosition moves the content to the new scroll bar value. onDragFinished then
			// lets listeners react as they would after a drag.
			var scrollView = m_ScrollView.GetComponent<UIScrollView>();
			if (scrollView != null)
			{
				scrollView.UpdatePosition();
				scrollView.onDragFinished();
			}
		}

		public void OnClickNext()
		{
			var page = Mathf.RoundToInt(m_ScrollBar.value * (PageCount - 1));

			// Mirrors OnClickPrev, but steps one page forward.
			page++;
			var value = ((float)page) / (PageCount - 1);

			m_ScrollBar.value = value;
			
			var scrollView = m_ScrollView.GetComponent<UIScrollView>();
			if (scrollView != null)
			{
				scrollView.UpdatePosition();
				scrollView.onDragFinished();
			}
		}
	}
}
