/*
 * Configures the medicine popup for skill recovery. OnSet stores a "recoverSkill" action, and
 * forwards the payload to the base only when it holds "callback", because the base indexes that
 * key directly. Using the medicine runs the recovery action at once, then shrinks and closes
 * without running the base callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix.Models;
using Solnelix;

namespace ZendeTra
{
	public class SkillRecoveryPopupController : MedicinePopup
	{
		#region VARS
		private System.Action m_RecoverSkill;
		#endregion

        #region OVERRIDE

        protected override void Initialize()
        {
            m_FormatMessage = Solnelix.SR.SkillRecoveryMessage;
            m_ItemType = Solnelix.SR.SkillRecoveryMedicine;

            base.Initialize();
        }

        public override void OnSet(object data)
        {
            // The payload must be a dictionary, because a null payload throws at ContainsKey.
            var o = data as Dictionary<string, object>;
            if (o.ContainsKey("recoverSkill"))
            {
                this.m_RecoverSkill = o["recoverSkill"] as System.Action;
            }

            if (o.ContainsKey("callback"))
            {
                base.OnSet(data);
            }
            else
            {
                // Passing null makes the base skip the callback lookup while it still builds the
                // price layout.
                base.OnSet(null);
            }
        }
        #endregion

		#region ON_EVENT_UI
		public void OnUseMedicineTap()
		{
			// Requires that "recoverSkill" was supplied in OnSet, since it is invoked with no null
			// check.
			this.m_RecoverSkill();
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
			{
				this.Close(Beltelio.UI.CloseType.Cancel);
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			}));
		}
		#endregion


	}
}
