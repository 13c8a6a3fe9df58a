/*
 * Wires tab headers to lists so that selecting header i shows list i, hides every other list and
 * turns every other header off. Start must run before any click, so that each header has its
 * callback and base position.
 */
using UnityEngine;

public class BaseTabController : MonoBehaviour
{
    [SerializeField] protected BaseListController[] m_Lists;
    [SerializeField] protected BaseTabHeaderController[] m_TabHeaders;
    public BaseListController CurrentList { get; protected set; }
    protected virtual void Start()
    {
        for (var i = 0; i < m_TabHeaders.Length; i++)
        {
            // Copied on each iteration so each lambda captures its own index rather than the
            // loop's final value.
            var index = i;
            m_TabHeaders[i].OnSelect = () => OnSelectTab(index);
            m_TabHeaders[i].SetBasePosition(m_TabHeaders[i].transform.localPosition);
        }
    }

    protected virtual void OnSelectTab(int tag)
    {
        for (var i = 0; i < m_Lists.Length; i++)
        {
            if (i == tag)
            {
                m_Lists[i].Show(true);
                CurrentList = m_Lists[i];
            }
            else
                m_Lists[i].Show(false);
        }

        for(var i = 0; i < m_TabHeaders.Length; i++)
        {
            if(i != tag)
                m_TabHeaders[i].ChangeToOff();
        }
    }
}
