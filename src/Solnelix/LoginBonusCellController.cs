/*
 * Shows one day of a login bonus as a cell with an animation, a day label and one of three icon
 * views. The nested LoginBonusData turns a server LoginBonusContent record into icon data (icon
 * kind, sprite name, master-data object) and can also be built with a random amount;
 * LoginTotalBonusData adds a caption and a message. SetData picks the view from data.Icon and, for
 * equipment or furniture, clears IsLoaded and sets a phase that Update polls until that icon
 * controller reports it has loaded. PlayGet plays animation 0.
 */
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;
using Teldanor;

public class LoginBonusCellController : MonoBehaviour
{
#pragma warning disable 0169
    [SerializeField]
    AnimationHelper m_Anim;
    [SerializeField]
    SpriteController m_ItemIcon;
    [SerializeField]
    EquipmentIconController m_Equipment;
    [SerializeField]
    MyRoomFurnitureIcon m_FurnitureIcon;
    [SerializeField]
    UILabel m_Day;
    [SerializeField]
    UISprite m_Get;
#pragma warning restore 0169
    public class LoginBonusData : PopupIconData
    {
        public int Amount;
        public EquipmentData Equipment;
        public LOGIN_BONUS_STATUS Status;

        /// <summary>
        /// Maps the server item type to an icon kind: equipment and room items carry an object for
        /// their icon controllers, materials, coins and diamonds carry a sprite name, and gacha
        /// tickets and any type not listed get a sprite name from ChangeItemCellController.
        /// </summary>
        public LoginBonusData( int index, LoginBonusContent data ) {
            Index = index;
            ItemType = (GameItemType)data.item_type;
            ItemID = data.item_id;
            Amount = data.amount;
            switch (ItemType) {
                case GameItemType.Equipment:
                    Icon = NewCommonPopupIcons.IconType.Equipment;
                    // Equipment is looked up in master data by item_id, while the icon itself
                    // receives only an EquipData holding the id.
                    Equipment = GameDb.From<EquipmentData>().Get(data.item_id);
                    NewCommonPopupIcons.EquipData eq = new NewCommonPopupIcons.EquipData(ItemID);
                    Obj = eq;
                    break;
                case GameItemType.CraftMaterial:
                    IconName = Define.GameItemPowerupIconName(ItemID);
                    Icon = NewCommonPopupIcons.IconType.Item;
                    break;
                case GameItemType.EvolutionMaterial:
                    IconName = Define.GameItemEvolutionIconName(ItemID);
                    Icon = NewCommonPopupIcons.IconType.Item;
                    break;
				case GameItemType.Coin:
					IconName= "_icon_item_game_coin";
                    Icon = NewCommonPopupIcons.IconType.Item;
					break;
				case GameItemType.Diamond:
					IconName= "_icon_item_game_dia";
                    Icon = NewCommonPopupIcons.IconType.Item;
					break;
				case GameItemType.RoomItem:
                    Icon = NewCommonPopupIcons.IconType.RoomItem;
                    FurnitureData fur=GameDb.From<FurnitureData>().Get(ItemID);
                    Obj=fur;
					break;
                case GameItemType.GachaTicket:
                default:
                    IconName=ChangeItemCellController.ItemCoinSpriteName(ItemType);
                    Icon = NewCommonPopupIcons.IconType.Item;
                    break;
            }
            Status = (LOGIN_BONUS_STATUS)data.status;
        }

        /// <summary>
        /// The switch reads ItemType and Obj as left by the base constructor, since this
        /// constructor does not set them. Random.Range with int arguments excludes the upper bound,
        /// so Amount is 1–5, then 100–500 for coins and 200–1000 for friend points.
        /// </summary>
        public LoginBonusData( int index, bool get ): base( index )
        {
            Amount = UnityEngine.Random.Range(0, 5) + 1;
            switch (ItemType) {
                case GameItemType.Coin:
                    Amount *= 100;
                    break;
                case GameItemType.FriendPoint:
                    Amount *= 200;
                    break;
                case GameItemType.Equipment:
                    NewCommonPopupIcons.EquipData eq = Obj as NewCommonPopupIcons.EquipData;
                    Equipment = GameDb.From<EquipmentData>().Get(eq.id);
                    break;
                case GameItemType.RoomItem:
                    FurnitureData fur=GameDb.From<FurnitureData>().Get(ItemID);
                    Obj=fur;
                    break;
            }
            // A true get gives PREV status, which SetData shows with the finished animation; false
            // gives NEXT.
            if( get ) {
                Status = LOGIN_BONUS_STATUS.SOLNELIX_LOGIN_BONUS_GET_STATUS_PREV;
            }
            else {
                Status = LOGIN_BONUS_STATUS.SOLNELIX_LOGIN_BONUS_GET_STATUS_NEXT;
            }
        }
    };

