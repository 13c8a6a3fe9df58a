/*
 * Shows one year or month number in a list cell and reports taps on its background sprite through
 * OnYearOrMonthTouchEvent, passing the Index of the UITableViewCell on the same GameObject.
 */
using UnityEngine;
using Solnelix.Models;

public class YearMonthCellController : MonoBehaviour
{
  [SerializeField]
  private UILabel _numberLabel;
  [SerializeField]
  private UISprite _bgSprite;

  #region public funtions
  public event YearOrMonthTouchHandler OnYearOrMonthTouchEvent;
  public delegate void YearOrMonthTouchHandler(int rowIndex);
  #endregion

  #region private funtions
  private void Start()
  {
    UIEventListener.Get(_bgSprite.gameObject).onClick = OnClick;
  }
  #endregion

  #region private functions
  public void UpdateCell(int number, bool isSelected = false)
  {
    _numberLabel.text = number.ToString();
    // Selected and unselected cells differ only in their background sprite name.
    _bgSprite.spriteName = isSelected ? "bg_list_select" : "bg_list_comu";
  }

  private void OnClick(GameObject go)
  {
    // Index is read at tap time, so a reused cell reports the row it currently shows.
    if (OnYearOrMonthTouchEvent != null)
      OnYearOrMonthTouchEvent(this.gameObject.GetComponent<UITableViewCell>().Index);
  }
  #endregion
}
