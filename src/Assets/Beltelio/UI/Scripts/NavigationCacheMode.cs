namespace Beltelio.UI
{
    /// <summary>
    /// Whether a page left by navigation is kept for reuse: never, while the cache has room, or always.
    /// </summary>
    public enum NavigationCacheMode
    {
        Disabled,
        Enabled,
        Required,
    }
}
