/*
 * Holds one item-set exchange row for the table. The option and detail data are given at
 * construction; the status, atlas and localized captions are set afterwards by the table
 * controller.
 */
using UnityEngine;

/// <summary>
/// 交換アイテムData.
/// </summary>
public sealed class ChangeSetItemData : GoodData
{
	public int CurrentNumber { get; set; }													// 所持数	（要マスター情報）
	public int EquipentId { get; set; }														// 一回装備Id(商品ページ専用)

	public Solnelix.Models.ItemSetExchangeOptionData SetItemExchangeData { get; set; }
	public Solnelix.Models.ItemSetExchangeDetailData SetItemDetailData { get; set; }
	/// <summary>
	/// Null when the player has never exchanged this set; it is looked up again in
	/// ShopPage.m_ExchangeStatus each time the row's cell is built.
	/// </summary>
	public Solnelix.Models.ShopModel.ExchangeSetItemStatusData SetItemExchangeStatus { get; set; }
	public string TxtCurrentNumber { get; private set; }
	public string TxtConsumption { get; private set; }

	public UIAtlas UiAtlas { get; set; }

	/// <summary>
	/// 最初から固定の表示名
	/// </summary>
	/// <param name="txtCurrentNumber">Txt current number.</param>
	/// <param name="txtConsumption">Txt consumption.</param>
	public void SetFixedLocalizedText(string txtCurrentNumber, string txtConsumption)
	{
		TxtCurrentNumber = txtCurrentNumber;
		TxtConsumption = txtConsumption;
	}
		
	public ChangeSetItemData(Solnelix.Models.ItemSetExchangeOptionData itemExchangeData, Solnelix.Models.ItemSetExchangeDetailData itemDetailData, string buttonTitle) : base(buttonTitle)
	{
        SetItemExchangeData = itemExchangeData;
		SetItemDetailData = itemDetailData;

    }
}
