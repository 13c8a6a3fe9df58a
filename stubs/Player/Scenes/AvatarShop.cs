// Scene data of the avatar and shop area: my character, profile edit and their popups, the closet and base select,
// power-up, evolution, the items and pieces page; the shop and its tabs and popups, the gacha scene, the premium popups.
// See SceneData.cs.
using System;
using System.Linq;
using UnityEngine;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView;

namespace Player
{
	static partial class SceneData
	{
		static void AvatarShop()
		{
			// my character and profile edit: the status display (appeal mark, paper doll, worn items, play times)
			Display(Field<AvatarInforDisplayController>(Page<ZendeTra.MyCharaScene>(), "m_DisplayController"));
			Display(Field<AvatarInforDisplayController>(Page<ZendeTra.ProfileEditSceneController>(), "m_DisplayController"));
			var profile = Page<ZendeTra.ProfileEditSceneController>(); // its appeal mark: the status panel's
			Link(profile, "m_Appeal", Field<UISprite>(Field<AvatarInforDisplayController>(profile, "m_DisplayController"), "m_Appeal"));
			// their buttons: my character's to the closet, power-up, evolution, profile edit, mission level and items, and the
			// edits of both pages (memo, wanted item, play time, appeal mark)
			Buttons(Page<ZendeTra.MyCharaScene>(), "OnClosetButtonTap", "OnPowerUpButtonTap", "OnEvolButtonTap", "OnEditButtonTap", "OnLevelButtonTap", "OnItemButtonTap", "OnMemoTap", "OnWantItemTap", "OnPlaytimeTap");
			Buttons(Page<ZendeTra.ProfileEditSceneController>(), "OnMemoTap", "OnWantItemTap", "OnPlaytimeTap", "OnMarkTap");

			// the memo typed onto the popup's memo label, each edit counted
			var memo = Page<ZendeTra.MemoEditPopupController>();
			var input = InputOn(Field<UIInput>(memo, "m_Input"), Field<UILabel>(memo, "m_MemoLabel"));
			input.onChange.Add(new EventDelegate(memo, "OnMemoLabelChange"));
			Buttons(memo, "OnOkTap");

			// the play-time popup's two choices (day, night), each its play time's icon and name on its label
			var times = Field<CheckBoxGroup>(Page<ZendeTra.PlaytimeEditPopupController>(), "m_CheckBoxGroup");
			var choices = Parts<RadioBoxController>(times, "m_CheckBox", 2);
			Link(times, "m_CheckBoxes", choices.ToList());
			Link(Page<ZendeTra.PlaytimeEditPopupController>(), "m_Playtime", choices.Select(c => { var time = c.gameObject.AddComponent<PlaytimeItem>(); Link(time, "m_Label", Field<UILabel>(c, "m_Label")); return time; }).ToList());
			Buttons(Page<ZendeTra.PlaytimeEditPopupController>(), "OnOkTap");

			// the wanted-item popup: the pieces, a tap choosing one
			var wanted = Page<ZendeTra.WantedItemPopup>();
			wanted.EnteranceType = BasicGiftData.EnteranceType.FromWantedItem;
			ItemTable(wanted);
			PieceTable(wanted);
			// its tabs: the pieces' on, their table alone shown (SendGiftPage.Start shows them by its first tab's handler); the items'
			// table shown by a tap on their tab (the popup's code joins no tab)
			Tabs(45, wanted, "_pieceButton", "_pieceTableViewController", "_myItemButton", "_myItemTableViewController");
			Buttons(wanted, "OnNoTap", "OnCancelClick");

			// the appeal-mark popup: rows of four marks
			var marks = CellPrefab(Field<MarksTableView>(Page<ZendeTra.AppearanceMarkPopup>(), "_marksTableViewController"), "_prefabTableViewCell");
			Buttons(Page<ZendeTra.AppearanceMarkPopup>(), "OnNoTap");
			marks.AddComponent<UITableViewCell>();
			Parts<MarkController>(Field<UIGrid>(marks.AddComponent<MarksCellController>(), "_marksGrid"), "Mark", 4);

			// avatar creation (registration's avatar button): the paper doll, four tabs (faces, hairs, tops, bottoms) of paged
			// cells that put a part on, the page arrows, the zoom and OK buttons
			var create = Page<ZendeTra.CreateAvatarSceneController>();
			Rig(Field<AvatarController>(create, "m_AvatarController"));
			var parts = NewChild<CATabController>(create, "Tabs");
			var partLists = Parts<ZendeTra.CAListController>(parts, "List", 4);
			foreach (var list in partLists)
			{
				Link(list, "m_ItemPrefab", Shelved("Item", typeof(ZendeTra.CAItemController), typeof(BoxCollider)));
				Link(list, "m_PagePrefab", Shelved("Page", typeof(UIGrid)));
				Field<GameObject>(list, "m_ScrollView").AddComponent<UICenterOnChild>();
				Part<CAPagerController>(list, "m_PagerController");
				Field<UIProgressBar>(list, "m_ScrollBar").value = 0f;
			}
			Link(parts, "m_TabHeaders", Parts<CATabHeaderController>(parts, "Tab", 4).Cast<BaseTabHeaderController>().ToArray());
			Link(parts, "m_Lists", partLists.Cast<BaseListController>().ToArray());
			Arrows(Field<ArrowController>(parts, "m_Arrow"));
			Tap(Field<UIButton>(create, "m_OkBtn").gameObject, create, "OnOkTap");
			Tap(Field<UISprite>(create, "m_ZoomButton").gameObject, create, "OnZoomTap");

			// the items and pieces page
			var items = Page<ZendeTra.MyItemAndPiecePage>();
			items.EnteranceType = BasicGiftData.EnteranceType.FromMyItem;
			ItemTable(items);
			PieceTable(items);
			// its tabs: the items' on, their table alone shown (the page switches the tables on a tab tap)
			foreach (var tab in new[] { "_myItemButton", "_pieceButton" }) Field<UIToggle>(items, tab).group = 44;
			Field<UIToggle>(items, "_myItemButton").startsActive = true;
			Field<PieceTableViewController>(items, "_pieceTableViewController").gameObject.SetActive(false);

			// the closet and base select
			Closet(Page<ZendeTra.CharaClosetSceneController>());
			Closet(Page<BaseSelectSceneController>());
			var sort = Field<AlertSortController>(Page<AlertSortPopupController>(), "m_SortController"); // nine keys, then up and down
			Link(sort, "_sortToggles", Parts<UIToggle>(sort, "Key", 9).ToList());
			Link(sort, "_aseDesSortToggles", Parts<UIToggle>(sort, "Direction", 2).ToList());
			foreach (var key in Field<System.Collections.Generic.List<UIToggle>>(sort, "_sortToggles")) { key.group = 1; key.onChange.Add(new EventDelegate(sort, "SortOrderChanged")); }
			foreach (var way in Field<System.Collections.Generic.List<UIToggle>>(sort, "_aseDesSortToggles")) { way.group = 2; way.onChange.Add(new EventDelegate(sort, "AseDesOrderChanged")); }
			Buttons(sort, "ConfirmButtonClicked");
			Buttons(Page<AlertSortPopupController>(), "OnBackTap");

			PowerUp();
			Evolution();

			// the equipment detail's item card
			Part<ClosetItemDisplayController>(Page<ZendeTra.EquipmentDetailPopup>(), "_displayController");

			Shop();
			Gacha();

			// the premium offer's login and register buttons
			var offer = Field<PremiumNavItem>(Page<PremiumLoginPopupController>(), "m_Premium");
			foreach (var b in new[] { "m_LoginButton:OnClickLogin", "m_RegistButton:OnClickRegist" })
				Field<NewCommonPopupButton>(offer, b.Split(':')[0]).gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(offer, b.Split(':')[1]));

