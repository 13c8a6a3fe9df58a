/*
 * A list row showing a coupon's title and date, both set only through SetData.
 */
using UnityEngine;

public class CouponLogCellController : MonoBehaviour {

	[SerializeField]
	protected UILabel m_Title;
	[SerializeField]
	protected DateTimeLabel m_Date;

	void Start () {}
	
	void Update () {}

	public void SetData(string title, System.DateTime date)
	{
		m_Title.text = title;
		m_Date.SetData(date);
	}
}
