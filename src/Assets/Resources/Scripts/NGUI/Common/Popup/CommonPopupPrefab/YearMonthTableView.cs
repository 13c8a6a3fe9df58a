/*
 * Feeds a UITableView with consecutive numbers, either years or months, where each row shows
 * _startYearOrMonth plus its row index. ReloadData picks the range: years run from 1905 to the
 * current year, and months run from 1 to 12. Each cell is highlighted when its number equals
 * YearMonthListPopup.Instance.SelectedYearOrMonth. A tap maps the row back to its number and
 * stores it in that popup, which also passes it on to the age-entry popup, and then closes the
 * list.
 */
using UnityEngine;
using Solnelix.Models;
using Solnelix;
using ZendeTra;

public class YearMonthTableView : MonoBehaviour, IUITableViewDataSource
{
  public enum IntervalType
  {
    Year,
    Month
  }
  #region private member variables
  [SerializeField]
  protected GameObject _prefabTableViewCell;
  [SerializeField]
  protected UITableView _tableView;

  private IntervalType _intervalType;
  /// <summary>
  /// Defaults used until ReloadData runs; both branches of ReloadData overwrite this field and
  /// _totalYearOrMonth.
  /// </summary>
  private int _startYearOrMonth = 1905;
  private int _totalYearOrMonth = 12;
  #endregion

  #region IUITableViewDataSource implement
  UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
  {
    var cell = tableView.DequeueReusableCellWithIndentifier("YearMonthCellIndentifier");
    if (cell == null)
    {
      cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "YearMonthCellIndentifier");
      cell.GetComponent<YearMonthCellController>().OnYearOrMonthTouchEvent += OnYearOrMonthClick;
    }
    // For example, in year mode row 0 shows 1905 and row 3 shows 1908, while in month mode row 3
    // shows 4.
    int yearOrMonth = _startYearOrMonth + rowIndex;
    // The highlight compares against the list popup's current selection rather than a field kept
    // here.
    cell.GetComponent<YearMonthCellController>().UpdateCell(yearOrMonth, yearOrMonth == YearMonthListPopup.Instance.SelectedYearOrMonth);
    return cell;
  }

  int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
  {
    return _totalYearOrMonth;
  }

  float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
  {
    return 96;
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
    // The table is wired to this object in Start, so Start must run before the table can ask for
    // rows.
    _tableView.DataSource = this;
    _tableView.DelegateTarget = this;
  }
  #endregion

  #region public funtions
  /// <summary>
  /// Gọi lại khi trạng thái chưa thay đổi, danh sách chưa cập nhật
  /// </summary>
  public void ReloadData(IntervalType type, int yearOrMonth)
  {
    _intervalType = type;
    if (_intervalType == IntervalType.Year)
    {
        int currentYear = System.DateTime.Today.Year;
        _startYearOrMonth = 1905;
        // With current year Y the count is Y − 1904, so the last row is the current year itself.
        _totalYearOrMonth = currentYear - _startYearOrMonth + 1;
        _tableView.ReloadData(85);
    } 
    else 
    {
        _startYearOrMonth = 1;
        _totalYearOrMonth = 12;
        _tableView.ReloadData();
    }
  }
  #endregion

  #region private funtions
  private void OnYearOrMonthClick(int index)
  {
    SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
    // Setting SelectedYearOrMonth also updates NewShopAgeConfirmPopup through the property's
    // setter, before the list popup closes itself.
    int yearOrMonth = _startYearOrMonth + index;
    YearMonthListPopup.Instance.SelectedYearOrMonth = yearOrMonth;
    YearMonthListPopup.Instance.OnFinsihClick();
  }
  #endregion
}