			Buttons(Page<PremiumPrivilegePopupController>(), "OnBackTap"); // the privilege popup's close button
			// the premium privilege popup: its table the privilege panel, each row's icons (equipment, -, game item)
			var premium = Part<PremiumPrivilegePopupTable>(Page<PremiumPrivilegePopupController>(), "m_Table");
			foreach (var row in new[] { "m_NowIcons", "m_NextIcons" })
				Link(Field<Teldanor.UIPrefabReference>(Field<PremiumNavItemIcons>(premium, row), "m_Prefabs"), "m_Prefabs", new GameObject[] { Shelved("EquipmentIcon", typeof(EquipmentIconController), typeof(UIButton)), null, Shelved("GameItem", typeof(GameItemIconController)) });
		}

		// a status display: the appeal mark's icon and texts, the paper doll, three worn-item icons, three play times
		static void Display(AvatarInforDisplayController display)
		{
			var mark = Field<MarkInfoController>(display, "m_AppealDetailCtrl");
			Part<UISprite>(mark, "_markIcon");
			Part<UILabel>(mark, "_markNameLabel");
			Part<UILabel>(mark, "_markInfoLabel");
			Rig(Field<AvatarController>(display, "m_AvatarController"));
			Link(display, "m_ItemIcons", Parts<EquipmentIconController>(display, "m_ItemIcon", 3));
			Link(display, "m_PlaytimeItems", Parts<PlaytimeItem>(display, "m_PlaytimeItem", 3));
		}

