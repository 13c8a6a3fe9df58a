/*
 * Holds one item-exchange row: the exchange option record, a current count and equipment id, and
 * two label texts that stay null until SetFixedLocalizedText sets them together.
 */
using Solnelix.Models;

public sealed class ChangeItemData : GoodData
{
	public int CurrentNumber { get; set; }
    public int EquipentID { get; set; }

	public string Txt_CurrentNumber { get; private set; }

	public string Txt_Consumption { get; private set; }

    public ItemExchangeOptionData ItemExchangeData { get; set; }

    public ChangeItemData(ItemExchangeOptionData itemExchangeData, string buttonTitle) : base(buttonTitle)
    {
        ItemExchangeData = itemExchangeData;
    }

	/// <summary>
	/// Only this method can write the two texts.
	/// </summary>
	public void SetFixedLocalizedText(string txt_currentNumber, string txt_consumption)
	{
		Txt_CurrentNumber = txt_currentNumber;
		Txt_Consumption = txt_consumption;
	}
}
