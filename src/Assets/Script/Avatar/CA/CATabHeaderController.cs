/*
 * Styles a tab header. The active tab gets a wider 'tab_on' background at higher depth and an
 * '_on' icon at the origin. An inactive tab gets a narrower 'tab_off' background and an '_off'
 * icon raised 8 units.
 */
using UnityEngine;

public class CATabHeaderController : BaseTabHeaderController
{
	private bool m_FirstTime = true;

	protected override void SetTabBackground()
	{
		// The first call is silent, so initial setup plays no select sound. Every later state
		// change plays it.
		if (m_FirstTime)
		{
			m_FirstTime = false;
		}
		else
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
		}

		if (IsOn)
		{
			m_Background.spriteName = "tab_on";
			m_Background.depth = 9;
			m_Background.width = 180;
		}
		else
		{
			m_Background.spriteName = "tab_off";
			m_Background.depth = 4;
			m_Background.width = 164;
		}
	}

	protected override void SetTabIcon()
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
			m_Icon.transform.localPosition = new Vector3(0f, 8f, 0f);
			m_Icon.MakePixelPerfect();
		}
	}
}
