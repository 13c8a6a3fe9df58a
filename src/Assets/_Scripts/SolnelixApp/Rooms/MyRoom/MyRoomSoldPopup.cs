/*
 * Shows a scale-in popup that asks the user to confirm the sale, showing the bag's item count and
 * coin total. Confirming scales it out and then calls the sold box's OnSellClick, while cancelling
 * only closes it. m_flg keeps Show and the buttons from acting twice. Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class MyRoomSoldPopup : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_Mask;
	private bool m_flg;
	[SerializeField]
	private UILabel _msgLabel;
	[SerializeField]
	private SoldMoneyController _soldMonyController;
	private MyRoomSoldBox m_SoldBox;
	
	public void Init(MyRoomSoldBox a_SoldBox)
	{
		m_SoldBox=a_SoldBox;
		this.gameObject.transform.localScale = Vector3.one*0.5f;
	}

	/**
	* 演出
	*/
	public void Show()
	{
		if (m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
		m_flg = true;
		this.gameObject.transform.localScale = Vector3.one*0.5f;
		this.gameObject.SetActive(true);
		m_Mask.SetActive(true);

		// The count is the number of grid cells, so placed furniture skipped by the sell list is
		// still counted.
		int l_count = m_SoldBox.NumberOfSoldItem;
		_msgLabel.text = string.Format("{0}個のアイテムを\n売却してもよろしいですか？", l_count);
		_soldMonyController.SetCoinNumOnLabel(m_SoldBox.SoldCoinController.Coin);

		HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInBack).OnComplete(()=>
			{
			}));
	}

	/**
	* OK
	*/
	public void SoldButtonClick()
	{
		if (!m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		this.Hide(true);
	}

	/**
	* キャンセル
	*/
	public void CancelButtonClick()
	{
		if (!m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		this.Hide(false);
	}
	
	/**
	* 演出
	*/
	public void Hide(bool l_flg)
	{
		if (!m_flg) 
			return;
		m_flg = false;
		HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInBack).OnComplete(()=>
			{
				m_Mask.SetActive(false);

				// The sale starts only after the closing tween, and never on a cancel.
				if(l_flg==true)
					m_SoldBox.OnSellClick();

				this.gameObject.SetActive(false);
			}));
	}
}
