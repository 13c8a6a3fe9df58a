/*
 * Shows coin and bag counts on two labels. Init zeroes both values and labels. SetData only stores
 * new values, and they stay off screen until RefreshCoinAndBox copies them to the labels.
 */
using UnityEngine;

public class DropItemUI : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_CoinCount;
	[SerializeField]
	protected UILabel m_BagCount;

	public int CurrentCoin
	{
		get;
		private set;
	}

	public int CurrentBox
	{
		get;
		private set;
	}

	private void SetCoin(int coin)
	{
		this.CurrentCoin = coin;
		this.m_CoinCount.text = coin.ToString();
	}

	private void SetTreasueBox(int box)
	{
		this.CurrentBox = box;
		this.m_BagCount.text = box.ToString();
	}

	public void Init()
	{
		this.SetCoin(0);
		this.SetTreasueBox(0);
	}

	public void SetData(int coin, int box)
	{
		this.CurrentCoin = coin;
		this.CurrentBox = box;
	}

	public void RefreshCoinAndBox()
	{
		this.m_CoinCount.text = this.CurrentCoin.ToString();
		this.m_BagCount.text = this.CurrentBox.ToString();
	}
}
