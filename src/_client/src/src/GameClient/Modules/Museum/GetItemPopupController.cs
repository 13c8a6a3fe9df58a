/*
 * Shows a reward popup for one of four bonus kinds, chosen by the GetItemPopupSetting passed to
 * OnSet. OnSet saves the global back-key state and turns the key off. It then picks the NPC,
 * title, messages and one of three icon views (equipment, furniture or item sprite) for the bonus
 * type, using SetItem and SetRewardName for common item types. Start scales the base in and plays
 * a fanfare. OnYesTap shrinks the base, restores the back key, runs the setting's callback only
 * for quota and login bonuses, and closes with Ok.
 */
using UnityEngine;
using Holoville.HOTween;
using ZendeTra;
using Solnelix;
using Solnelix.Models;
using Beltelio;
using Beltelio.Data;

/// <summary>
/// Carries the input for one popup. Each constructor sets the type, the parameter and only the
/// payload field for its bonus kind, leaving the other fields at their defaults. The controller
/// reads the field that matches BonusType, so a setting built with one constructor but another type
/// leaves the needed payload null.
/// </summary>
public class GetItemPopupSetting
{
	public GetItemPopupType BonusType;
	public EquipmentData Data;
	/// <summary>
	/// Read by the monthly clover case, where it is the first format argument of the monthly
	/// message.
	/// </summary>
	public int Parameter;
    public DailyMissionCompleteAllReward DailyCompleteReward;
    /// <summary>
    /// Invoked by OnYesTap only when BonusType is MonthlyQuotaBonus or LoginTotalBonus. Only the
    /// daily-reward and login constructors take one.
    /// </summary>
    public System.Action Callback;
    public LoginBonusCellController.LoginTotalBonusData LoginData;
	public RewardData MonthlyReward;
	
	/// <summary>
	/// Fits the MuseumBonus case, which shows Data in the equipment icon and uses its name in the
	/// message.
	/// </summary>
	public GetItemPopupSetting(GetItemPopupType type, EquipmentData data, int parameter = 0)
	{
		BonusType = type;
		Data = data;
		Parameter = parameter;
	}

    /// <summary>
    /// Fits the MonthlyQuotaBonus case, which reads DailyCompleteReward for item type and amount.
    /// </summary>
    public GetItemPopupSetting(GetItemPopupType type, DailyMissionCompleteAllReward reward, System.Action callback, int parameter = 0)
	{
		BonusType = type;
		DailyCompleteReward = reward;
		Parameter = parameter;
        Callback = callback;
	}

    /// <summary>
    /// Fits the LoginTotalBonus case, which reads LoginData for the message, content and item.
    /// </summary>
    public GetItemPopupSetting(GetItemPopupType type, LoginBonusCellController.LoginTotalBonusData data, System.Action callback, int parameter = 0)
	{
		BonusType = type;
        LoginData = data;
		Parameter = parameter;
        Callback = callback;
	}

	/// <summary>
	/// Fits the MonthlyCloverBonus case, which reads MonthlyReward. No callback is set here.
	/// </summary>
	public GetItemPopupSetting(GetItemPopupType type, RewardData reward, int param) {
		BonusType = type;
		MonthlyReward = reward;
		Parameter = param;
	}
}

public class GetItemPopupController : PopupBase
{
    [SerializeField]
    private Camera m_Camera;

    [SerializeField]
    private GameObject m_Base;

    [SerializeField]
    private UISprite m_ItemIcon;

	[SerializeField]
	private EquipmentIconController m_EquipmentIconController;

	/// <summary>
	/// May be left unassigned in the prefab, and every use below checks it for null first.
	/// </summary>
	[SerializeField]
	private MyRoomFurnitureIcon m_Furniture;

    [SerializeField] private UILabel m_Message;
    [SerializeField] private UILabel m_Title;
    [SerializeField] private UILabel m_NPCMessage;
    [SerializeField] private UILabel m_NPCName;
    [SerializeField] private GameObject m_Kocho;
    [SerializeField] private GameObject m_Michael;
    /// <summary>
    /// Shown for the quota and clover cases and hidden for the museum and login cases.
    /// </summary>
    [SerializeField] private Transform m_PopupIcon;

