/*
 * Shows one diamond-for-coin row with its diamond cost, total coin amount, and an icon chosen by
 * option id.
 */
using UnityEngine;

/// <summary>
/// コインCell用.
/// </summary>
public class CoinCellController : GoodCellController 
{
	[SerializeField]
	private UILabel consumptionLabel;
	protected override void OnBuyClick(GameObject go)
	{
		base.OnBuyClick (go);
	}
	
	public void UpdateCellData(CoinData cData)
	{
		base.UpdateCellData (cData);

		this.consumptionLabel.text = cData.Txt_Consumption;
		this._moneyNumberLabel.text = cData.CoinExchangeData.RequiredDiamond.ToString();
		// The label shows base plus bonus; for example, 100 base and 20 bonus show as 120.
		int num = cData.CoinExchangeData.BaseCoin + cData.CoinExchangeData.BonusCoin;
		this._msgLabel_1.text = num.ToString();

		// コインの種類に応じて画像ファイルを呼び出す
		this._picSprite.spriteName = CoinCellController.CoinIconSpriteName(cData.CoinExchangeData.Id);
	}

	/// <summary>
	/// Maps an id of 1 or less to the first icon, 2 to the second, and anything larger to the
	/// third.
	/// </summary>
	public static string CoinIconSpriteName(int id)
	{
		// 念のためのデフォルトの参照をしている
		string type = "icon_shopcoin_01";
        if(id <= 1)	
		{
			type = "icon_shopcoin_01";
        }
        else if(id > 1 && id <= 2)
		{
			type = "icon_shopcoin_02";
		}
		else
		{
			type = "icon_shopcoin_03";
        }

		return type;
	}

}
