/*
 * Two buttons on the cell raise ComplianceEvent, one with the Finance compliance type and the
 * other with SpecialGoods.
 */
using UnityEngine;
using ZendeTra;

/// <summary>
/// 景品表示法Cell.
/// </summary>
public class ComplianceCellController : MonoBehaviour
{
	// 表示ボタンを押したイベント
	public delegate void ComplianceHandler(CommonCompliancePopup.ComplianceType cType);
	public event ComplianceHandler ComplianceEvent;

	[SerializeField]
	private UIButton _moneyButton;				//交換表示ボタン
	[SerializeField]
	private UIButton _goodButton;				//交換表示ボタン


	// Use this for initialization
	void Start () 
	{
		// Assigning onClick replaces any earlier handler on each button.
		UIEventListener.Get(_moneyButton.gameObject).onClick = OnMoneyClick;
		UIEventListener.Get(_goodButton.gameObject).onClick = OnGoodClick;
	}

	/// <summary>
	///クリックしたらイベント発火.
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnMoneyClick(GameObject go)
	{
		// With no subscriber the click does nothing. With one, the shop page is shielded first so
		// that no other input lands before the compliance screen appears.
		if (ComplianceEvent != null)
		{
			// 景品表示法設定画面が出るまで、シールド発生
			if (ZendeTra.ShopPage.Instance != null)
			{
				ZendeTra.ShopPage.Instance.IsShield = true;
			}
			ComplianceEvent(CommonCompliancePopup.ComplianceType.Finance);
		}
	}

	private void OnGoodClick(GameObject go)
	{
		if (ComplianceEvent != null)
		{
			// 景品表示法設定画面が出るまで、シールド発生
			if (ZendeTra.ShopPage.Instance != null)
			{
				ZendeTra.ShopPage.Instance.IsShield = true;
			}
			ComplianceEvent(CommonCompliancePopup.ComplianceType.SpecialGoods);
		}
	}
}
