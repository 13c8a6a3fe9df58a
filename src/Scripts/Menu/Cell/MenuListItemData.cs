using UnityEngine;

/// <summary>
/// Menu list item data (one row of a menu table, read from Resources/MenuItemData).
/// </summary>
public class MenuListItemData
{
    public string IconName { get; private set; }
    public string Title { get; private set; }
    public GameObject NavItemPrefab { get; private set; }

    public MenuListItemData(string iconName, string title, GameObject navItemPrefab)
    {
        IconName = iconName;
        Title = title;
        NavItemPrefab = navItemPrefab;
    }
}
