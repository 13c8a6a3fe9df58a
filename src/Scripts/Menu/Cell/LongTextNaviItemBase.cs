using UnityEngine;

/// <summary>
/// Navigation item that shows a title and a long text (UINavigation.PushNavigationItemWithText).
/// </summary>
[RequireComponent(typeof(NavigationItemIndentifier))]
public abstract class LongTextNaviItemBase : NaviItemBase
{
    public abstract void SetText(string title, string text);

    public override void SetData(object data)
    {
    }
}
