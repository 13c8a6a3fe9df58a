/// <summary>
/// Callback telling a delegate which title a navigation item is about to show.
/// </summary>
public interface IUINavigationDelegate
{
	void NavigationItemWillAppear(string titleName);
}
