/*
 * Cell for a monthly diamond pack. Start wires the explain button to the Explain callback, and
 * UpdateCellData switches between two button layouts.
 */
using UnityEngine;

public class MonthlyDiamondCellController : GoodCellController
{
	[SerializeField] protected GameObject _purchaseButton = null;
	[SerializeField] protected UILabel _limitDate = null;
	[SerializeField] protected UIButton _explainButton = null;
	public System.Action Explain = null;

	protected override void Start()
	{
		base.Start();
		UIEventListener.Get(_explainButton.gameObject).onClick = OnExplainClick;
	}

	protected override void OnBuyClick(GameObject go)
	{
		base.OnBuyClick(go);
	}

	public void UpdateCellData(DiamondData dData)
	{
		// Range with int bounds excludes the upper one, so rand is 0 or 1. A value of 0 shows the
		// appeal and buy button. A value of 1 shows the purchase button and today's date as
		// yy/MM/dd.
		int rand = UnityEngine.Random.Range(0, 2);

		if (rand == 0)
		{
			_appealObj.SetActive(true);
			_buyButton.gameObject.SetActive(true);
			_purchaseButton.gameObject.SetActive(false);
		}
		else
		{
			_appealObj.SetActive(false);
			_buyButton.gameObject.SetActive(false);
			_purchaseButton.gameObject.SetActive(true);

			string dateStr = System.DateTime.Now.ToString("yy/MM/dd");
			_limitDate.text = string.Format("{0}まで", dateStr);
		}
	}

	private void OnExplainClick(GameObject go)
	{
		// With no Explain handler assigned, the click does nothing.
		if (Explain != null)
		{
			Explain();
		}
	}
}
