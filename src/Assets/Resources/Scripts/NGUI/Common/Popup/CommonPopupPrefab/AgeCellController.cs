/*
 * Shows one age-group row in a table of choices: UpdateCellData fills the button title and limit
 * label from the data, and a click on the button raises ConfirmEvent with the row's table index.
 */
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class AgeCellController : MonoBehaviour
{
  [SerializeField]
  private UIButton _ageButton;
  [SerializeField]
  private UILabel _ageButtonTitle;
  [SerializeField]
  private UILabel _ageInfoLabel;
  #region public funtions
  public event ConfirmHandler ConfirmEvent;
  public delegate void ConfirmHandler(int rowIndex);
  #endregion

  #region private funtions
  private void Start()
  {
    // Assigning with = replaces any click handler already set on this button's listener.
    UIEventListener.Get(_ageButton.gameObject).onClick = OnConfirmClick;
  }

  private void OnConfirmClick(GameObject go)
  {
    // The index is read at click time from the cell component, so it reflects the row the cell
    // currently shows.
    if (ConfirmEvent != null)
      ConfirmEvent(this.gameObject.GetComponent<UITableViewCell>().Index);
  }
  #endregion

  #region public funtions
  public void UpdateCellData(PlayerAgeGroupData aData)
  {
    // A MinAge of zero or below means no lower bound and takes this branch even if MaxAge is also
    // zero or below; a MaxAge of zero or below means no upper bound, shown with the no-limit text.
    if(aData.MinAge <= 0)
    {
      _ageButtonTitle.text = SR.ShopPopupAgeConfirmAge(aData.MaxAge) + SR.ShopPopupAgeConfirmUnder;
      _ageInfoLabel.text = SR.ShopPopupAgeConfirmMoneyLimit(aData.MonthlyPurchaseLimit);
    }
    else if (aData.MaxAge <= 0)
    {
      _ageButtonTitle.text = SR.ShopPopupAgeConfirmAge(aData.MinAge) + SR.ShopPopupAgeConfirmAbove;
      _ageInfoLabel.text = SR.ShopPopupAgeConfirmMoneyNoLimit;
    }
    else
    {
      _ageButtonTitle.text = SR.ShopPopupAgeConfirmAge(aData.MinAge) + SR.ShopPopupAgeConfirmBetween + SR.ShopPopupAgeConfirmAge(aData.MaxAge);
      _ageInfoLabel.text = SR.ShopPopupAgeConfirmMoneyLimit(aData.MonthlyPurchaseLimit);
    }
    
  }
  #endregion
}
