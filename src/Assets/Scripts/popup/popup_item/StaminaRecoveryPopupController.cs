/*
 * Sets up the shared medicine popup for stamina recovery. When the medicine is used, it asks the
 * profile model to refill stamina to its maximum and closes once that request completes.
 */
using UnityEngine;

namespace ZendeTra
{
	public class StaminaRecoveryPopupController : MedicinePopup
	{
        protected override void Initialize()
        {
            m_FormatMessage = Solnelix.SR.StaminaMessage;
            m_ItemType = Solnelix.SR.StaminaMedicine;

            base.Initialize();
        }

        public void OnUseMedicineTap()
        {
            // The buy and shop buttons are turned off before the request is sent, so they can't be
            // tapped while it is pending.
            Disabled();

            Solnelix.Models.ProfileModel.Instance.ChangeUpdateStamina(global::Solnelix.Models.ProfileModel.STM_TYPE.MAX, 0).OnCompleted((result) =>
            {
                this.OnCloseTap();
            });
        }
	}
}
