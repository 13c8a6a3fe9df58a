/*
 * Supplies the rows of a UITableView that lists the age groups held by ShopModel, one row per
 * group. ReloadData copies the groups into a list, makes this object the table's data source and
 * asks the table to reload, and the table then calls back for the row count, row height and cells.
 * When a row's confirm button fires, the row index is saved to PlayerPrefs and ShopModel is asked
 * whether that group's monthly purchase limit is reached. ShopAgeConfirmPopup is then answered
 * with No when it is reached, and with Yes when it is not.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using System.Linq;
using Solnelix;
using Metaps.User;
using Beltelio;
using ZendeTra;

public class AgeTableView : MonoBehaviour, IUITableViewDataSource
{
  #region private member variables
  [SerializeField]
  private GameObject _prefabTableViewCell;
  [SerializeField]
  private UITableView _tableView;

  /// <summary>
  /// Filled only by ReloadData, and the data-source methods index into it, so ReloadData must run
  /// before the table asks for rows.
  /// </summary>
  private List<PlayerAgeGroupData> _ageGoupDataList;
  #endregion

  #region IUITableViewDataSource implement
  UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
  {
    // A reused cell already has OnConfirmClick attached, so the handler is added only to newly
    // attached cells; adding it on every call would fire it several times per tap.
    var cell = tableView.DequeueReusableCellWithIndentifier("AgeCellIndentifier");
    if (cell == null)
    {
      cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "AgeCellIndentifier");
      cell.GetComponent<AgeCellController>().ConfirmEvent += OnConfirmClick;
    }
    var ageGroupData = _ageGoupDataList[rowIndex];
    cell.GetComponent<AgeCellController>().UpdateCellData(ageGroupData);
    return cell;
  }

  int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
  {
    return _ageGoupDataList.Count;
  }

  float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
  {
    // Every row has the same fixed height.
    return 88;
  }

  void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
  {
  }

  void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
  {
  }
  #endregion

  #region MonoBehaviour
  // Use this for initialization
  private void Start()
  {
  }
  #endregion

  #region public funtions
  /// <summary>
  /// Gọi lại khi trạng thái chưa thay đổi, danh sách chưa cập nhật
  /// </summary>
  public void ReloadData()
  {
     _ageGoupDataList = ShopModel.Instance.AgeGroups.ToList();
     Debug.Log(_ageGoupDataList[0].MonthlyPurchaseLimit);
    _tableView.DataSource = this;
    _tableView.ReloadData();
  }
  #endregion

  #region private funtions
  private void OnConfirmClick(int rowIndex)
  {
    // Reads AgeGroups again rather than the cached list, so the row index is mapped against
    // ShopModel's current order.
    PlayerAgeGroupData aData =  ShopModel.Instance.AgeGroups.ToList()[rowIndex];
    PlayerPrefs.SetInt("kkAgeConfirm", rowIndex);

    ShopModel.Instance.ReachMontylyPurchaseLimitAsync(aData)
      .ContinueWith(op =>
      {
        System.Tuple<bool> result = op.Result;
        // Item1 true sends the No answer to the popup; false or anything else sends Yes.
        if (result.Item1 == true)
        {
          ShopAgeConfirmPopup.Instance.OnNoTap();
        }
        else
        {
          ShopAgeConfirmPopup.Instance.OnYesTap();
        }
      });
  }
  #endregion

}
