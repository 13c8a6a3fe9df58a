/*
 * A tab header button with on and off looks. Clicking an off tab marks it on and calls OnSelect.
 * It then swaps the background and icon sprites and moves the background up from its base
 * position; turning off reverses this. IsOn gates every transition, so a repeated call with the
 * same state does nothing. The base position must be set before the first animation, or the move
 * targets the default zero vector.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
public class BaseTabHeaderController : MonoBehaviour
{
    [SerializeField] protected UISprite m_Background;
    [SerializeField] protected UISprite m_Icon;
    [SerializeField] protected string m_IconNamePrefix;

    public Action OnSelect;
    /// <summary>
    /// This is the resting local position, recorded by the tab controller; the raised "on" position
    /// is derived from it.
    /// </summary>
    private Vector3 m_BasePosition;
    public bool IsOn { get; protected set; }

    public void SetBasePosition(Vector3 pos)
    {
        m_BasePosition = pos;
    }

    protected virtual void OnClick()
    {
        // A tab that is already on ignores clicks, so OnSelect fires once per selection.
        if (!IsOn)
        {
            IsOn = true;
            if (OnSelect != null)
                OnSelect();
            // A click always animates; an immediate move is available only through ChangeToOn and
            // ChangeToOff.
            SetShow(false);
        }
    }

    public virtual void ChangeToOn(bool immediate)
    {
        if (!IsOn)
        {
            IsOn = true;
            SetShow(immediate);
        }
    }

    public virtual void ChangeToOff(bool immediate = false)
    {
        if (IsOn)
        {
            IsOn = false;
            SetShow(immediate);
        }
    }

    protected virtual void SetShow(bool immediate)
    {
        if (IsOn)
        {
            SetTabBackground();
            SetTabIcon();
            ShowAnim(immediate);
        }
        else
        {
            SetTabBackground();
            SetTabIcon();
            ShowAnim(immediate);
        }
    }

    protected virtual void SetTabBackground()
    {
        if (IsOn)
        {
            m_Background.spriteName = "tab_closet_on";
            // A depth of 3 versus 1 draws the active tab's background above the inactive ones.
            m_Background.depth = 3;
            m_Background.MakePixelPerfect();
        }
        else
        {
            m_Background.spriteName = "tab_closet_off";
            m_Background.depth = 1;
            m_Background.MakePixelPerfect();
        }
    }

    protected virtual void SetTabIcon()
    {
        if (IsOn)
        {
            m_Icon.spriteName = m_IconNamePrefix + "_on";
            m_Icon.transform.localPosition = Vector3.zero;
            m_Icon.MakePixelPerfect();
        }
        else
        {
            m_Icon.spriteName = m_IconNamePrefix + "_off";
            // An off icon is raised 6 units within its parent, while an on icon sits at the
            // parent's origin.
            m_Icon.transform.localPosition = new Vector3(0, 6, 0);
            m_Icon.MakePixelPerfect();
        }
    }

    protected virtual void ShowAnim(bool immediate)
    {
        if (IsOn)
        {
            var tempPos = m_BasePosition;
            // The active background sits 13 units above the base; for example, base y 100 becomes
            // 113, eased over 0.2 seconds with an overshoot.
            tempPos.y += 13;
            if (immediate)
                m_Background.transform.localPosition = tempPos;
            else
                HOTween.To(m_Background.transform, 0.2f, new TweenParms().Prop("localPosition", tempPos).Ease(EaseType.EaseOutBack));
        }
        else
        {
            // Turning off returns the background exactly to the recorded base position.
            var tempPos = m_BasePosition;
            if (immediate)
                m_Background.transform.localPosition = tempPos;
            else
                HOTween.To(m_Background.transform, 0.2f, new TweenParms().Prop("localPosition", tempPos).Ease(EaseType.EaseOutBack));
        }
    }
}
