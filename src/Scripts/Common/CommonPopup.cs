/*
 * Builds the data a popup needs to show reward icons, and holds the settings for the common
 * popup's text, cost rows and buttons. Given an item type and ID, PopupIconData picks an icon kind
 * and its payload in Obj. Given only an index, it fills itself with a random item drawn from the
 * game database and logs it as a dummy. NewCommonPopupSettings starts with defaults that the popup
 * table treats as hidden. Its helpers build the button list that the table later splits into rows.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Beltelio.Data;
using Solnelix;
using Solnelix.Models;

public class PopupIconData {
	public int Index;
	public NewCommonPopupIcons.IconType Icon;
	public string IconName;
	public object Obj;

	public GameItemType ItemType;
	public int ItemID;
	public int Amount;

	public PopupIconData() {
	}

	public PopupIconData(int index, GameItemType type, int itemID, string spName, int amount) {
		Index = index;
		ItemType = type;
		ItemID = itemID;
		Amount = amount;

		Icon = NewCommonPopupIcons.ConvTypeToIcon(ItemType);
		IconName = GameItemIconController.GetIconName(ItemType, ItemID);

		// The payload depends on the icon: spName for Coupon and ShopItem, ItemID for Equipment
		// and RoomItem, and the icon name for Item. Any other icon leaves Obj null.
		switch(Icon) {
		case NewCommonPopupIcons.IconType.Coupon:
			Obj = spName;
			break;
		case NewCommonPopupIcons.IconType.Equipment:
			Obj = ItemID;
			break;
		case NewCommonPopupIcons.IconType.ShopItem:
			Obj = spName;
			break;
		case NewCommonPopupIcons.IconType.RoomItem:
			Obj = ItemID;
			break;
		case NewCommonPopupIcons.IconType.Item:
			Obj = IconName;
			break;
		}
	}

	public PopupIconData(int index) {
		Index = index;

		// None is drawn like any other entry and is shown as a shop image below.
		GameItemType[] types = new GameItemType[] {
			GameItemType.Coin,
			GameItemType.Diamond,
			GameItemType.FriendPoint,
			GameItemType.Medal,
			GameItemType.Equipment,
			GameItemType.CraftMaterial,
			GameItemType.EvolutionMaterial,
			GameItemType.YCoupon,
			GameItemType.RoomItem,
			GameItemType.None,
			GameItemType.StaminaRecoveryItem,
			GameItemType.SkillRecovertyItem,
			GameItemType.EventStaminaRecovertyItem,
			GameItemType.PaintPiece,
			GameItemType.EquipmentCapacity,
			GameItemType.RoomItemCapacity,
		};

		// Unity's integer Random.Range excludes the upper bound, so each of the 16 types has an
		// equal chance.
		int n = Random.Range(0, types.Length);
		ItemType = types[n];
		// Types without a branch in RandomID get ID 0, for example Coin and Diamond.
		ItemID = RandomID(ItemType);
		Amount = 1;

		// Range gives 0 to 9, plus one gives 1 to 10, and times five gives 5 to 50 in steps of
		// five. Only the material and default branches use it; the other branches keep Amount at
		// 1.
		n = Random.Range(0, 10) + 1;
		n *= 5;

		switch(ItemType) {
		case GameItemType.None:
			IconName = RandomShopItem();
			Icon = NewCommonPopupIcons.IconType.ShopItem;
			break;
		case GameItemType.Equipment:
			Icon = NewCommonPopupIcons.IconType.Equipment;
			NewCommonPopupIcons.EquipData eq = new NewCommonPopupIcons.EquipData(ItemID);
			Obj = eq;
			break;
		case GameItemType.CraftMaterial:
			IconName = GameItemIconController.GetIconName(ItemType, ItemID);
			Icon = NewCommonPopupIcons.IconType.Item;
			Amount = n;
			break;
		case GameItemType.EvolutionMaterial:
			IconName = GameItemIconController.GetIconName(ItemType, ItemID);
			Icon = NewCommonPopupIcons.IconType.Item;
			Amount = n;
			break;
		case GameItemType.PaintPiece:
			// The paint-piece icon name is built from the piece's parent paint ID and its own ID.
			PaintPieceData pieceData = GameDb.From<PaintPieceData>().Get(ItemID);
			IconName = Define.GamePaintPieceIconName(pieceData.PaintData.Id, pieceData.Id);
			Icon = NewCommonPopupIcons.IconType.Item;
			break;
		case GameItemType.RoomItem:
			Icon = NewCommonPopupIcons.IconType.RoomItem;
			FurnitureData roomData = GameDb.From<FurnitureData>().Get(ItemID);
			Obj = ItemID;
			break;
		default:
			IconName = GameItemIconController.GetIconName(ItemType, ItemID);
			Icon = NewCommonPopupIcons.IconType.Item;
			Amount = n;
			break;
		}

		Debug.Log("【Dummy】" + ItemType + "[" + ItemID + ":" + IconName + "] x " + Amount);
	}


	/// <summary>
	/// Returns 0 for types that have no table to draw from.
	/// </summary>
	public static int RandomID(GameItemType type) {
		int n = 0;
		switch(type) {
		case GameItemType.Equipment:
			n = RandomEquipment();
			break;
		case GameItemType.CraftMaterial:
			n = RandomCraftMaterial();
			break;
		case GameItemType.EvolutionMaterial:
			n = RandomEvolutionMaterial();
			break;
		case GameItemType.PaintPiece:
			n = RandomPaintPiece();
			break;
		case GameItemType.RoomItem:
			n = RandomFurniture();
			break;
		}
		return n;
	}

	public static TData RandomData< TData >()
	where TData : class {
		// Copies every row of the table. The table needs at least one row for the drawn index to
		// be valid.
		List< TData > list = GameDb.From< TData >().Where(m => true).ToList();
		int n = Random.Range(0, list.Count);
		return list[n];
	}

	// 装備
	public static int RandomEquipment() {
		EquipmentData data = RandomData<EquipmentData>();
		return data.Id;
	}

	// クラフト素材
	public static int RandomCraftMaterial() {
		CraftMaterialData data = RandomData<CraftMaterialData>();
		return data.Id;
	}

	// 進化素材
	public static int RandomEvolutionMaterial() {
		EvolutionMaterialData data = RandomData<EvolutionMaterialData>();
		return data.Id;
	}

	// スタンプ
	public static int RandomPaintPiece() {
		PaintPieceData data = RandomData<PaintPieceData>();
		return data.Id;
	}

	// 部屋アイテム
	public static int RandomFurniture() {
		int n = 0;
		FurnitureData data = null;
		while (data == null) {
			// Draws IDs from 1 to 280 and retries until the lookup returns a row, so only IDs
			// present in the furniture table are returned.
			n = Random.Range(0, 280) + 1;
			data = GameDb.From<FurnitureData>().Get(n);
		}
		return n;
	}

	// ショップの画像
	public static string RandomShopItem() {
		string[] list = new string[] {
			"icon_shopcoin_01",
			"icon_shopcoin_02",
			"icon_shopcoin_03",
			"icon_shopdid_01",
			"icon_shopdid_02",
			"icon_shopdid_03",
			"icon_shopdid_04"
		};
		// Picks one of the seven names with equal chance.
		int n = Random.Range(0, list.Length);
		return list[n];
	}
}

//----------------------------------------------------------------------
// 新共通ポップアップの設定
//----------------------------------------------------------------------
public class NewCommonPopupSettings {
	public string				Title;
	public string				Content;
    public string               ContentUp;
    public string               Caption;
	public string				Notes;
	public int					Count;
	/// <summary>
	/// -1 hides the cost row in the popup table; 0 or more shows it.
	/// </summary>
	public int					Cost;
	/// <summary>
	/// Works like Cost, but for the possession row.
	/// </summary>
	public int					Have;
	/// <summary>
	/// Length lets the table choose a layout from the button count and the longest title.
	/// </summary>
	public ButtonLayout			Layout;
	public NewCommonPopupIcons.IconType	Icon;
	/// <summary>
	/// None hides both the cost and the possession rows, whatever Cost and Have hold.
	/// </summary>
	public GameItemType			CostType;
    public bool                 Add;
	public int					UniqueID;
	public bool					Force;

	public List< NewCommonPopupButton.ButtonInfo >	Buttons;


	// ボタンの配置
	public enum ButtonLayout : int {
		Length		= -1,		// ボタン数依存

		Hori		= 0,		// 水平配置
		Vert		= 1,		// 垂直配置
		One			= 2,		// １つで配置
		Hori2Vert1	= 3,		// ２→１
	}


	// 生成
	public NewCommonPopupSettings() {
		init(NewCommonPopupIcons.IconType.None);
	}
	public NewCommonPopupSettings(NewCommonPopupIcons.IconType icon) {
		init(icon);
	}

	// 初期化
	private void init(NewCommonPopupIcons.IconType icon) {

		// Title, Caption, Notes and Buttons are not touched here and keep their null field
		// defaults.
		Content = null;
        ContentUp = null;
		Icon = icon;
		CostType = GameItemType.None;
		// CampaignAlert starts with Count 1 and every other icon with 0. Count is later passed to
		// the icon widget.
		if (icon == NewCommonPopupIcons.IconType.CampaignAlert) {
			Count = 1;
		}
		else {
			Count = 0;
		}
		Cost = -1;
		Have = -1;
		Layout = ButtonLayout.Length;
        Add = false;
		UniqueID = 0;
		Force = false;
	}

	// ボタン情報の生成（とりあえず標準）
	public void SetDefaultButtons(int max) {
		// Zero or less returns early and leaves any existing list untouched.
		if (max <= 0) {
			return;
		}
		if (Buttons == null) {
			Buttons = new List< NewCommonPopupButton.ButtonInfo >();
		}
		else {
			Buttons.Clear();
		}

		// Only two defaults exist. A max of 1 gives OK with the decide background; 2 or more gives
		// OK then Cancel.
		if (max > 0) {
			NewCommonPopupButton.ButtonInfo info = new NewCommonPopupButton.ButtonInfo();
	        info.Title = SR.OkButton;
			info.BG = NewCommonPopupButton.BGType.Decide;
			Buttons.Add(info);
		}
		if (max > 1) {
			NewCommonPopupButton.ButtonInfo info = new NewCommonPopupButton.ButtonInfo();
	        info.Title = SR.CancelButton;
			info.BG = NewCommonPopupButton.BGType.Normal;
			Buttons.Add(info);
		}
	}

	// ボタン情報の設定
	public void SetButtons(List< NewCommonPopupButton.ButtonInfo > buttons) {
		// Stores the caller's list itself, so later changes to that list show up in these
		// settings.
		Buttons = buttons;
	}


	// ボタン情報の追加
	public void AddButtons(string title, NewCommonPopupButton.BGType bg = NewCommonPopupButton.BGType.Normal) {
		if (Buttons == null) {
			Buttons = new List< NewCommonPopupButton.ButtonInfo >();
		}
		NewCommonPopupButton.ButtonInfo info = new NewCommonPopupButton.ButtonInfo(title, bg);
		Buttons.Add(info);
	}

	// 一番長いボタン文字幅を取得
	public int GetTitleLength() {
		// Measures titles in characters and skips null entries. It returns 0 when there are no
		// buttons.
		int n = 0;
		if (Buttons != null) {
			foreach(NewCommonPopupButton.ButtonInfo info in Buttons) {
				if (info == null) {
					continue;
				}
				if (n < info.Title.Length) {
					n = info.Title.Length;
				}
			}
		}
		return	n;
	}
}
