/*
 * Wraps one ShopItem for a diamond row; no button title is passed to the base constructor.
 */
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// ダイヤ用Data.
/// </summary>
public sealed class DiamondData : GoodData
{
	public ShopItem ShopItem { get; private set; }							//Model上のshopitemから挿入するものなので反映してください

	public DiamondData(ShopItem shopItem)
	{
		this.ShopItem = shopItem;
	}
}
