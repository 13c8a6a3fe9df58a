namespace Teldanor
{
    /// <summary>
    /// Sets toggles regardless of their group rule (a grouped toggle may be switched off).
    /// </summary>
    public static class UIToggleController
    {
        public static void SelectForce(UIToggle toggle, bool value)
        {
            if (toggle == null)
            {
                return;
            }

            bool canBeNone = toggle.optionCanBeNone;
            toggle.optionCanBeNone = true;
            toggle.value = value;
            toggle.optionCanBeNone = canBeNone;
        }
    }
}
