/*
 * Fills text stamps by index. The first time an index beyond the list is used, a stamp is created;
 * otherwise the existing stamp is relabelled and reactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextStampPageController : BaseStampPageController
{
	public void SetLabel(int index, string label, Action onClick)
	{
		if(m_Stamps == null)
		{
			m_Stamps = new List<StampController>();
		}
		// A new stamp is appended rather than placed at index, so indices must arrive in order.
		if(index + 1 > m_Stamps.Count)
		{
			GameObject go = NGUITools.AddChild(gameObject, m_StampPrefab);
			StampController stampCtrl = go.GetComponent<StampController>();
			stampCtrl.Label.text = label;
			m_Stamps.Add(stampCtrl);
			EventDelegate.Add(go.GetComponent<UIButton>().onClick, () =>
			{
				// m_Done latches after the first click, so later clicks on any stamp sharing it do
				// nothing.
				if(!m_Done)
				{
					stampCtrl.Click();
					if(onClick != null)
					{
						onClick();
					}
				}
				m_Done = true;
			});
		}
		else
		{
			m_Stamps[index].Label.text = label;
			m_Stamps[index].gameObject.SetActive(true);
		}
	}
}