		// an items table: the cells and the item they hold
		static void ItemTable(Component owner)
		{
			var cell = CellPrefab(Part<ViewMyItemTableViewController>(owner, "_myItemTableViewController"), "_prefabTableViewCell");
			cell.AddComponent<UITableViewCell>();
			var item = CellPrefab(cell.AddComponent<ViewMyItemCellController>(), "_prefabGift");
			item.AddComponent<MyItemController>();
			item.AddComponent<BoxCollider>();
		}

		// a pieces table: the cells of each paint and the piece they hold
		static void PieceTable(Component owner)
		{
			var table = Part<PieceTableViewController>(owner, "_pieceTableViewController");
			Set(table, "_isCellTouchable", true); // a piece tapped for its detail or to be chosen
			var cell = CellPrefab(table, "_prefabTableViewCell");
			cell.AddComponent<UITableViewCell>();
			var piece = CellPrefab(cell.AddComponent<PieceCellController>(), "_prefabGift");
			piece.AddComponent<PieceController>();
			piece.AddComponent<BoxCollider>();
		}

		// the closet (or base select: its own tab controller and vertical lists): four tabs of paged item cells, the page
		// arrows, the item detail and the sell box
		static void Closet(ZendeTra.CharaClosetSceneController page)
		{
			var select = page is BaseSelectSceneController;
			var tab = select ? Part<BaseSelectTabController>(page, "m_ClosetTabController") : Field<ClosetTabController>(page, "m_ClosetTabController");
			Rig(Field<AvatarController>(page, "m_AvatarController"));
			var lists = Enumerable.Range(0, 4).Select(i => select ? (BaseListController)NewChild<BaseSelectListController>(tab, "List" + i) : NewChild<ClosetListController>(tab, "List" + i)).ToArray();
			foreach (var list in lists)
			{
				var item = Shelved("Item", typeof(ClosetItemController)).GetComponent<ClosetItemController>(); // its parts in its content
				foreach (var part in new[] { "m_Icon", "m_Level", "m_ProtectMark", "m_EquipMark", "m_SelectedMask", "m_SelectedNumber" })
					(Field<object>(item, part) as Component ?? ((GameObject)Field<object>(item, part)).transform).transform.SetParent(Field<GameObject>(item, "m_Content").transform, false);
				Link(list, "m_ItemPrefab", item.gameObject);
				Link(list, "m_PagePrefab", Shelved("Page", typeof(UIGrid), typeof(PageController), typeof(UIWidget)));
				var scroll = Field<GameObject>(list, "m_ScrollView");
				scroll.AddComponent<UICenterOnChild>();
				scroll.AddComponent<UIPanel>();
				if (select) scroll.AddComponent<UIScrollView>();
				Part<TextPagerController>(list, "m_PagerController");
				Field<UIProgressBar>(list, "m_ScrollBar").value = 0f; // at the first page
				Link(list, "_closetTabController", tab);
			}
			Link(tab, "m_TabHeaders", Parts<ClosetTabHeaderController>(tab, "Tab", 4).Cast<BaseTabHeaderController>().ToArray());
			Link(tab, "m_Lists", lists);
			Arrows(Field<ArrowController>(tab, "_arrow"));
			Buttons(page, "OnSortButtonTap");
			var detail = NewChild<ClosetItemDetailController>(page, "ItemDetail");
			foreach (var b in new[] { "m_EquipmentButton:OnEquipTap", "m_UnEquipmentButton:OnUnEquipTap", "m_SaleButton:OnSaleTap", "m_PowerUpButton:OnPowerUpTap", "m_EvolButton:OnEvolTap" })
				Tap(Field<UIButton>(detail, b.Split(':')[0]).gameObject, detail, b.Split(':')[1]);
			Buttons(detail, "OnCloseTap");
			Link(detail, "m_ItemCard", Parts<ClosetItemDisplayController>(detail, "m_ItemCard", 3));
			Part<ClosetItemDisplayController>(detail, "m_SelectingItem");
			var sell = NewChild<SoldOutDetailController>(page, "SoldOutDetail");
			Link(sell, "_selectedItem", Shelved("Selected", typeof(SelectedItemController)));
			NewChild<UILabel>(Field<UIButton>(sell, "_soldButton"), "Label");
			Link(sell, "_tabController", tab);
			Tap(Field<UIButton>(sell, "_saleButton").gameObject, page, "OnSaleButtonTap"); // the page's sale button opening the box
			Tap(Field<UIButton>(sell, "_soldButton").gameObject, sell, "SaleButtonClicked"); // the box's sell button
			Buttons(sell, "OnCloseTap");
		}

