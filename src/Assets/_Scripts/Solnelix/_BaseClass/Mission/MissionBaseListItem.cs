/*
 * Base list cell. Init sets the data and then adds the tap callback to the button's onClick,
 * DebugInit adds only the callback, and subclasses fill in SetData.
 */
using UnityEngine;
using Solnelix.Models;

public class MissionBaseListItem : MonoBehaviour
{
    [SerializeField] protected UIButton m_Button;
    [SerializeField] protected UIWidget m_Widget;

    public bool IsVisible { get { return m_Widget.isVisible; } }

    public virtual void DebugInit(EventDelegate.Callback onTap)
    {
        EventDelegate.Add(m_Button.onClick, onTap);
    }

    public virtual void Init(object data, EventDelegate.Callback onTap)
    {
        SetData(data);
        EventDelegate.Add(m_Button.onClick, onTap);
    }

    public virtual void SetData(object data)
    {
        
    }
}
