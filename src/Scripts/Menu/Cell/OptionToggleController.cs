using UnityEngine;
using System;

/// <summary>
/// An ON/OFF switch of the option menu.
/// </summary>
public class OptionToggleController : MonoBehaviour
{
    [SerializeField]
    private UIToggle _toggle = null;

    public event Action<bool> ToggleChangedEvent;

    private bool _isSetting;

    void Awake()
    {
        EventDelegate.Add(_toggle.onChange, OnToggleChanged);
    }

    public void SetToggleStatus(bool isOn)
    {
        _isSetting = true;
        _toggle.value = isOn;
        _isSetting = false;
    }

    private void OnToggleChanged()
    {
        if (_isSetting)
        {
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        if (ToggleChangedEvent != null)
        {
            ToggleChangedEvent(_toggle.value);
        }
    }
}
