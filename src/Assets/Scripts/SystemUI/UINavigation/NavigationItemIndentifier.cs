using UnityEngine;

/// <summary>
/// Names a UINavigation item: the menu title shown while the item is on top.
/// </summary>
[RequireComponent(typeof(UINavigationItem))]
public class NavigationItemIndentifier : MonoBehaviour
{
    public string TitleName;
}
