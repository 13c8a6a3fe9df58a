using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// Help/FAQ answer page: the title and the rich text runs as text, image and link rows (data: {"Title", "Runs"}).
/// </summary>
[RequireComponent(typeof(NavigationItemIndentifier))]
public class FAQWebViewNavItem : NaviItemBase, IUITableViewDataSource, IUITableViewTouchable
{
    [SerializeField]
    private UILabel _titleLabel = null;

    [SerializeField]
    private UITableView _tableView = null;

    [SerializeField]
    private GameObject _prefabTextCell = null;

    [SerializeField]
    private GameObject _prefabImageCell = null;

    [SerializeField]
    private GameObject _prefabLinkCell = null;

    private List<FAQWebViewData> _dataList = new List<FAQWebViewData>();

    public override void SetData(object data)
    {
        var dic = data as Dictionary<string, object>;
        _titleLabel.text = dic["Title"] as string;
        _dataList.Clear();
        foreach (var run in dic["Runs"] as Run[])
        {
            switch (run.Type)
            {
                case RichContentType.PlainText:
                    _dataList.Add(new FAQTextData(FAQWebViewData.FAQElementType.Text, run.Text));
                    break;
                case RichContentType.Image:
                    _dataList.Add(new FAQImageData(FAQWebViewData.FAQElementType.Image, run.ImageName));
                    break;
                case RichContentType.Link:
                    _dataList.Add(new FAQLinkData(FAQWebViewData.FAQElementType.Button, run.Text, run.LinkUri));
                    break;
            }
        }
        _tableView.DataSource = this;
        _tableView.DelegateTarget = this;
        _tableView.ReloadData();
    }

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        FAQWebViewData data = _dataList[rowIndex];
        UITableViewCell cell;
        switch (data.ElementType)
        {
            case FAQWebViewData.FAQElementType.Image:
                cell = Cell(tableView, _prefabImageCell, "FAQImageCellIndentifier");
                cell.GetComponent<FAQImageCellController>().UpdateCellData((FAQImageData)data);
                break;
            case FAQWebViewData.FAQElementType.Button:
                cell = Cell(tableView, _prefabLinkCell, "FAQLinkCellIndentifier");
                cell.GetComponent<FAQLinkCellController>().UpdateCellData((FAQLinkData)data);
                break;
            default:
                cell = Cell(tableView, _prefabTextCell, "FAQTextCellIndentifier");
                cell.GetComponent<FAQTextCellController>().UpdateCellData((FAQTextData)data);
                break;
        }
        return cell;
    }

    private static UITableViewCell Cell(UITableView tableView, GameObject prefab, string identifier)
    {
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier(identifier);
        if (cell == null)
        {
            cell = tableView.AttachCellWithReuseIndentifier(prefab, identifier);
        }
        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return _dataList.Count;
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        return _dataList[rowIndex].Height;
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex) {}

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex) {}

    void IUITableViewTouchable.DidSelectedRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        var link = _dataList[rowIndex] as FAQLinkData;
        if (link != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
            NotiButtonCellController.ExecURL(link.LinkURL, null);
        }
    }
}