	/// <summary>
	/// Assigned in OnSet and read again in OnYesTap to decide whether the callback runs.
	/// </summary>
	GetItemPopupSetting m_Setting;

    void Start()
    {
        // Starts at 1.2 and eases down to 1 with overshoot, so the popup settles from slightly
        // larger than full size.
        m_Base.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        
        SoundManager.Instance.PlaySE("Sound/BGM/jgl_fanA", 1f, false);
    }

    public override void Config(int baseCameraDepth, Vector3 position)
    {
        // Adds to the depth already on the camera, so calling Config twice raises the depth twice.
        m_Camera.depth += baseCameraDepth;
		transform.localPosition = position;
    }

    public override void OnSet(object data)
    {
        // The previous state is kept in m_EnableBackKey and put back in OnYesTap's completion
        // callback.
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        GlobalUIController.Instance.EnableBackKey = false;      // 背景が透明ブロックつかってないので

		// A direct cast, so data of any other type throws InvalidCastException, and null makes the
		// switch throw when it reads BonusType. A type with no case leaves the labels and icons as
		// they were.
		m_Setting = (GetItemPopupSetting)data;
        switch(m_Setting.BonusType)
        {
            // Museum bonus: Michael is shown instead of Kocho, and only the equipment icon is
            // visible. The message is formatted with the equipment's name.
            case GetItemPopupType.MuseumBonus:
                {
					m_Kocho.SetActive(false);
					m_Michael.SetActive(true);
					m_Title.text = SR.GetItem;
					m_NPCName.text = SR.TeacherMichael;
					m_NPCMessage.text = SR.MichaelMessage;
					m_Message.text = string.Format(SR.PaintBonusMessage, m_Setting.Data.Name);
					m_EquipmentIconController.gameObject.SetActive(true);
					m_ItemIcon.gameObject.SetActive(false);
					if (null != m_Furniture) {
						m_Furniture.gameObject.SetActive (false);
					}
					m_EquipmentIconController.Set(m_Setting.Data);
                }

				m_PopupIcon.gameObject.SetActive(false);

                break;
            // Monthly quota bonus: Kocho is shown and the plain item sprite is used. SetItem sets
            // its sprite from the reward type, and sets the message only when the type is coin,
            // friend point or diamond.
            case GetItemPopupType.MonthlyQuotaBonus:
            {
				var reward = m_Setting.DailyCompleteReward;
				m_Kocho.SetActive(true);
				m_Michael.SetActive(false);
				m_Title.text = SR.QuotaComplete;
				m_NPCName.text = SR.TeacherHadi;
				m_NPCMessage.text = SR.HadiMessage;
				m_ItemIcon.gameObject.SetActive(true);
				m_EquipmentIconController.gameObject.SetActive(false);
				if (null != m_Furniture) {
					m_Furniture.gameObject.SetActive (false);
				}
				SetItem(reward.ItemType, reward.Amount);
				m_PopupIcon.gameObject.SetActive(true);
                break;
            }
			// Monthly clover bonus. The visible icon view is chosen first from the reward type:
			// equipment icon, furniture, or the item sprite for everything else. The branches
			// below then fill that view and the item name, and the monthly message is built last
			// from Parameter and the name.
			case GetItemPopupType.MonthlyCloverBonus:
				{
					var reward = m_Setting.MonthlyReward;
					m_Kocho.SetActive(true);
					m_Michael.SetActive(false);
					m_Title.text = SR.QuotaComplete;
					m_NPCName.text = SR.TeacherHadi;
					m_NPCMessage.text = SR.HadiMessage;

					string itemName = string.Empty;

					if(reward.ItemType == GameItemType.Equipment)
					{
						m_EquipmentIconController.gameObject.SetActive(true);
						m_ItemIcon.gameObject.SetActive(false);
						if (null != m_Furniture) {
							m_Furniture.gameObject.SetActive (false);
						}
					}
					else if(reward.ItemType == GameItemType.RoomItem)
					{
						m_EquipmentIconController.gameObject.SetActive(false);
						m_ItemIcon.gameObject.SetActive(false);
						if (null != m_Furniture) {
							m_Furniture.gameObject.SetActive (true);
						}
					}
					else{
						m_EquipmentIconController.gameObject.SetActive(false);
						m_ItemIcon.gameObject.SetActive(true);
						if (null != m_Furniture) {
							m_Furniture.gameObject.SetActive (false);
						}
					}

					// SetRewardName gives a name for currency-like types and an empty string for
					// equipment, paint pieces, materials and room items. The branches below supply
					// the names for those types from the item data.
					itemName = SetRewardName(reward.ItemType);
					if (reward.ItemType == GameItemType.Equipment)
					{
						// Equipment shows the record's own icon and replaces the name with the
						// equipment's name.
						EquipmentData equipment = reward.GetItemData<EquipmentData>();
						m_EquipmentIconController.Set(equipment);
						itemName = equipment.Name;
					}
					else if(reward.ItemType == GameItemType.FriendPoint)
					{
						m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.FriendPoint));
						m_ItemIcon.spriteName = "icon_waipoint";
						m_Message.text = SR.DailyBoardTaskCompletedFriendPoint(reward.Amount);
					}
					else if(reward.ItemType == GameItemType.Coin)
					{
                        m_ItemIcon.atlas        = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.Coin));
                        m_ItemIcon.spriteName   = "_icon_item_game_coin";
                        m_Message.text          = SR.DailyBoardTaskCompletedCoin(reward.Amount);
					}
					else if(reward.ItemType == GameItemType.Diamond)
					{
                        m_ItemIcon.atlas        = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.Diamond));
                        m_ItemIcon.spriteName   = "_icon_item_game_dia";
                        m_Message.text          = SR.DailyBoardTaskCompletedDiamond(reward.Amount);
					}
					else if (reward.ItemType == GameItemType.PaintPiece)
					{
                        // Both the atlas and the sprite name come from the parent painting's id,
                        // and the sprite name also uses the piece id.
                        PaintPieceData pieceData    = reward.GetItemData<PaintPieceData>();
                        int           paintId       = pieceData.PaintData.Id;
                        int           paintPieceId  = pieceData.Id;
                        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintId));
                        m_ItemIcon.spriteName       = Define.GamePaintPieceIconName(paintId, paintPieceId);
                        itemName                    = pieceData.Name;
					}
                    else if (reward.ItemType == GameItemType.EvolutionMaterial)
                    {
                        var evoData                 = reward.GetItemData<EvolutionMaterialData>();
                        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.EvolutionMaterial));
                        m_ItemIcon.spriteName       = Define.GameItemEvolutionIconName(evoData.Id);
                        itemName                    = evoData.Name;
                    }
                    else if (reward.ItemType == GameItemType.CraftMaterial)
                    {
                        var craData                 = reward.GetItemData<CraftMaterialData>();
                        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.CraftMaterial));
                        m_ItemIcon.spriteName       = Define.GameItemPowerupIconName(craData.Id);
                        itemName                    = craData.Name;
                    }
                    else if (reward.ItemType == GameItemType.SkillRecovertyItem)
                    {
                        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.SkillRecovertyItem));
                        m_ItemIcon.spriteName       = "icon_item_game_02";
                    }
                    else if (reward.ItemType == GameItemType.StaminaRecoveryItem)
                    {
                        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.StaminaRecoveryItem));
                        m_ItemIcon.spriteName       = "icon_item_game_01";
                    }
                    else if (reward.ItemType == GameItemType.RoomItem)
                    {
                        // Only a non-null furniture record fills the furniture icon and the name.
                        // Otherwise the name stays as SetRewardName returned it, which is empty
                        // for this type.
                        var roomItemData            = reward.GetItemData<FurnitureData>();
                        if(null != roomItemData)
                        {
                            if (null != m_Furniture) {
                                m_Furniture.Set(roomItemData, false);
                            }
                            itemName                = roomItemData.Name;
                        }
                    }

					if (m_ItemIcon.gameObject.activeSelf)
					{
					}

					m_PopupIcon.gameObject.SetActive(true);
					Debug.Log("TODO:幸せのクローバーの数量と名前を追加すること");
					// Parameter fills the first placeholder and the chosen item name the second.
					m_Message.text = string.Format(SR.MonthlyNormaMessage, m_Setting.Parameter, itemName);
					break;
				}
            // Login total bonus. The NPC message is the login data's own message unless it equals
            // string.Empty, in which case the default Hadi message is used. The content text
            // becomes the main message, and the icon view depends on the login item type.
            case GetItemPopupType.LoginTotalBonus:
                {
                    string itemName = string.Empty;
                    m_Kocho.SetActive(true);
                    m_Michael.SetActive(false);
                    m_Title.text = SR.GetItem;
                    m_NPCName.text = SR.TeacherHadi;
                    if (string.Empty != m_Setting.LoginData.Message)
                    {
                        m_NPCMessage.text = m_Setting.LoginData.Message;
                    }
                    else
                    {
                        m_NPCMessage.text = SR.HadiMessage;
                    }
                    m_Message.text      = m_Setting.LoginData.Content;
                    if (GameItemType.Equipment == m_Setting.LoginData.ItemType)
                    {
                        m_EquipmentIconController.gameObject.SetActive(true);
						if (null != m_Furniture) {
							m_Furniture.gameObject.SetActive (false);
						}
                        m_ItemIcon.gameObject.SetActive(false);
                        m_EquipmentIconController.Set(m_Setting.LoginData.Equipment);
                    }
					else if (GameItemType.RoomItem == m_Setting.LoginData.ItemType)
					{
						m_EquipmentIconController.gameObject.SetActive(false);
						m_ItemIcon.gameObject.SetActive(false);
						// An "as" cast, so a null or non-furniture Obj leaves the furniture view's
						// active state unchanged and shows no icon.
						FurnitureData itemData = m_Setting.LoginData.Obj as FurnitureData;
						if (null != itemData && null != m_Furniture) {
							m_Furniture.gameObject.SetActive(true);
							m_Furniture.Set (itemData, false);
						}
					}
                    else
                    {
                        m_EquipmentIconController.gameObject.SetActive(false);
						if (null != m_Furniture) {
							m_Furniture.gameObject.SetActive (false);
						}
                        m_ItemIcon.gameObject.SetActive(true);
                        if (GameItemType.PaintPiece == m_Setting.LoginData.ItemType)
                        {
                            // Login data carries only an ItemID, so paint pieces and materials are
                            // looked up in GameDb by that id.
                            var pieceData               = GameDb.From<PaintPieceData>().Get(m_Setting.LoginData.ItemID);
                            int paintId                 = pieceData.PaintData.Id;
                            int paintPieceId            = pieceData.Id;
                            m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintId));
                            m_ItemIcon.spriteName       = Define.GamePaintPieceIconName(paintId, paintPieceId);
                            itemName                    = pieceData.Name;
                        }
                        else if (GameItemType.EvolutionMaterial == m_Setting.LoginData.ItemType)
                        {
                            var d                       = GameDb.From<EvolutionMaterialData>().Get(m_Setting.LoginData.ItemID);
                            m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.EvolutionMaterial));
                            m_ItemIcon.spriteName       = Define.GameItemEvolutionIconName(d.Id);
                            itemName                    = d.Name;                        
                        }
                        else if (GameItemType.CraftMaterial == m_Setting.LoginData.ItemType)
                        {
                            var d                       = GameDb.From<CraftMaterialData>().Get(m_Setting.LoginData.ItemID);
                            m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.CraftMaterial));
                            m_ItemIcon.spriteName       = Define.GameItemPowerupIconName(d.Id);
                            itemName                    = d.Name;                        
                        }
                        else if (GameItemType.SkillRecovertyItem == m_Setting.LoginData.ItemType)
                        {
                            m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.SkillRecovertyItem));
                            m_ItemIcon.spriteName       = "icon_item_game_02";
                        }
                        else if (GameItemType.StaminaRecoveryItem == m_Setting.LoginData.ItemType)
                        {
                            m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.StaminaRecoveryItem));
                            m_ItemIcon.spriteName       = "icon_item_game_01";
                        }
                        else
                        {
                            // Remaining types go through SetItem. For coin, friend point and
                            // diamond it also rewrites m_Message, replacing the login content set
                            // above with an amount message.
                            SetItem(m_Setting.LoginData.ItemType, m_Setting.LoginData.Amount);
                        }
                    }
                    m_PopupIcon.gameObject.SetActive(false);
                    break;
                }
        }
          
    }

    public void OnYesTap()
    {
        // Everything after the shrink waits for the tween to complete: the back key is restored,
        // the callback runs if the type allows, the cancel sound plays and the popup closes with
        // Ok.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
                                                                                                                                              {
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
            // Only these two types run Callback. The museum and clover constructors never set one.
            if(m_Setting.BonusType == GetItemPopupType.MonthlyQuotaBonus ||
                m_Setting.BonusType == GetItemPopupType.LoginTotalBonus)
            {        
                if(null != m_Setting.Callback)
                {
                    m_Setting.Callback();
                }
            }
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);
            Close(Beltelio.UI.CloseType.Ok);
        }));
    }

    /// <summary>
    /// Sets the sprite from ChangeItemCellController's name for any type and always switches to the
    /// GameItem atlas. The message changes only for coin, friend point and diamond, each formatted
    /// with the amount.
    /// </summary>
    void SetItem(GameItemType itemType, int amount)
    {
        if(itemType == GameItemType.Coin)
        {
            m_ItemIcon.spriteName   = ChangeItemCellController.ItemCoinSpriteName(itemType);
            m_Message.text          = SR.DailyBoardTaskCompletedCoin(amount);
        }
        else if(itemType == GameItemType.FriendPoint)
        {
            m_ItemIcon.spriteName   = ChangeItemCellController.ItemCoinSpriteName(itemType);
            m_Message.text          = SR.DailyBoardTaskCompletedFriendPoint(amount);
        }
        else if(itemType == GameItemType.Diamond)
        {
            m_ItemIcon.spriteName   = ChangeItemCellController.ItemCoinSpriteName(itemType);
            m_Message.text          = SR.DailyBoardTaskCompletedDiamond(amount);
        }
        else{
            m_ItemIcon.spriteName   = ChangeItemCellController.ItemCoinSpriteName(itemType);
        }
        m_ItemIcon.atlas            = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
    }

	/// <summary>
	/// Returns the ItemTypeData name for friend point, coin, diamond, medal and the two recovery
	/// item types, and an empty string for every other type. For example, Diamond yields
	/// itemData.name, while PaintPiece yields an empty string and gets its name from the piece data
	/// in the clover case.
	/// </summary>
	string SetRewardName(GameItemType itemType)
	{
		// Looked up for every type, including those that end up with an empty name.
		ItemTypeData itemData = ItemTypeData.GetItemData((int)itemType);
		string itemName = string.Empty;
		if(itemType == GameItemType.Equipment)
		{
		}
		else if(itemType == GameItemType.FriendPoint)
		{
			itemName = itemData.name;
		}
		else if(itemType == GameItemType.Coin)
		{
			itemName = itemData.name;
		}
		else if(itemType == GameItemType.Diamond)
		{
			itemName = itemData.name;
		}
		else if (itemType == GameItemType.Medal)
		{
			itemName = itemData.name;
		}
		else if (itemType == GameItemType.PaintPiece)
		{
		}
        else if (itemType == GameItemType.EvolutionMaterial)
        {
        }
        else if (itemType == GameItemType.CraftMaterial)
        {
        }
        else if (itemType == GameItemType.SkillRecovertyItem)
        {
			itemName = itemData.name;
        }
        else if (itemType == GameItemType.StaminaRecoveryItem)
        {
			itemName = itemData.name;
        }
		
		return itemName;
	}

    void OnDestroy()
    {
        // Clears the sprite's atlas reference before the base class runs its own destroy logic.
        m_ItemIcon.atlas = null;
        base.OnDestroy ();
    }
}
