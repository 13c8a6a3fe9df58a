/*
 * Switches a tab's background between the on and off sprites and draws the on tab above the others
 * (depth 3 against 1). It plays the select sound on every change except the first call.
 */
using Solnelix.Api.Client;
using UnityEngine;

public class ClosetTabHeaderController : BaseTabHeaderController {
    private bool m_FirstTime = true;

    protected override void SetTabBackground() {
        if (m_FirstTime) {
            m_FirstTime = false;
        }
        else {
            
             SoundManager.Instance.PlaySE("Sound/SE/se_select");
           
        }
        if(this.IsOn) {
            m_Background.spriteName = "tab_on";
			m_Background.depth = 3;
        }
        else {
            m_Background.spriteName = "tab_off";
            m_Background.depth = 1;
        }
    }
}
