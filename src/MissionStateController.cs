/*
 * Tints a mission item and its title sprite grey by a dim amount and shows or hides its matching
 * notice. Only RGB is changed, so alpha is kept. The exact values 0.6 and 0.0 also switch the
 * title's scale tween off or on.
 */
using UnityEngine;

public class MissionStateController : MonoBehaviour {
	
    [SerializeField]
    private UISprite _titleSprite;

	[SerializeField]
	private MatchingNotice m_Notice;
	
    /// <summary>
    /// In light mode the color is percent itself, and exactly 1.0 starts the scale tween. Otherwise
    /// the color is 1 - percent, and exactly 0.6 stops it.
    /// </summary>
    public void SetDisableByPercent(float percent, bool isTurnLight = false)
    {
        var result = _titleSprite.color;
        if (isTurnLight)
        {
            if (percent == 1.0f)
            {
                _titleSprite.GetComponent<TweenScale>().enabled = isTurnLight;
            }
            result.r = percent;
            result.g = percent;
            result.b = percent;
        }
        else
        {
            if (percent == 0.6f)
            {
                _titleSprite.GetComponent<TweenScale>().enabled = isTurnLight;
            }
            result.r = 1.0f - percent;
            result.g = 1.0f - percent;
            result.b = 1.0f - percent;
        }

        _titleSprite.color = result;
		this.gameObject.GetComponent<UISprite>().color = result;
	}

    /// <summary>
    /// Color is 1 - percent, so 0.3 gives RGB 0.7. Only exact 0.6 (off) and 0.0 (on) touch the
    /// scale tween, and any other value leaves it as it is.
    /// </summary>
    public void SetDisableByPercentSlowly(float percent)
    {
        var result = _titleSprite.color;
        result.r = 1.0f - percent;
        result.g = 1.0f - percent;
        result.b = 1.0f - percent;
        _titleSprite.color = result;

        if (percent == 0.6f)
        {
            _titleSprite.GetComponent<TweenScale>().enabled = false;
        }

        if (percent == 0.0f)
        {
            _titleSprite.GetComponent<TweenScale>().enabled = true;
        }
		this.gameObject.GetComponent<UISprite>().color = result;
	}

	private void Awake()
	{
		// The notice starts hidden until SetNotice shows it.
		if (m_Notice != null)
		{
			m_Notice.Out();
		}
	}

	public void SetNotice(bool notice)
	{
		if (m_Notice == null)
		{
			return;
		}

		if (notice == true)
		{
			m_Notice.In();
		}
		else
		{
			m_Notice.Out();
		}
	}
}
