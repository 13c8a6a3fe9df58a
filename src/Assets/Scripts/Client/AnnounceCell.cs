/*
 * Shows one announcement entry in a list. SetData records the row index, picks which prize display
 * to show for the entry's item type, then fills the title, explanation, period and expiry labels
 * and keeps the data for clicks. set first hides the equipment, prize icon, furniture and sprite
 * icon views and then enables the one matching the item type, so a reused cell never keeps the
 * previous entry's prize visible. OnClickCoupon reports the stored entry's No through onClick, so
 * SetData must run before the cell can be clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;

/// <summary>
/// お知らせ用のセルです
/// </summary>
public class AnnounceCell : MonoBehaviour 
{
	[SerializeField]
	private UISprite m_Icon;
	[SerializeField]
	private UILabel m_Title;
	[SerializeField]
	private UILabel m_Explain;
	[SerializeField]
	private UILabel m_SpanTitle;
	[SerializeField]
	private DateTimeLabel m_SpanDate;
	[SerializeField]
	private UILabel m_LastSpan;
	[SerializeField]
	private UISprite m_ItemIcon; 	// 景品
	[SerializeField]
	ZendeTra.CAItemController	m_Equipment;	// 装備品表示用
	[SerializeField]
	private MyRoomFurnitureIcon m_Furniture;	// 家具アイコン

	public AnnounceData m_Data;
	public int m_Index;

	public Action<int> onClick;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	// 装備品アイコン描画
	private void SetEquipment(int id)
	{
		// The hundred-thousands digit selects the part: 312345 / 100000 = 3 is drawn as tops,
		// 412345 as bottoms and 212345 as hair, and any other part draws nothing.
		int part = id / 100000;
		switch (part)
		{
			case 3:
				// トップス
				m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Top);
				break;

			case 4:
				// ボトムス
				m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Bottom);
				break;

			case 2:
				// 髪形
				m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Hair);
				break;
		}
	}

	private void set(AnnounceData data, Dictionary<string, UIAtlas> atlas)
	{
		// 取る前に、表示切る
		if (m_Equipment != null)
		{
			m_Equipment.gameObject.SetActive(false);
		}

		if (m_ItemIcon != null)
		{
			m_ItemIcon.gameObject.SetActive(false);
		}

		if (m_Furniture != null)
		{
			m_Furniture.gameObject.SetActive(false);
		}

		// m_Icon has no null check, so it must be assigned on every cell prefab.
		m_Icon.gameObject.SetActive(false);

		// 表示先を切り替え
		switch (data.ItemType)
		{
			case GameItemType.Equipment:
				// 装備品
				if (m_Equipment != null)
				{
					SetEquipment(data.ItemID);
				}
				break;

			case GameItemType.RoomItem:
				// 家具
				if (m_Furniture != null)
				{
					m_Furniture.gameObject.SetActive(true);
					// 家具IDからデータを探す
					FurnitureData furnitureData = FurnitureModel.Instance.GetFurnitureData().Find(f=>f.Id == data.ItemID);
					if(furnitureData != null)
					{
						// アイコンに情報を渡す
						m_Furniture.Set(furnitureData,false);
					}
				}
				break;

			case GameItemType.YCoupon:		// クーポン
			case GameItemType.Lottery:		// キャンペーン
				m_Icon.gameObject.SetActive(true);
				if (data.ItemType == GameItemType.YCoupon)
				{
					// When the passed dictionary lacks the key, the sprite keeps whatever atlas it
					// already had.
					if (atlas.ContainsKey ("Coupon")) {
						m_Icon.atlas = atlas["Coupon"];
					}
				}
				if (data.ItemType == GameItemType.Lottery)
				{
					if (atlas.ContainsKey ("Campaign")) {
						m_Icon.atlas = atlas["Campaign"];
					}
				}
				m_Icon.spriteName = data.IconName;
				break;

			// Every other item type uses the shared game-item atlas, with the entry's icon name as
			// the sprite.
			default:
				if (m_ItemIcon != null)
				{
					m_ItemIcon.gameObject.SetActive(true);
					m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
					m_ItemIcon.spriteName = data.IconName;
				}
				break;
		}
	}

	public void SetData(int index, AnnounceData data, Dictionary<string, UIAtlas> atlas)
	{
		m_Index = index;
		set(data, atlas);

		m_Title.text = data.Title;
		string contents = data.Explain;
		m_Explain.text = contents;

		// The span title is overwritten only for entries in the entry status and otherwise keeps
		// its existing text; m_LastSpan likewise changes only when the entry has expired.
		if (data.AppStatus == CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_ENTRY)
		{
			m_SpanTitle.text = "応募期間";
		}
		m_SpanDate.SetData(data.Span);
		if (data.Expire)
		{
			contents = "終了";
			m_LastSpan.text = contents;
		}

		m_Data = data;
	}

	// 押したときの処理
	private void OnClickCoupon()
	{
		if (onClick != null)
		{
			onClick.Invoke(m_Data.No);
		}
	}

	/// <summary>
	/// Drops the atlas references held by the two sprites; m_Icon may still point at an atlas from
	/// the dictionary passed to SetData.
	/// </summary>
	public void ReleaseAtlas()
	{
		if (m_Icon != null) {
			m_Icon.atlas = null;
		}
		if (m_ItemIcon != null) {
			m_ItemIcon.atlas = null;
		}
	}
}
