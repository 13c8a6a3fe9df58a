using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(NavigationItemIndentifier))]
public class BaseMenuTableViewController : MonoBehaviour, IUITableViewDataSource, IUITableViewTouchable
{
    [SerializeField]
    protected UITableView _tableView;

    [SerializeField]
    protected GameObject _prefabTableViewCell;

    protected List<MenuListItemData> _menuItemList = new List<MenuListItemData>();

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        NavigationItemWillAppearControl();
    }

    /// <summary>
    /// Reads the items from a Resources text: one item a line, "IconName,Title[,NavItemPrefabPath]".
    /// </summary>
    protected void ReadMenuListItemData(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            Debug.LogWarning("Menu item data not found: " + path);
            return;
        }
        foreach (var line in asset.text.Split('\n'))
        {
            var cols = line.Trim().Split(',');
            if (cols.Length < 2 || cols[0].StartsWith("#"))
            {
                continue;
            }
            GameObject prefab = null;
            if (cols.Length > 2 && cols[2].Trim().Length > 0)
            {
                prefab = Resources.Load<GameObject>(cols[2].Trim());
            }
            _menuItemList.Add(new MenuListItemData(cols[0].Trim(), cols[1].Trim(), prefab));
        }
    }

    #region virtual controls
    protected virtual void NavigationItemWillAppearControl()
    {
    }

    protected virtual UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier("MenuCellIndentifier");
        if (cell == null)
        {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "MenuCellIndentifier");
        }
        cell.GetComponent<BaseMenuCellController>().UpdateCellData(_menuItemList[rowIndex]);
        return cell;
    }

    protected virtual int NumberOfRowsInTableViewControl(UITableView tableView)
    {
        return _menuItemList.Count;
    }

    protected virtual float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
    {
        return 100f;
    }

    // margin above the first row
    protected virtual float FirstRowHeightInTableViewControl()
    {
        return 0f;
    }

    protected virtual void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
    {
    }

    protected virtual void UpdateCellControl(UITableViewCell cell, int rowIndex)
    {
    }

    protected virtual void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
    }
    #endregion

    #region IUITableViewDataSource / IUITableViewTouchable
    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        return CellForRowAtIndexInTableViewControl(tableView, rowIndex);
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return NumberOfRowsInTableViewControl(tableView);
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        float height = HeightForRowInTableViewControl(tableView, rowIndex);
        return rowIndex == 0 ? height + FirstRowHeightInTableViewControl() : height;
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
    {
        CellForRowWillBeKilledControl(tableView, rowIndex);
    }

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
        UpdateCellControl(cell, rowIndex);
    }

    void IUITableViewTouchable.DidSelectedRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        DidSelectedRowAtIndexInTableViewControl(tableView, rowIndex);
    }
    #endregion
}
