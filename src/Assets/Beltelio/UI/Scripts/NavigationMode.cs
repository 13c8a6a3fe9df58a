namespace Beltelio.UI
{
    public enum NavigationMode
    {
        New,
        Back,
    }
}
