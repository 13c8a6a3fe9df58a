namespace Beltelio.UI
{
    public enum CloseType
    {
        Ok,
        Cancel,
    }
}
