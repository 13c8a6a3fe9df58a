/*
 * Tab header that draws the on sprite at depth 3 when on, else the off sprite at depth 1.
 */
using UnityEngine;

public class ChatTabGroupController : BaseTabHeaderController
{
    protected override void SetTabBackground()
    {
		if (IsOn)
		{
			m_Background.spriteName = "tab_closet_on";
			m_Background.depth = 3;
		}
		else
		{
			m_Background.spriteName = "tab_closet_off";
			m_Background.depth = 1;
		}
    }
}