		// buttons of the scene's, each a new child of the owner named after its handler, a tap calling it
		static void Buttons(MonoBehaviour owner, params string[] handlers)
		{
			Taps(owner.gameObject, owner, handlers.Select(h => h + ":" + h).ToArray());
		}

		// page arrows: each arrow's button turning the page
		static void Arrows(ArrowController arrow)
		{
			Part<UIButton>(arrow, "m_PrevArrow").onClick.Add(new EventDelegate(arrow, "OnClickPrev"));
			Part<UIButton>(arrow, "m_NextArrow").onClick.Add(new EventDelegate(arrow, "OnClickNext"));
		}

		// power-up: the material list and its five slots, the preview, the curtain, the ring's item icon, the button
		static void PowerUp()
		{
			var scene = Page<ZendeTra.PowerUpSceneController>();
			var slots = Field<PowerUpMaterialSlotController>(scene, "m_SlotController");
			var list = Field<PowerUpMaterialListController>(scene, "m_MaterialList");
			Link(slots, "m_Slots", Parts<PowerUpMaterialItemController>(slots, "Slot", 5));
			foreach (var slot in Field<PowerUpMaterialItemController[]>(slots, "m_Slots")) Link(slot, "m_SlotController", slots);
			Link(slots, "m_ListController", list);
			Link(slots, "m_InforDisplay", Part<ItemUpInforDisplayController>(scene, "m_InforDisplay"));
			Link(scene, "m_CoinCostLabel", Field<UILabel>(Field<ItemUpInforDisplayController>(scene, "m_InforDisplay"), "m_CoinCost")); // the cost the preview shows, which the confirm shows
			Link(list, "m_SlotController", slots);
			Buttons(list, "OnOKTap");
			var material = Shelved("Material", typeof(PowerUpMaterialItemController));
			Link(material.GetComponent<PowerUpMaterialItemController>(), "m_SlotController", null); // given by the list
			Link(list, "m_MaterialPrefab", material);
			var ring = Field<PowerUpRingController>(scene, "m_RingController");
			Link(ring, "m_Curtain", Part<CurtainController>(scene, "m_Curtain"));
			Part<EquipmentIconController>(ring, "m_ItemIconController");
			Field<GameObject>(scene, "m_PowerUpBtn").AddComponent<UIButton>().onClick.Add(new EventDelegate(scene, "OnPowerUpConfirmPopup"));
			Field<GameObject>(scene, "m_PowerUpBtn").AddComponent<BoxCollider>();
		}