    public class LoginTotalBonusData : LoginBonusData
    {
        public string Content;
        public string Message;

        public LoginTotalBonusData( int index, LoginBonusContent data ) : base( index, data ) {
            Content = data.caption;
            Message = data.serif;
        }

        /// <summary>
        /// Uses base(index, false), so this entry always has NEXT status and a random amount, with
        /// fixed caption and message text.
        /// </summary>
        public LoginTotalBonusData( int index ) : base( index, false ) {
            Content = "表示確認用ダミーデータ";
            Message = "ダミーデータですよ";
        }
    };

    int m_Phase;
    public bool IsLoaded {
        get;
        private set;
    }

    void Start() {
    }

    /// <summary>
    /// Phase 1 waits for the equipment icon and phase 10 for the furniture icon; a missing
    /// controller counts as loaded, so IsLoaded turns true on the next frame.
    /// </summary>
    void Update() {
        switch (m_Phase) {
        case 0:
            break;
        case 1:
            if (m_Equipment != null && !m_Equipment.IsLoaded) {
                //見た目更新待ち
                break;
            }
            IsLoaded = true;
            m_Phase = 0;
            break;
        case 10:
            //ロード待ち
            if (m_FurnitureIcon != null && !m_FurnitureIcon.IsLoaded) {
                break;
            }
            IsLoaded = true;
            m_Phase = 0;
            break;
        }
    }

	void SetEquipment( NewCommonPopupIcons.EquipData data) {
        if( data==null ) return;

		if( m_Equipment == null ) {
			return;
		}

		//unitychanと同じように、server情報から作らず、mst情報から作る
		EquipmentData mst=GameDb.From<EquipmentData>().Get(data.id);
		if (mst != null) {
			m_Equipment.Set(mst);
		}
    }

	void SetFurniture( FurnitureData data) {
        if( data==null ) return;

		if( m_FurnitureIcon == null ) {
			return;
		}

        //mstデータそのまま渡す
        m_FurnitureIcon.Set(data,false);
    }

    public void SetData( int index, int day, LoginBonusData data ) {
        // PREV status jumps animation 0 to its end state; any other status resets it so PlayGet
        // can play it later.
        if ( data.Status == LOGIN_BONUS_STATUS.SOLNELIX_LOGIN_BONUS_GET_STATUS_PREV ) {
            m_Anim.FinishAnimation( 0 );
        }
        else {
            m_Anim.InitAnimation( 0 );
        }

        // The atlas is used only by the default branch's sprite icon.
        UIAtlas a=GlobalUIController.Instance.GetAtlas( GlobalUIController.Atlas.GameItem );

        // IsLoaded is true up front so sprite-only items are ready at once; the equipment and
        // room-item branches clear it and hand completion to Update.
        IsLoaded = true;
        switch( data.Icon ) {
        case NewCommonPopupIcons.IconType.Equipment:
            m_ItemIcon.gameObject.SetActive( false );               //書いたらダメ
            m_Equipment.gameObject.SetActive( true );
            if (m_FurnitureIcon != null) {
                m_FurnitureIcon.gameObject.SetActive(false);
            }
            SetEquipment( data.Obj as NewCommonPopupIcons.EquipData );
            IsLoaded = false;
            m_Phase = 1;
            break;

		case NewCommonPopupIcons.IconType.RoomItem:
			m_ItemIcon.gameObject.SetActive(false);       //書いたらダメ
			m_Equipment.gameObject.SetActive(false);
			if (m_FurnitureIcon != null) {
				m_FurnitureIcon.gameObject.SetActive(true);
			}
			SetFurniture(data.Obj as FurnitureData);
			IsLoaded = false;
			m_Phase = 10;
			break;

        default:
            m_ItemIcon.gameObject.SetActive( true );
            m_ItemIcon.SetIcon( data.IconName, a );
            m_Equipment.gameObject.SetActive( false );
            if (m_FurnitureIcon != null) {
                m_FurnitureIcon.gameObject.SetActive(false);
            }
            break;
        }
        m_Day.text = day.ToString();
    }

    public void PlayGet() {
        m_Anim.PlayAnimation( 0 );
    }
}
