/*
 * Shows a one-based "current/total" page label, or "0/0" when there are no pages. It forwards
 * every change, with the zero-based index and the total, to the optional onChange listener.
 */
using UnityEngine;
using System;

public class TextPagerController : BasePagerController
{
    [SerializeField] private UILabel m_PageLabel;
    private int m_PageCount;

    public Action<int, int> onChange;

    public override void Begin(int count, int startIndex)
    {
        m_PageCount = count;
        Set(startIndex);
    }

    public override void Set(int current)
    {
        if (m_PageCount > 0)
            m_PageLabel.text = string.Format("{0}/{1}", current + 1, m_PageCount);
        else
            m_PageLabel.text = "0/0";

        if (onChange != null)
            onChange(current, m_PageCount);
    }
}
