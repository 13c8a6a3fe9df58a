/*
 * Base controller for a shop cell. It fills the shared labels from a GoodData, and a buy-button
 * click reports the cell's row index through BuyEvent. With no subscriber it only clears IsShield
 * on the ShopPage instance, if one exists. Subclasses extend the click and fill steps.
 */
using UnityEngine;

public class GoodCellController : MonoBehaviour
{
	#region SerializeField

	[SerializeField]
	protected UISprite _picSprite;
	[SerializeField]
	protected UILabel _msgLabel_0;
	[SerializeField]
	protected UILabel _msgLabel_1;
	[SerializeField]
	protected UIButton _buyButton;
	[SerializeField]
	protected UILabel _moneyNumberLabel;
    [SerializeField]
    protected UILabel _buttonTitle;
    [SerializeField]
    protected GameObject _appealObj;
    [SerializeField]
    protected UILabel _appealMsg;

	#endregion
    #region Delegate
    public delegate void BuyHandler(int rowIndex);
	public event BuyHandler BuyEvent;

	#endregion
	#region Event

	protected virtual void Start()
	{
		// Assigns rather than adds, so it replaces any click handler set earlier on the button.
		UIEventListener.Get(_buyButton.gameObject).onClick = OnBuyClick;
	}

	protected virtual void OnBuyClick(GameObject go)
	{
		if (BuyEvent != null)
		{
			// Needs a UITableViewCell on the same GameObject to read the row index.
			var rowIndex = gameObject.GetComponent<UITableViewCell>().Index;
			BuyEvent(rowIndex);
		}
		else if (ZendeTra.ShopPage.Instance != null)
        {
            ZendeTra.ShopPage.Instance.IsShield = false;
        }
	}

	#endregion

	#region Public Method

	public void UpdateCellData(GoodData gData)
	{
		_msgLabel_0.text = gData.Msg_1;
		// Only the second message label is optional; the other labels are used without a null
		// check.
		if (_msgLabel_1 != null)
		{
			_msgLabel_1.text = gData.Msg_2;
		}
        _buttonTitle.text = gData.ButtonTitle;
	}
    #endregion

    #region Destroy

    protected virtual void OnDestroy()
    {
        // Drops the atlas reference when the cell is destroyed.
        if (_picSprite != null)
        {
            _picSprite.atlas = null;
        }
    }

    #endregion
}
