/*
 * Binds six option toggles to UserSettings: BGM, SE, general push and three kinds of coupon push.
 * Start subscribes each handler first and then sets each toggle from its stored value. Each
 * handler writes the toggle's new state back to its setting.
 */
using UnityEngine;

public class OptionMenuCellController : MonoBehaviour {
    #region Inspector
    [SerializeField]
    private OptionToggleController BGMToggleController = null;
    [SerializeField]
    private OptionToggleController SEToggleController = null;
    [SerializeField]
    private OptionToggleController PushToggleController = null;
    [SerializeField]
    private OptionToggleController PushCouponAddToggleController = null;
    [SerializeField]
    private OptionToggleController PushCouponExpireToggleController = null;
    [SerializeField]
    private OptionToggleController PushCouponLimitToggleController = null;
    #endregion
    void Start ()
    {
        // Handlers are attached before SetToggleStatus runs, so if setting the status raises
        // ToggleChangedEvent, the handler only writes back the value that was just read.
        BGMToggleController.ToggleChangedEvent += BGMToggleChanged;
        SEToggleController.ToggleChangedEvent += SEToggleChanged;
        PushToggleController.ToggleChangedEvent += PushToggleChanged;
        PushCouponAddToggleController.ToggleChangedEvent += PushCouponAddToggleChanged;
        PushCouponExpireToggleController.ToggleChangedEvent += PushCouponExpireToggleChanged;
        PushCouponLimitToggleController.ToggleChangedEvent += PushCouponLimitToggleChanged;


        BGMToggleController.SetToggleStatus(UserSettings.IsBGMOn);
        SEToggleController.SetToggleStatus(UserSettings.IsSEOn);

        PushToggleController.SetToggleStatus(UserSettings.IsPushOn);
        PushCouponAddToggleController.SetToggleStatus(UserSettings.IsPushCouponAddOn);
        PushCouponExpireToggleController.SetToggleStatus(UserSettings.IsPushCouponExpireOn);
        PushCouponLimitToggleController.SetToggleStatus(UserSettings.IsPushCouponLimitOn);
    }

    private void BGMToggleChanged(bool isOn)
    {
        // Returns early when the stored value already matches, so IsBGMOn is assigned only on a
        // real change; the other handlers assign unconditionally.
        if (UserSettings.IsBGMOn == isOn)
        {
            return;
        }
        UserSettings.IsBGMOn = isOn;
    }

    private void SEToggleChanged(bool isOn)
    {
        UserSettings.IsSEOn = isOn;
    }

    private void PushToggleChanged(bool isOn)
    {
        UserSettings.IsPushOn = isOn;
    }

    private void PushCouponAddToggleChanged(bool isOn)
    {
        UserSettings.IsPushCouponAddOn = isOn;
    }

    private void PushCouponExpireToggleChanged(bool isOn)
    {
        UserSettings.IsPushCouponExpireOn = isOn;
    }

    private void PushCouponLimitToggleChanged(bool isOn)
    {
        UserSettings.IsPushCouponLimitOn = isOn;
    }
}
