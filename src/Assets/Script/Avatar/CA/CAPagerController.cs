/*
 * Shows the page as a one-based "current/total" label and reports each zero-based page with the
 * total to onChange.
 */
using System;
using UnityEngine;

public class CAPagerController : BasePagerController
{

	[SerializeField]
	private UILabel m_Label;

	private int m_Max;

	public Action<int, int> onChange;

	public override void Begin(int count, int startIndex)
	{
		m_Max = count;

		Set(startIndex);
	}

	public override void Set(int current)
	{
		// For example, index 0 of 5 pages shows "1/5".
		m_Label.text = string.Format("{0}/{1}", (current + 1), (m_Max));

		if(onChange != null)
		{
			onChange(current, m_Max);
		}
	}
}
