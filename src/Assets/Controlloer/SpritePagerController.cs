/*
 * Shows the current page as a one-based "current/total" label; for example, index 2 of 5 reads
 * "3/5".
 */
using UnityEngine;

public class SpritePagerController : BasePagerController
{
    [SerializeField] private UILabel m_PageLabel;

    private int m_PageCount;

    public override void Begin(int count, int startIndex)
    {
        // The total is stored before Set so that the first label already uses it.
        m_PageCount = count;
        Set(startIndex);
    }

    public override void Set(int current)
    {
        m_PageLabel.text = string.Format("{0}/{1}", current + 1, m_PageCount);
    }
}
