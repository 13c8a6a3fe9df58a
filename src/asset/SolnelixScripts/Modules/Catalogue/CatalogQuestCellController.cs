/*
 * Draws one catalogue quest row from a CatalogueData and forwards taps to whoever owns the cell.
 * SetData fills the labels and picks one of three icon widgets by item type: equipment icon,
 * furniture icon or atlas sprite. It also sets the progress bar, remaining-time text, player count
 * and navigation button. SetData stores the data last, and the two click handlers read it: OnMoved
 * passes the row's Transfer to onClick, and OnIcon passes the whole row to onIcon.
 */
using System;
using UnityEngine;
using Beltelio;
using Beltelio.Data;
using Solnelix.Models;

public class CatalogQuestCellController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_No;
	[SerializeField]
	private UILabel m_Title;
	[SerializeField]
	private UILabel m_Unit;
	[SerializeField]
	private UILabel m_Number;
	[SerializeField]
	private UIButton m_Item;
	[SerializeField]
	private UISprite m_ItemIcon;
	[SerializeField]
	private EquipmentIconController m_Equipment;
	[SerializeField]
	private GameObject m_EquipmentObj;
	[SerializeField]
	private MyRoomFurnitureIcon m_FurnitureIcon;
	[SerializeField]
	private UIProgressBar m_Progress;
	[SerializeField]
	private UILabel m_Cleared;
	[SerializeField]
	private UILabel m_Total;
	[SerializeField]
	private UILabel m_Limit;
	[SerializeField]
	private UILabel m_Players;
	[SerializeField]
	private UIButton m_Navigate;
	[SerializeField]
	private UILabel m_NaviTitle;
    [SerializeField]
    private GameObject m_Notice;

	/// <summary>
	/// m_Index is assigned in SetData but never read here. m_Data stays null until SetData
	/// finishes.
	/// </summary>
	private int m_Index;
	private CatalogueData m_Data;

    public Action<int> onClick;
    public Action<CatalogueData> onIcon;

	void Start()
	{
	}

	void Update()
	{
	}

    /// <summary>
    /// The atlas is applied only to the sprite icon, which covers item types other than Equipment
    /// and RoomItem.
    /// </summary>
    public void SetData(int index, CatalogueData data, UIAtlas atlas)
	{
		m_Index = index;
		m_No.text = string.Format("No.{0}", data.ID);
		m_Title.text = data.Title;
		if (data.Count == 0) {
			m_Unit.gameObject.SetActive(false);
			m_Number.gameObject.SetActive(false);
		} else {
			m_Unit.gameObject.SetActive(true);
			m_Number.gameObject.SetActive(true);
			m_Number.text = data.Count.ToString();
		}
			
		// All three icon widgets are turned off first, so only the one chosen below stays visible.
		m_ItemIcon.gameObject.SetActive(false);
		m_EquipmentObj.SetActive (false);
		m_FurnitureIcon.gameObject.SetActive (false);

		if (data.ItemType == GameItemType.Equipment) {
			m_EquipmentObj.SetActive (true);
			var data_ = GameDb.From<EquipmentData> ().Get (data.ItemID);
			m_Equipment.Set (data_);
		} else if( data.ItemType == GameItemType.RoomItem ) {
			m_FurnitureIcon.gameObject.SetActive (true);
			var data_ = GameDb.From<FurnitureData>().Get(data.ItemID);
			m_FurnitureIcon.Set(data_, false);
		} else {
			m_ItemIcon.gameObject.SetActive(true);
			// A null atlas leaves whatever atlas the sprite already has.
			if (atlas != null) {
				m_ItemIcon.atlas = atlas;
			}
			m_ItemIcon.spriteName = data.IconName;
			// The button's normal sprite is set to the same name so the tap state shows the same
			// icon.
			m_Item.normalSprite = data.IconName;
		}

		// The bar shows the cleared fraction. For example, 2 of 5 gives 0.4.
		float progress = (float)data.Cleared / data.Total;
		m_Progress.value = progress;
		m_Cleared.text = data.Cleared.ToString();
		m_Total.text = string.Format("/{0}", data.Total);

		// Uses the largest non-zero unit. For example, 2 days 5 hours shows days (2), 0 days 5
		// hours shows hours (5), and 0 days 0 hours 40 minutes shows 40 minutes.
		if (data.HasLimitTime) {
			int hour = data.LimitTime.Hours;
			if (data.LimitDay > 0) {
				m_Limit.text = string.Format("残り{0}日", data.LimitDay);
			} else if (hour > 0) {
				m_Limit.text = string.Format("残り{0}時間", hour);
			} else {
				int minute = data.LimitTime.Minutes;
				m_Limit.text = string.Format("残り{0}分", minute);
			}
		} else {
			m_Limit.text = "期限なし";
		}
		// A negative value hides the count. Otherwise the count is shown, with no SetActive(true)
		// here.
		if (data.LimitPlayer < 0) {
			m_Players.gameObject.SetActive(false);
		} else {
			m_Players.text = string.Format("あと{0}人", data.LimitPlayer);
		}
		if (data.Transfer < 0) {
			m_Navigate.gameObject.SetActive(false);
		} else {
			m_Navigate.gameObject.SetActive(true);
			m_NaviTitle.text = data.GetButtonTitle();
		}
        m_Notice.SetActive(data.Notice);
        m_Data = data;
	}

	/// <summary>
	/// Sends the row's Transfer value, which CatalogQuestList forwards as the scene to navigate to.
	/// </summary>
	public void OnMoved()
	{
		if (onClick != null) {
			onClick(m_Data.Transfer);
		}
	}

	/// <summary>
	/// Does nothing before SetData has stored a row.
	/// </summary>
	public void OnIcon()
	{
		if (m_Data == null) {
			return;
		}
		if (onIcon != null) {
			onIcon(m_Data);
		}
	}

	/// <summary>
	/// Drops the sprite's reference to the shared atlas so the cell no longer holds it.
	/// </summary>
	public void ReleaseAtlas()
	{
		m_ItemIcon.atlas = null;
	}
}
