/*
 * Shows one paid diamond product with its formatted price and an icon that depends on the amount.
 */
using UnityEngine;

/// <summary>
/// ダイヤ商品用Cell.
/// </summary>
public class DiamondCellController : GoodCellController 
{
	protected override void OnBuyClick(GameObject go)
	{
		base.OnBuyClick (go);
	}
	
	public void UpdateCellData(DiamondData dData)
	{
		base.UpdateCellData (dData);
		this._moneyNumberLabel.text = Solnelix.SR.ShopDiamondPrice(dData.ShopItem.Price);
		string strType = string.Empty;

		// For example, an amount of 1 uses the first icon, 30 the second, and 31 the third.
		if(dData.ShopItem.Amount <= 1)
		{
			strType = "icon_shopdid_01";
		}
		else if(dData.ShopItem.Amount > 1 && dData.ShopItem.Amount <= 30)
		{
			strType = "icon_shopdid_02";
		}
		else
		{
			strType = "icon_shopdid_03";
		}
		this._picSprite.spriteName = strType;

		//　ダイヤショップの時だけは固定で@売る
		this._buttonTitle.text = Solnelix.SR.ShopBuyButton;
	}
}
