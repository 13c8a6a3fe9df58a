using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;

/// <summary>
/// 模様替え中に箱の家具をタップした時の家具情報ポップアップ
/// </summary>
public class MyRoomFurnitureDataPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Mask;
	[SerializeField]
	private MyRoomFurnitureIcon m_Icon;
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_DescriptionLabel;
	[SerializeField]
	private UILabel m_PriceLabel;
	[SerializeField]
	private UISprite[] m_RarityStar;

	private MyRoomRoomController m_Room;
	private MyFurnitureData m_MyFurniture;
	private bool m_flg = false;		//表示中

	public void Init(MyRoomRoomController a_Room)
	{
		m_Room = a_Room;
		m_flg = false;
		m_Mask.SetActive(false);
		gameObject.SetActive(false);
	}

	public void Show(MyFurnitureData a_MyFurniture)
	{
		if (m_flg || a_MyFurniture == null || a_MyFurniture.Data == null) return;
		m_flg = true;
		m_MyFurniture = a_MyFurniture;

		FurnitureData l_Data = a_MyFurniture.Data;
		m_Icon.Set(l_Data, m_Room.m_Scene.m_Debug);
		m_NameLabel.text = l_Data.Name;
		m_DescriptionLabel.text = l_Data.Description;
		m_PriceLabel.text = l_Data.Price.ToString();
		for (int i = 0; i < m_RarityStar.Length; ++i)
		{
			m_RarityStar[i].gameObject.SetActive(i < l_Data.Rarity);
		}

		m_Mask.SetActive(true);
		gameObject.transform.localScale = Vector3.one * 0.5f;
		gameObject.SetActive(true);
		HOTween.To(gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public void Hide()
	{
		if (!m_flg) return;
		m_flg = false;
		HOTween.To(gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(() =>
		{
			m_Mask.SetActive(false);
			gameObject.SetActive(false);
		}));
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnCloseButton()
	{
		if (!m_flg) return;
		if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		Hide();
	}
}