		// evolution: the result popup with its two item cards, the ring, the item display, the five material slots
		static void Evolution()
		{
			var scene = Page<ZendeTra.EvolutionSceneController>();
			var result = Part<EvolResultPopup>(scene, "m_Popup");
			Buttons(result, "OnCloseTap");
			Part<ClosetItemDisplayController>(result, "m_Source");
			Part<ClosetItemDisplayController>(result, "m_Destination");
			var ring = Part<EvolRingController>(scene, "m_RingController");
			Link(ring, "m_Curtain", Field<EvolCurtainController>(scene, "m_Curtain"));
			foreach (var stars in new[] { Field<EvolResultText>(result, "m_ResultText"), Field<EvolResultText>(ring, "m_ResultText") }) // the new item's rarity stars
				Link(stars, "m_Stars", Parts<UISprite>(stars, "Star", 5).Cast<UIWidget>().ToList());
			Part<EvolutionItemInfor>(scene, "m_InforDisplay");
			var slots = Field<EvolMaterialSlotController>(scene, "m_SlotController");
			Link(slots, "m_Slots", Parts<EvolMaterialItemController>(slots, "Slot", 5));
			foreach (var slot in Field<EvolMaterialItemController[]>(slots, "m_Slots")) Field<ShineIconController>(slot, "m_ShineIcon").gameObject.AddComponent<UISprite>();
			Field<GameObject>(scene, "m_EvolpBtn").AddComponent<UIButton>().onClick.Add(new EventDelegate(scene, "OnEvolTap"));
		}

		// the shop: each tab a navigation item with its table and cells, the root's banners, the confirm's furniture card,
		// the birth-month list
		static void Shop()
		{
			var shop = Page<ZendeTra.ShopPage>();
			foreach (var tab in new[] { "_diamondNavGameObject", "_itemNavGameObject", "_coinNavGameObject", "_itemSetNavGameObject", "_roomItemNavGameObject", "_avaterItemNavGameObject" })
			{
				Field<GameObject>(shop, tab).AddComponent<UINavigationItem>();
				Field<GameObject>(shop, tab).AddComponent<NavigationItemIndentifier>();
				Field<GameObject>(shop, tab).SetActive(false); // shown when pushed
			}
			UnityEngine.Object.DestroyImmediate(shop.DiamondTableViewController.gameObject);
			shop.DiamondTableViewController = ShopTable<DiamondTableViewController>(shop, "_diamondNavGameObject", typeof(DiamondCellController));
			var compliance = CellPrefab(shop.DiamondTableViewController, "_prefabTableViewCellCompliance");
			compliance.AddComponent<UITableViewCell>();
			compliance.AddComponent<ComplianceCellController>();
			ShopTable<CoinTableViewController>(shop, "_coinNavGameObject", typeof(CoinCellController));
			ShopTable<ChangeItemTableViewController>(shop, "_itemNavGameObject", typeof(ChangeItemCellController));
			ShopTable<ChangeSetItemTableViewController>(shop, "_itemSetNavGameObject", typeof(ChangeSetItemCellController)).gameObject.AddComponent<UITable>();

			var avatarItems = Field<GameObject>(shop, "_avaterItemNavGameObject").AddComponent<AvaterItemTableViewController>();
			Link(avatarItems, "m_ItemPrefab", Shelved("Item", typeof(AvaterItemCellController)));
			Link(avatarItems, "m_PagePrefab", Shelved("Page", typeof(UIGrid)));
			Part<ClosetItemDisplayController>(Field<AvaterItemDetailController>(avatarItems, "_roomItemDetailController"), "closetItemDisplayController");
			var roomItems = Field<GameObject>(shop, "_roomItemNavGameObject").AddComponent<RoomItemTableViewController>();
			Link(roomItems, "m_ItemPrefab", Shelved("Item", typeof(RoomItemCellController)));
			Link(roomItems, "m_PagePrefab", Shelved("Page", typeof(UIGrid)));
			Part<MyRoomFurnitureIcon>(Field<RoomItemCellController>(Page<ZendeTra.ShopChangePopupController>(), "_roomItemCellController"), "_icon");

			var root = Field<UINavigationItem>(shop, "_rootNavgationItem").gameObject.AddComponent<ShopRootNavigation>();
			var banners = Field<ShopBannerController>(root, "_bannerController"); // a texture a banner, a light a page
			Link(banners, "m_BannerPrefab", Shelved("Banner", typeof(UITexture), typeof(CouponBanner)));
			Link(banners, "m_PagePrefab", Shelved("Light", typeof(UISprite)));
			Field<GameObject>(banners, "m_BannerBase").AddComponent<UIGrid>();
			Field<GameObject>(banners, "m_BannerBase").AddComponent<UICenterOnChild>();
			Field<GameObject>(banners, "m_Page").AddComponent<UIGrid>();
			// the root's tab buttons in a grid, each tapping its tab, their ids shop_no's (in the shop types' order)
			var grid = NewChild<UIGrid>(root, "Buttons");
			Set(root, "_buttonGrids", new[] { grid });
			Set(root, "_buttonObjects", new[] { "Diamond", "Coin", "Item", "ItemSet", "RoomItem", "AvaterItem" }.Select((tab, i) =>
			{
				var button = NewChild(grid, tab, i == 0 ? typeof(ShopRootDiamondButton) : typeof(ShopRootButtonBase));
				button.GetComponent<ShopRootButtonBase>().Id = i + 1;
				return Tap(button, shop, "On" + tab + "Click");
			}).ToArray());

			Buttons(Page<ZendeTra.NewShopAgeConfirmPopup>(), "OnFinsihClick");
			Buttons(Page<ZendeTra.CommonCompliancePopup>(), "OnCloseTap"); // the compliance text's close
			Buttons(Page<ShopItemMaxPopupController>(), "OnBuyButton", "OnSellButton", "OnBackTap");
			var months = CellPrefab(Field<YearMonthTableView>(Page<ZendeTra.YearMonthListPopup>(), "_yearMonthViewController"), "_prefabTableViewCell");
			months.AddComponent<UITableViewCell>();
			months.AddComponent<YearMonthCellController>();
		}

