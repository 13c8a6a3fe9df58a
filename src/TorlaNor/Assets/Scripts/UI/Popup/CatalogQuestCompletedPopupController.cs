/*
 * Shows the reward a player receives when a catalog quest completes. OnSet reads the reward from
 * the caller's dictionary. It looks up the item's master data and shows exactly one of three icon
 * widgets, equipment, furniture or a plain sprite. It then builds the message from the item name
 * and amount and stores the callback for the inherited close logic. OnDestroy clears the sprite's
 * atlas before running the base cleanup.
 */
using UnityEngine;
using ZendeTra;
using Beltelio;
using Beltelio.Data;
using Solnelix.Models;
using Solnelix;

/// <summary>
/// Popup
/// </summary>
public class CatalogQuestCompletedPopupController : NewCommonPopupController
{
    /// <summary>
    /// アイコン
    /// </summary>
	[SerializeField]
	private UISprite m_ItemIcon;
    /// <summary>
    /// 装備アイコン
    /// </summary>
	[SerializeField]
	private EquipmentIconController m_EquipmentIcon;
    /// <summary>
    /// 家具アイコン
    /// </summary>
	[SerializeField]
	private MyRoomFurnitureIcon m_FurnitureIcon;
    /// <summary>
    /// コントロール文言
    /// </summary>
	[SerializeField]
	private UILabel m_Message;
    /// <summary>
    /// いわゆる吹き出し
    /// </summary>
	[SerializeField]
	private UILabel m_Description;
	/// <summary>
	/// Label that shows the caller's "RewardMsg" text.
	/// </summary>
	[SerializeField]
	private UILabel m_RewardMsg;
    /// <summary>
    /// 番号
    /// </summary>
	[SerializeField]
	private UILabel m_No;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
	public override void OnSet(object data)
	{
		// Saves and disables the global back key; the saved value is held in the inherited field.
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;

        // "Callback", "Description", "RewardMsg", "Number" and "Reward" are read by indexer and
        // must exist; "Atlas" is optional.
        var hDic = data as System.Collections.Generic.Dictionary<string, object>;
        var hCallback = hDic["Callback"] as System.Action<int>;
        string hDescription = hDic["Description"] as string;
        string hRewardMsg = hDic["RewardMsg"] as string;
        string hNo = hDic["Number"] as string;
        NewCommonPopupIcons.DataSet hitem = 	hDic["Reward"] as NewCommonPopupIcons.DataSet;

        UIAtlas hatlas = null;
        if (hDic.ContainsKey("Atlas"))
        {
            hatlas = hDic["Atlas"] as UIAtlas;
        }


        // Looked up for every type but only used by the inner default case, for the item type's
        // own name.
        ItemTypeData hItemTypeData = ItemTypeData.GetItemData ((int)hitem.Type);

        string hMessageStr = string.Empty;
        // The default sprite is chosen by item type; the material and face-paint cases below
        // replace it with a per-item icon name.
        string hSpriteName = ChangeItemCellController.ItemCoinSpriteName (hitem.Type);

        switch (hitem.Type)
        {
            // Equipment and room items use their own icon widgets and never touch the plain
            // sprite's atlas or name.
            case GameItemType.Equipment:
                m_ItemIcon.gameObject.SetActive (false);
                m_EquipmentIcon.gameObject.SetActive (true);
                // The furniture icon is optional in the prefab, so every use of it is
                // null-checked.
                if (m_FurnitureIcon != null)
                {
                    m_FurnitureIcon.gameObject.SetActive (false);
                }
                EquipmentData hEquipmentData = GameDb.From<EquipmentData> ().Get (hitem.Id);
                m_EquipmentIcon.Set (hEquipmentData);
                hMessageStr = SR.CatalogQuestPopupCompletedMsg (hEquipmentData.Name,  hitem.Amount);
                break;
            case GameItemType.RoomItem:
                m_ItemIcon.gameObject.SetActive (false);
                m_EquipmentIcon.gameObject.SetActive (false);
                if (m_FurnitureIcon != null)
                {
                    m_FurnitureIcon.gameObject.SetActive (true);
                }
                FurnitureData hFurnitureData = GameDb.From<FurnitureData> ().Get (hitem.Id);
                if (m_FurnitureIcon != null)
                {
                    m_FurnitureIcon.Set (hFurnitureData, false);
                }
                hMessageStr = SR.CatalogQuestPopupCompletedMsg (hFurnitureData.Name,  hitem.Amount);
                break;
            default:
                m_ItemIcon.gameObject.SetActive (true);
                m_EquipmentIcon.gameObject.SetActive (false);
                if (m_FurnitureIcon != null)
                {
                    m_FurnitureIcon.gameObject.SetActive (false);
                }
                // Every other type shows the plain sprite, and this inner switch only picks the
                // sprite name and the message.
                switch (hitem.Type)
                {
                    case GameItemType.CraftMaterial:
                        CraftMaterialData hPowerupData = GameDb.From<CraftMaterialData> ().Get (hitem.Id);
                        hSpriteName = Define.GameItemPowerupIconName (hPowerupData.Id);
                        hMessageStr = SR.CatalogQuestPopupCompletedMsg (hPowerupData.Name, hitem.Amount);
                        break;
                    case GameItemType.EvolutionMaterial:
                        EvolutionMaterialData hEvolutionData = GameDb.From<EvolutionMaterialData> ().Get (hitem.Id);
                        hSpriteName = Define.GameItemEvolutionIconName (hEvolutionData.Id);
                        hMessageStr = SR.CatalogQuestPopupCompletedMsg (hEvolutionData.Name,  hitem.Amount);
                        break;
                    case GameItemType.FunnyFace:
                        PaintPieceData hPieceData = GameDb.From<PaintPieceData> ().Get (hitem.Id);
                        // A missing face-paint record leaves the type-based sprite and an empty
                        // message.
                        if (hPieceData != null)
                        {
                            hSpriteName = Define.GamePaintPieceIconName (hPieceData.PaintData.Id, hPieceData.Id);
                            hMessageStr = SR.CatalogQuestPopupCompletedMsg (hPieceData.Name,  hitem.Amount);
                        }
                        break;
                    case GameItemType.Coin:
                        // Coin and Partyccino rewards use their own messages built only from the
                        // amount, and keep the type-based sprite.
                        hMessageStr = SR.CatalogQuestPopupCompletedMsgCoin( hitem.Amount );
                        break;
                    case GameItemType.Partyccino:
                        hMessageStr = SR.CatalogQuestPopupCompletedMsgFriend (hitem.Amount);
                        break;
                    default:
                        hMessageStr = SR.CatalogQuestPopupCompletedMsg (hItemTypeData.name, hitem.Amount);
                        break;
                }
                // A caller-supplied atlas replaces the sprite's atlas only when it is given;
                // otherwise the prefab's atlas is used for the name.
                if (hatlas != null)
                {
                    m_ItemIcon.atlas = hatlas;
                }
                m_ItemIcon.spriteName = hSpriteName;
                break;
        }
		m_Message.text = hMessageStr;
		m_Description.text = hDescription;
		m_RewardMsg.text = hRewardMsg;
		m_No.text = hNo;
		OnFinished = hCallback;
		// Resets the inherited index to -1 each time the popup is filled.
		m_Index = -1;
    }

    void OnDestroy()
    {
        // Drops the reference to an atlas that the caller may have supplied before the base
        // teardown runs.
        m_ItemIcon.atlas = null;
        base.OnDestroy();
    }
}
