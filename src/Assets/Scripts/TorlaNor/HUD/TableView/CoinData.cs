/*
 * Holds one coin exchange row: the option passed to the constructor and a consumption caption that
 * is set through SetFixedLocalizedText.
 */
using UnityEngine;

/// <summary>
/// コイン用Data.
/// </summary>
public sealed class CoinData : GoodData
{
	public Solnelix.Models.CoinExchangeOptionData CoinExchangeData { get; set; }
	public string Txt_Consumption { get; private set; }

	/// <summary>
	/// 最初から固定の表示名
	/// </summary>
	/// <param name="txt_consumption">Txt consumption.</param>
	public void SetFixedLocalizedText(string txt_consumption)
	{
		Txt_Consumption = txt_consumption;
	}
		
	public CoinData(Solnelix.Models.CoinExchangeOptionData coinExchangeData, string buttonTitle) : base(buttonTitle)
	{
        CoinExchangeData = coinExchangeData;
	}
}
