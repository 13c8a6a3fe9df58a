// Stand-in for KeyboardPlugin (the native keyboard plug-in): there is no native keyboard, so it is never shown.
public static class KeyboardPlugin
{
	public static bool IsShow { get { return false; } }

	public static void Hide()
	{
	}
}
