/*
 * Shows a scale-in warning popup that lists, as icons in a grid, every furniture item in the sale
 * bag with rarity 3 or higher. Confirming or cancelling scales the popup out and destroys the
 * icons. Only a confirm then calls the sold box's OnConfirmClick. m_flg makes Show act only while
 * hidden and the buttons and Hide act only while shown. Init must run first, because it sets the
 * sold box that Show reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class MyRoomSold3RarePopup : MonoBehaviour 
{
	[SerializeField]
	private UIGrid m_ItemGrid;
	[SerializeField]
	private GameObject m_RareGameObject;
	[SerializeField]
	private GameObject m_Mask;
	/// <summary>
	/// True from the start of Show until the start of Hide, so button taps made during the closing
	/// tween are ignored.
	/// </summary>
	private bool m_flg;
	private MyRoomSoldBox m_SoldBox;
	
	public void Init(MyRoomSoldBox a_SoldBox)
	{
		m_SoldBox=a_SoldBox;
		// Starts at half scale so that the first Show tween grows the popup from 0.5 to 1.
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
		// Resets to half scale every time, because Hide leaves the popup at zero scale.
		this.gameObject.transform.localScale = Vector3.one*0.5f;
		this.gameObject.SetActive(true);
		m_Mask.SetActive(true);

		// Uses the sold box's list, which holds only unplaced furniture. For bag rarities 1, 3 and
		// 4 this gives two icons.
		var list = m_SoldBox.Get_SellingList_MyFurniture().FindAll(f=>f.Data.Rarity>=3);
		foreach (var item in list)
		{
			var addObj = NGUITools.AddChild(m_ItemGrid.gameObject, m_RareGameObject);
			addObj.transform.localScale = new Vector3(0.61f,0.61f);
			var ctrl=addObj.GetComponent<MyRoomFurnitureIcon>();
			ctrl.Set(item.Data, false);
			m_ItemGrid.AddChild(addObj.transform);
		}
		m_ItemGrid.repositionNow = true;

		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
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

				// Always reads index 0, destroying each icon's children before the icon itself,
				// until the grid has no children left.
				while (m_ItemGrid.transform.childCount > 0)
				{
					while (m_ItemGrid.transform.GetChild(0).childCount > 0)
					{
						NGUITools.Destroy(m_ItemGrid.transform.GetChild(0).GetChild(0).gameObject);
					}
					NGUITools.Destroy(m_ItemGrid.transform.GetChild(0).gameObject);
				}

				// Only a confirm goes on to the sold box; a cancel just closes.
				if(l_flg==true)
					m_SoldBox.OnConfirmClick();

				this.gameObject.SetActive(false);
			}));
	}
}