		// a shop tab's table on the tab's navigation item, with its cell prefab
		static T ShopTable<T>(ZendeTra.ShopPage shop, string tab, Type cell) where T : Component
		{
			var table = Field<GameObject>(shop, tab).AddComponent<T>();
			var prefab = CellPrefab(table, "_prefabTableViewCell");
			prefab.AddComponent<UITableViewCell>();
			prefab.AddComponent(cell);
			return table;
		}

		// the gacha scene: the chassis carousel on its scroll view with its pager and buttons, the effects, the result with
		// its capsules and descriptions, the video reward button
		static void Gacha()
		{
			var scene = Page<ZendeTra.GachaSceneController>();
			var type = Part<GachaTypeController>(scene, "m_GachaTypeCtrl");
			var effect = Part<GachaEffectController>(scene, "m_EffectCtrl");
			var result = NewChild<GachaResultController>(scene, "m_ResultCtrl");
			var buttons = Part<GachaButtonSet>(type, "m_ButtonSet");
			Link(type, "m_EffectCtrl", effect);
			Link(type, "m_ResultCtrl", result);
			Link(effect, "m_ResultCtrl", result);
			Link(result, "m_ButtonSet", buttons);
			Link(result, "m_ConfirmPopupCtrl", Field<GachaConfirmPopupController>(type, "m_ConfirmPopupCtrl"));
			Link(result, "m_MaxPopupCtrl", Field<GachaMaxPopupController>(type, "m_MaxPopupCtrl"));
			Link(result, "m_ResultDish", Field<GachaResultDishController>(effect, "m_ResultDish"));
			Link(result, "m_EffectBGCtrl", Field<GachaSpaceBackgroundController>(effect, "m_EffectBGCtrl"));
			Link(result, "m_Capsule", Shelved("SubCapsule", typeof(GachaCapsuleLiteController)));
			var description = Part<GachaResultDescriptionMastar>(result, "m_DescriptionGrp");
			var equipment = Part<GachaResultEquipmentDescription>(description, "m_EquipmentDescriptionGrp");
			Link(Part<GachaResultDescriptionBase>(equipment, "m_Description"), "m_GridItemPrefab", Shelved("GridItem", typeof(GachaGridItemController)));
			equipment.m_Description.m_GridItemPrefab.GetComponent<GachaGridItemController>().m_IconController.AddComponent<EquipmentIconController>();
			var rainbow = Field<GachaRainbowController>(description, "m_RainbowCtrl");
			Link(rainbow, "m_ShinePart", Parts<UITexture>(rainbow, "Shine", 8));
			Part<GachaResultFurnitureDescription>(description, "m_FurnitureDescriptionGrp");
			Link(buttons, "m_UIBloak_Prefub", Shelved("Block", typeof(GachaButtonUIBloakController)));
			Link(buttons, "m_Button_Prefub", Shelved("Price", typeof(GachaPriceButton)));
			Link(buttons, "m_ButtonDiscount_Prefub", Shelved("DiscountPrice", typeof(GachaPriceButton)));
			var pager = Field<GachaItemPagerController>(type, "m_PagerController");
			pager.gameObject.AddComponent<UIGrid>();
			Link(pager, "m_PagerPrefab", Shelved("Page", typeof(UISprite)));
			Link(type, "m_Center", Field<UIScrollView>(type, "m_ScrollView").gameObject.AddComponent<UICenterOnChildExt>());
			NewChild<CMVideoButton>(scene, "CMVideoButton");

			// the page's buttons: the rates, the arrows to the other chassis, the skip of the effect, the result's back; a tap
			// on the result's background shows the next item
			Tap(Field<GameObject>(type, "m_PercentBtn"), type, "OnPercentBtnTap");
			Tap(Field<GameObject>(type, "m_RightArrowBtn"), type, "NextType");
			Tap(Field<GameObject>(type, "m_LeftArrowBtn"), type, "PrevType");
			Tap(Field<GameObject>(effect, "m_SkipButton"), effect, "OnSkipTap");
			Tap(NewChild(Field<GameObject>(result, "m_UIGroup").transform, "Back"), result, "OnBackTap");
			Tap(Field<BoxCollider>(description, "m_BackgroundCollider").gameObject, description, "NextNewEquipment");
			var rates = Page<ZendeTra.PercentPopupController>();
			Buttons(rates, "OnCloseTap");
			// the chain's top clip on the chain itself, its event at its end calling the chain back (a second: longer than
			// the wait before the chain is told to finish)
			var chain = Field<GachaChainEffectController>(effect, "m_ChainCtrl");
			var top = chain.gameObject.AddComponent<Animation>();
			top.clip = new AnimationClip { name = "ChainTopAnim", length = 1f };
			top.clip.AddEvent(new AnimationEvent { functionName = "OnChainTopAnimEnd", time = 1f });
			Link(chain, "m_TopAnim", top);
		}

		// a cell prefab that the scene's table holds: its placeholder kept, on an inactive shelf as an asset is off the screen
		static GameObject CellPrefab(Component owner, string field)
		{
			var cell = Field<GameObject>(owner, field);
			var shelf = new GameObject(cell.name + "Shelf");
			shelf.SetActive(false);
			shelf.transform.SetParent(cell.transform.parent, false);
			cell.transform.SetParent(shelf.transform, false);
			return cell;
		}

		// a new child of the owner carrying T in the owner's field, in place of the blank placeholder there
		static T Part<T>(Component owner, string field) where T : Component
		{
			var part = NewChild<T>(owner, field);
			Link(owner, field, part);
			return part;
		}

		// n new children of the owner carrying T, named name0, name1...
		static T[] Parts<T>(Component owner, string name, int n) where T : Component
		{
			return Enumerable.Range(0, n).Select(i => NewChild<T>(owner, name + i)).ToArray();
		}
	}
}
