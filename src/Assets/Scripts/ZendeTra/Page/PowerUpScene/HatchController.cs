/*
 * Slides two hatch panels apart or together with HOTween position tweens. Awake places both panels
 * at their open positions and sets IsOpen. Open(bool) returns early when the state already
 * matches. Otherwise it records the new state at once and tweens both panels over HATCH_TIME,
 * easing out when opening and easing in when closing.
 */
using UnityEngine;
using Holoville.HOTween;

public class HatchController : MonoBehaviour
{
    public bool IsOpen { get; private set; }

    [SerializeField] private UISprite m_Left;
    [SerializeField] private UISprite m_Right;
    
    public const float HATCH_TIME = 0.3f;

    /// <summary>
    /// Local x positions: closed puts the panels at -135 and 144, and open moves them out to -461
    /// and 440.
    /// </summary>
    private Vector3 m_LeftClosePosition = new Vector3(-135, 0, 0);
    
    private Vector3 m_LeftOpenPosition = new Vector3(-461, 0, 0);

    private Vector3 m_RightClosePosition = new Vector3(144, 0, 0);
    
    private Vector3 m_RightOpenPosition = new Vector3(440, 0, 0);

    void Awake()
    {
        this.m_Left.transform.localPosition = m_LeftOpenPosition;
        this.m_Right.transform.localPosition = m_RightOpenPosition;

        IsOpen = true;
    }

    public void Open(bool isOpen)
    {
        if (IsOpen == isOpen)
        {
            return;
        }

        // IsOpen changes before the tween ends, so during the animation it reports the target
        // state, and a call in the reverse direction is not skipped.
        IsOpen = isOpen;

        if (isOpen == true)
        {
            HOTween.To(this.m_Left.transform, HATCH_TIME, new TweenParms()
                                                    .Prop("localPosition", m_LeftOpenPosition)
                                                    .Ease(EaseType.EaseOutQuad));

            HOTween.To(this.m_Right.transform, HATCH_TIME, new TweenParms()
                                                    .Prop("localPosition", m_RightOpenPosition)
                                                    .Ease(EaseType.EaseOutQuad));
        }
        else
        {
            HOTween.To(this.m_Left.transform, HATCH_TIME, new TweenParms()
                                                    .Prop("localPosition", m_LeftClosePosition)
                                                    .Ease(EaseType.EaseInQuad));

            HOTween.To(this.m_Right.transform, HATCH_TIME, new TweenParms()
                                                    .Prop("localPosition", m_RightClosePosition)
                                                    .Ease(EaseType.EaseInQuad));
        }
    }
}
