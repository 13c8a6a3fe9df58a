// The avatar and shop areas' jobs: my character, closet, power-up, items; shop, purchases, gacha, premium.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class AvatarShopTests : Play
	{
		// from the program's start to the home screen, as a new player
		static void AtHome(string dataDir = null)
		{
			BootToHome("Tester", dataDir);
		}

		// a copy of the shipped server data with the master data's result changed
		string Data(Action<JObject> master)
		{
			var dir = DataCopy();
			var path = Path.Combine(dir, "product", "Android", "api", "master_data_1_0_6.json");
			var data = JObject.Parse(File.ReadAllText(path));
			if (master != null) master((JObject)data["result"]);
			File.WriteAllText(path, data.ToString());
			return dir;
		}

		public override void Dispose()
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			base.Dispose();
		}

		static JObject Row(JObject master, string table, int id)
		{
			return (JObject)((JArray)master[table]).First(r => (int)r["id"] == id);
		}

		static void Go(Type page, object param)
		{
			NavigationHelper.Instance.Navigate(page, param);
			Until(() => CurrentPage == page && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(0.5f);
		}

		static T Add<T>(Component parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		// a field of the object's class or of a base class
		static new T Field<T>(object owner, string field)
		{
			return (T)Info(owner, field).GetValue(owner);
		}

		static void Wire(object owner, string field, object value)
		{
			var placeholder = Info(owner, field).GetValue(owner) as Component;
			if (placeholder != null && !ReferenceEquals(placeholder, value)) Object.DestroyImmediate(placeholder.gameObject);
			Info(owner, field).SetValue(owner, value);
		}

		static System.Reflection.FieldInfo Info(object owner, string field)
		{
			for (var t = owner.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (f != null) return f;
			}
			throw new MissingFieldException(owner.GetType().Name, field);
		}

		// the paper doll's sprites as its prefab nests them: face, arms, legs and the top each on a body-part sprite
		static void Doll(AvatarController doll)
		{
			foreach (var part in new[] { "m_HairBehide", "m_HairFront", "m_Hat", "m_BackHat", "m_BackBodyTop", "m_BodyBottom" })
				Wire(doll, part, Add<UISprite>(doll, part));
			foreach (var part in new[] { "m_Face", "m_ArmRight", "m_ArmLeft", "m_LegRight", "m_LegLeft", "m_BodyTop" })
				Wire(doll, part, Add<UISprite>(Add<UISprite>(doll, part + "Base"), part));
		}

		static T Popup<T>(Func<T, bool> which = null) where T : Component
		{
			Func<T> find = () => Object.FindObjectsOfType<T>().FirstOrDefault(p => which == null || which(p));
			Until(() => find() != null, 5f);
			return find();
		}

		[Fact]
		public void MyCharaShowsTheStatusAndEditsMemoAndPlayTime()
		{
			AtHome();
			var display = Field<AvatarInforDisplayController>(Prefab<ZendeTra.MyCharaScene>(), "m_DisplayController");
			var mark = Field<MarkInfoController>(display, "m_AppealDetailCtrl");
			Wire(mark, "_markIcon", Add<UISprite>(mark, "_markIcon"));
			Wire(mark, "_markNameLabel", Add<UILabel>(mark, "_markNameLabel"));
			Wire(mark, "_markInfoLabel", Add<UILabel>(mark, "_markInfoLabel"));
			Doll(Field<AvatarController>(display, "m_AvatarController"));
			Wire(display, "m_ItemIcons", Enumerable.Range(0, 3).Select(i => Add<EquipmentIconController>(display, "m_ItemIcon" + i)).ToArray());
			Wire(display, "m_PlaytimeItems", Enumerable.Range(0, 3).Select(i => Add<PlaytimeItem>(display, "m_PlaytimeItem" + i)).ToArray());

			Go(typeof(ZendeTra.MyCharaScene), null);
			var page = Object.FindObjectOfType<ZendeTra.MyCharaScene>();
			var shown = Field<AvatarInforDisplayController>(page, "m_DisplayController");
			Assert.Equal("プレイヤー", Field<UILabel>(shown, "m_AvatarName").text);
			Assert.Equal("20", Field<UILabel>(shown, "m_HPLabel").text); // body and foot at level 1: 10 each
			Assert.Equal("2", Field<UILabel>(shown, "m_TechnicLabel").text);

			page.OnMemoTap();
			var memo = Popup<ZendeTra.MemoEditPopupController>();
			Field<UILabel>(memo, "m_MemoLabel").text = "よろしくね";
			memo.OnMemoLabelChange();
			memo.OnOkTap();
			Until(() => Field<UILabel>(shown, "m_Memo").text == "よろしくね", 5f);
			Assert.Equal("よろしくね", ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);

			var group = Field<CheckBoxGroup>(Prefab<ZendeTra.PlaytimeEditPopupController>(), "m_CheckBoxGroup");
			Wire(group, "m_CheckBoxes", Enumerable.Range(0, 2).Select(i => Add<RadioBoxController>(group, "m_CheckBox" + i)).ToList());
			Until(() => Object.FindObjectOfType<ZendeTra.MemoEditPopupController>() == null, 5f);
			page.OnPlaytimeTap();
			var playtime = Popup<ZendeTra.PlaytimeEditPopupController>();
			var boxes = Field<System.Collections.Generic.List<RadioBoxController>>(Field<CheckBoxGroup>(playtime, "m_CheckBoxGroup"), "m_CheckBoxes");
			Field<UIButton>(boxes[1], "m_Button").SendMessage("OnClick");
			playtime.OnOkTap();
			Until(() => ProfileModel.Instance.CurrentPlayer.PlayTime.play_time1 == 2, 5f);
			Assert.Equal("よる", Field<UILabel>(Field<PlaytimeItem[]>(shown, "m_PlaytimeItems")[0], "m_Label").text);
		}
	
		[Fact]
		public void PowerUpUsesOnlyMatchingMaterialsAndPreviewsTheLevelWithTheBonus()
		{
			AtHome(Data(m =>
			{
				Row(m, "powerup_material", 1)["tag"] = "cloth";
				Row(m, "avatar_equipment", 101)["bonus_tag"] = "cloth";
				Row(m, "avatar_equipment", 201)["useful_tag"] = "shoe, boot";
			}));
			var shirt = ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Data.Id == 101);
			var shoes = ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Data.Id == 201);
			var seed = SystemManager.Instance.CurrentProfile.CraftMaterials.Single();
			Assert.True(PowerUpHelper.CanPowerUpWithMaterial(shirt, seed)); // no usable tags: any material
			Assert.False(PowerUpHelper.CanPowerUpWithMaterial(shoes, seed)); // tags that the seed lacks

			var one = PowerUpHelper.PreviewPowerUpWithMaterials(shirt, new[] { seed });
			Assert.Equal(2, one.Level); // 10 exp x 1.5 bonus = 15: level 2 from 10, level 3 at 30
			Assert.Equal(5, one.CurrentExperience);
			Assert.Equal(20, one.NextLevelExperience);
			Assert.Equal(10, one.CostCoin);
			Assert.Equal(shirt.Data.GetHpForLevel(2), one.Hp);

			var many = PowerUpHelper.PreviewPowerUpWithMaterials(shirt, Enumerable.Repeat(seed, 31));
			Assert.Equal(10, many.Level); // 465 exp passes the top level (450): it stops at the maximum with no next level
			Assert.Equal(0, many.NextLevelExperience);
			Assert.Equal(310, many.CostCoin);
		}
	
		// the shop page as its scene holds it: each tab a navigation item, the diamond tab with its table and cells
		static void ShopScene()
		{
			var shop = Prefab<ZendeTra.ShopPage>();
			foreach (var tab in new[] { "_diamondNavGameObject", "_itemNavGameObject", "_coinNavGameObject", "_itemSetNavGameObject", "_roomItemNavGameObject", "_avaterItemNavGameObject" })
			{
				Field<GameObject>(shop, tab).AddComponent<UINavigationItem>();
				Field<GameObject>(shop, tab).AddComponent<NavigationItemIndentifier>();
				Field<GameObject>(shop, tab).SetActive(false); // shown when the tab is pushed
			}
			var diamonds = Field<GameObject>(shop, "_diamondNavGameObject").AddComponent<DiamondTableViewController>();
			Object.DestroyImmediate(shop.DiamondTableViewController.gameObject);
			shop.DiamondTableViewController = diamonds;
			Field<GameObject>(diamonds, "_prefabTableViewCell").AddComponent<UITableViewCell>();
			Field<GameObject>(diamonds, "_prefabTableViewCell").AddComponent<DiamondCellController>();
			Field<GameObject>(diamonds, "_prefabTableViewCellCompliance").AddComponent<UITableViewCell>();
			Field<GameObject>(diamonds, "_prefabTableViewCellCompliance").AddComponent<ComplianceCellController>();
			PlayerPrefs.SetInt("Tutorial_ZendeTra.ShopPage(Clone)", 1); // the shop's first-visit tutorial seen
		}

		[Fact]
		public void ShopDiamondTabListsThePacksAndThePurchaseIsRefusedByTheLimitCheckAndTheStore()
		{
			var data = Data(null);
			AtHome(data);
			Application.platform = RuntimePlatform.Android;
			ShopScene();
			var log = new StringWriter();
			var console = Console.Out;
			Console.SetOut(log);
			try
			{
				Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopDiamond.ToString());
				Until(() => Object.FindObjectOfType<DiamondCellController>() != null, 10f);
				var cell = Object.FindObjectOfType<DiamondCellController>();
				Assert.Equal("10", Field<UILabel>(cell, "_msgLabel_1").text);
				var diamonds = Field<UILabel>(Object.FindObjectOfType<ZendeTra.ShopPage>(), "_diamondLabel");
				Assert.Equal("10", diamonds.text);

				// the store's stand-in answers unpaid: no receipt, nothing bought
				Field<UIButton>(cell, "_buyButton").SendMessage("OnClick");
				Until(() => log.ToString().Contains("[ERR:r]ShopInvalidReceipt"), 10f);
				Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);
				Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);

				// over the month's limit for the player's age group: the server's check stops it before the store
				File.WriteAllText(Path.Combine(data, "api", "market", "check.json"), "{\"error_code\": 0, \"result\": {\"ok\": 0}}");
				Field<UIButton>(cell, "_buyButton").SendMessage("OnClick");
				Until(() => log.ToString().Contains("[ERR:r]ShopReachPurchaseLimit"), 10f);
				Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);
				Assert.Equal("10", diamonds.text);
			}
			finally { Console.SetOut(console); Console.Write(log.ToString()); }
		}
	
		[Fact]
		public void GachaConfirmsWhenDiamondsSufficeAndTheDiscountOneTakesOnlyPaidDiamonds()
		{
			var data = Data(m => { Row(m, "gacha", 1)["cost_item_type"] = 2; Row(m, "gacha", 1)["cost_oneday"] = 50; Row(m, "gacha_banner_info", 1)["image_title"] = "ノーマル筐体"; }); // a diamond gacha
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"free_diamond\": 10", "\"free_diamond\": 100"));
			AtHome(data);
			// the gacha scene's chassis and its popup controller
			var scene = new GameObject("GachaScene");
			var chassis = scene.AddComponent<GachaTypeItemController>();
			Assert.True(chassis.SetChassisData(GachaModel.Instance.GetAvailableGachaGroups().Single().Chassis));
			var option = chassis.m_OptionData.Single();
			var confirm = scene.AddComponent<GachaConfirmPopupController>();
			int confirmed = 0, closed = 0;

			confirm.CreatePopup(chassis, option, 0, () => confirmed++, () => closed++); // 100 of 100 free diamonds
			var popup = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "ノーマル筐体"); // the confirm, titled with the chassis
			popup.OnClickButton1();
			Until(() => popup == null, 5f);
			Assert.Equal(1, confirmed);

			confirm.CreatePopup(chassis, option, 1, () => confirmed++, () => closed++); // discounted 50: paid diamonds only, none
			popup = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			popup.OnClickButton1(); // to the diamond shop
			Until(() => CurrentPage == typeof(ZendeTra.ShopPage), 10f);
			Assert.Equal(1, confirmed);
		}
	
		// a cell prefab: an active object kept under an inactive holder, so that only its copies wake
		static GameObject CellPrefab(string name, params Type[] components)
		{
			var holder = new GameObject(name + "Prefab");
			holder.SetActive(false);
			var go = new GameObject(name);
			go.transform.SetParent(holder.transform, false);
			foreach (var c in components) go.AddComponent(c);
			return go;
		}

		// the closet page as its scene holds it: four tab lists of paged cells, the item detail and the sell box
		static void ClosetScene(ZendeTra.CharaClosetSceneController page = null)
		{
			page = page ?? Prefab<ZendeTra.CharaClosetSceneController>();
			var select = page is BaseSelectSceneController; // base select: its own tab controller and vertical lists
			if (select) Wire(page, "m_ClosetTabController", Add<BaseSelectTabController>(page, "m_ClosetTabController"));
			Doll(Field<AvatarController>(page, "m_AvatarController"));
			var tab = Field<ClosetTabController>(page, "m_ClosetTabController");
			var headers = Enumerable.Range(0, 4).Select(i => Add<ClosetTabHeaderController>(tab, "Tab" + i)).ToArray();
			var lists = Enumerable.Range(0, 4).Select(i => select ? (BaseListController)Add<BaseSelectListController>(tab, "List" + i) : Add<ClosetListController>(tab, "List" + i)).ToArray();
			foreach (var list in lists)
			{
				Wire(list, "m_ItemPrefab", CellPrefab("Item", typeof(ClosetItemController)));
				Wire(list, "m_PagePrefab", CellPrefab("Page", typeof(UIGrid), typeof(PageController)));
				Field<GameObject>(list, "m_ScrollView").AddComponent<UICenterOnChild>();
				Field<GameObject>(list, "m_ScrollView").AddComponent<UIPanel>();
				if (select) Field<GameObject>(list, "m_ScrollView").AddComponent<UIScrollView>();
				Wire(list, "m_PagerController", Add<TextPagerController>(list, "m_PagerController"));
				Wire(list, "_closetTabController", tab);
			}
			Wire(tab, "m_TabHeaders", headers.Cast<BaseTabHeaderController>().ToArray());
			Wire(tab, "m_Lists", lists.Cast<BaseListController>().ToArray());
			var detail = Add<ClosetItemDetailController>(page, "ItemDetail");
			Wire(detail, "m_ItemCard", Enumerable.Range(0, 3).Select(i => Add<ClosetItemDisplayController>(detail, "m_ItemCard" + i)).ToArray());
			var sell = Add<SoldOutDetailController>(page, "SoldOutDetail");
			Wire(sell, "_selectedItem", CellPrefab("Selected", typeof(SelectedItemController)));
			Add<UILabel>(Field<UIButton>(sell, "_soldButton"), "Label");
			Wire(sell, "_tabController", tab);
		}

		[Fact]
		public void ClosetListsByTabAndSellsWithThePopupsButRefusesProtectedOrWornItems()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			// besides the worn shirt (1) and shoes (2): a protected hat (3), a spare shirt (4) and spare shoes (5)
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 3, \"avatar_equipment_id\": 1, \"lv\": 1, \"exp\": 0, \"is_protected\": 1}, {\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 1, \"exp\": 0, \"is_protected\": 0}, {\"id\": 5, \"avatar_equipment_id\": 201, \"lv\": 2, \"exp\": 0, \"is_protected\": 0},"));
			AtHome(data);
			ClosetScene();
			Go(typeof(ZendeTra.CharaClosetSceneController), null);
			Run(1f);
			var tab = Field<ClosetTabController>(Object.FindObjectOfType<ZendeTra.CharaClosetSceneController>(), "m_ClosetTabController");
			Func<ClosetItemController[]> shown = () => Object.FindObjectsOfType<ClosetItemController>().Where(c => c.IsVisible).OrderBy(c => c.EquipItem.Id).ToArray();
			Assert.Equal(new[] { 3 }, shown().Select(c => c.EquipItem.Id)); // the first tab: hats
			Field<BaseTabHeaderController[]>(tab, "m_TabHeaders")[3].SendMessage("OnClick"); // all
			Run(0.5f);
			var cells = shown();
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, cells.Select(c => c.EquipItem.Id));

			Object.FindObjectOfType<ZendeTra.CharaClosetSceneController>().OnSaleButtonTap();
			var sell = SoldOutDetailController.Instance;
			foreach (var cell in cells) cell.OnClick();
			Assert.Equal(new[] { 4, 5 }, sell.EquipmentsToBeSelling().Select(e => e.Id).OrderBy(i => i)); // protected and worn ones refused
			cells[4].OnClick(); // taken out again
			Assert.Equal(new[] { 4 }, sell.EquipmentsToBeSelling().Select(e => e.Id));

			sell.SaleButtonClicked();
			Popup<ZendeTra.ClosetSellMultiPopup>().OnYesTap();
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Count() == 4, 5f);
			Assert.Equal(new[] { 1, 2, 3, 5 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i));
			Assert.Equal(1020, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin); // the server's answer
			Assert.Equal(0, sell.NumberOfSoldItem);
			Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == Solnelix.SR.ClosetSoldConfirmTitle);
		}
	
		[Fact]
		public void ClosetSellsTwoItemsAtOnce()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 1, \"exp\": 0, \"is_protected\": 0}, {\"id\": 5, \"avatar_equipment_id\": 201, \"lv\": 2, \"exp\": 0, \"is_protected\": 0},"));
			AtHome(data);
			ClosetScene();
			Go(typeof(ZendeTra.CharaClosetSceneController), null);
			var page = Object.FindObjectOfType<ZendeTra.CharaClosetSceneController>();
			Field<BaseTabHeaderController[]>(Field<ClosetTabController>(page, "m_ClosetTabController"), "m_TabHeaders")[3].SendMessage("OnClick"); // all
			Run(0.5f);
			page.OnSaleButtonTap();
			foreach (var cell in Object.FindObjectsOfType<ClosetItemController>().Where(c => c.IsVisible && c.EquipItem.Id >= 4)) cell.OnClick();
			SoldOutDetailController.Instance.SaleButtonClicked();
			Popup<ZendeTra.ClosetSellMultiPopup>().OnYesTap();
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Count() == 2, 5f);
			Assert.Equal(new[] { 1, 2 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i));
			Assert.Equal(1020, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
		}
	
		[Fact]
		public void BaseSelectThenPowerUpWithAMaterialShowsTheServersResult()
		{
			AtHome();
			var scene = Prefab<ZendeTra.PowerUpSceneController>(); // the material list, its slots and the preview as the scene joins them
			var slots = Field<PowerUpMaterialSlotController>(scene, "m_SlotController");
			var list = Field<PowerUpMaterialListController>(scene, "m_MaterialList");
			Wire(slots, "m_Slots", Enumerable.Range(0, 5).Select(i => Add<PowerUpMaterialItemController>(slots, "Slot" + i)).ToArray());
			Wire(slots, "m_ListController", list);
			Wire(scene, "m_InforDisplay", Add<ItemUpInforDisplayController>(scene, "m_InforDisplay"));
			Wire(slots, "m_InforDisplay", Field<ItemUpInforDisplayController>(scene, "m_InforDisplay"));
			Wire(list, "m_SlotController", slots);
			Wire(list, "m_MaterialPrefab", CellPrefab("Material", typeof(PowerUpMaterialItemController)));
			Wire(scene, "m_Curtain", Add<CurtainController>(scene, "m_Curtain"));
			var ring = Field<PowerUpRingController>(scene, "m_RingController");
			Wire(ring, "m_ItemIconController", Add<EquipmentIconController>(ring, "m_ItemIconController"));
			Field<GameObject>(scene, "m_PowerUpBtn").AddComponent<UIButton>();
			Field<GameObject>(scene, "m_PowerUpBtn").AddComponent<BoxCollider>();
			ClosetScene(Prefab<BaseSelectSceneController>());
			Go(typeof(BaseSelectSceneController), typeof(ZendeTra.PowerUpSceneController)); // as my character's power-up button
			Field<BaseTabHeaderController[]>(Field<ClosetTabController>(Object.FindObjectOfType<BaseSelectSceneController>(), "m_ClosetTabController"), "m_TabHeaders")[1].SendMessage("OnClick"); // tops
			Run(0.5f);
			Object.FindObjectsOfType<ClosetItemController>().First(c => c.IsVisible && c.EquipItem.Id == 1).OnClick(); // the worn shirt
			Until(() => CurrentPage == typeof(ZendeTra.PowerUpSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(0.5f);

			var page = Object.FindObjectOfType<ZendeTra.PowerUpSceneController>();
			Object.FindObjectsOfType<PowerUpMaterialItemController>().Single(m => m.IsListItem).OnClick(); // the seed into a slot
			Assert.Equal("10", Field<UILabel>(Field<ItemUpInforDisplayController>(page, "m_InforDisplay"), "m_CoinCost").text);
			page.OnPowerUpConfirmPopup();
			Popup<ZendeTra.EvolutionConfirmPopup>().OnYesTap();
			Until(() => page.CurrentEquipment.Level == 2, 5f);
			Run(1.5f); // the rings and the curtain, then the new values
			Assert.Equal("2", Field<UILabel>(Field<ItemValueChangeDisplay>(Field<ItemUpInforDisplayController>(page, "m_InforDisplay"), "m_LvValue"), "m_ToValue").text);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 1).Level);
			Assert.Equal(990, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
			Assert.Equal(2, SystemManager.Instance.CurrentProfile.CraftMaterials.Single().Amount);
		}
	
		[Fact]
		public void EvolutionOfAMaxLevelItemShowsTheServersNewItem()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 10, \"exp\": 0, \"is_protected\": 0},")); // a spare shirt at the top level
			AtHome(data);
			var scene = Prefab<ZendeTra.EvolutionSceneController>();
			foreach (var part in new[] { typeof(EvolResultPopup), typeof(EvolRingController), typeof(EvolutionItemInfor) }) // with their nested parts
			{
				var name = part == typeof(EvolResultPopup) ? "m_Popup" : part == typeof(EvolRingController) ? "m_RingController" : "m_InforDisplay";
				Wire(scene, name, new GameObject(name).AddComponent(part));
				Field<Component>(scene, name).transform.SetParent(scene.transform, false);
			}
			var cards = Field<EvolResultPopup>(scene, "m_Popup");
			foreach (var card in new[] { "m_Source", "m_Destination" }) Wire(cards, card, Add<ClosetItemDisplayController>(cards, card));
			var slots = Field<EvolMaterialSlotController>(scene, "m_SlotController");
			Wire(slots, "m_Slots", Enumerable.Range(0, 5).Select(i => Add<EvolMaterialItemController>(slots, "Slot" + i)).ToArray());
			foreach (var slot in Field<EvolMaterialItemController[]>(slots, "m_Slots")) Field<ShineIconController>(slot, "m_ShineIcon").gameObject.AddComponent<UISprite>();
			Field<GameObject>(scene, "m_EvolpBtn").AddComponent<UIButton>();
			Go(typeof(ZendeTra.EvolutionSceneController), ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 4));

			var page = Object.FindObjectOfType<ZendeTra.EvolutionSceneController>();
			Assert.Equal("100", Field<UILabel>(page, "m_CoinCost").text);
			page.OnEvolTap();
			Popup<ZendeTra.EvolutionConfirmPopup>().OnYesTap();
			var result = Field<EvolResultPopup>(page, "m_Popup");
			Until(() => result.IsShow, 30f); // after the ring and curtain show
			Assert.Equal(new[] { 1, 2, 6 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i)); // the shirt became a hat
			Assert.Equal(1, ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 6).Data.Id);
			Assert.Equal(900, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
			Assert.Equal("ぼうし", Field<UILabel>(Field<ClosetItemDisplayController>(result, "m_Destination"), "m_ItemName").text);
		}
	
		[Fact]
		public void MyItemsListTheMaterialsOpensTheirDetailAndSwitchesToPieces()
		{
			AtHome();
			var scene = Prefab<ZendeTra.MyItemAndPiecePage>(); // the items table with its cell and item prefabs
			scene.EnteranceType = BasicGiftData.EnteranceType.FromMyItem;
			Wire(scene, "_myItemTableViewController", Add<ViewMyItemTableViewController>(scene, "_myItemTableViewController"));
			var cellPrefab = Field<GameObject>(Field<ViewMyItemTableViewController>(scene, "_myItemTableViewController"), "_prefabTableViewCell");
			cellPrefab.AddComponent<UITableViewCell>();
			var gift = Field<GameObject>(cellPrefab.AddComponent<ViewMyItemCellController>(), "_prefabGift");
			gift.AddComponent<MyItemController>();
			gift.AddComponent<BoxCollider>();
			Wire(scene, "_pieceTableViewController", Add<PieceTableViewController>(scene, "_pieceTableViewController")); // and the pieces table alike
			cellPrefab = Field<GameObject>(Field<PieceTableViewController>(scene, "_pieceTableViewController"), "_prefabTableViewCell");
			cellPrefab.AddComponent<UITableViewCell>();
			gift = Field<GameObject>(cellPrefab.AddComponent<PieceCellController>(), "_prefabGift");
			gift.AddComponent<PieceController>();
			gift.AddComponent<BoxCollider>();
			GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem).name = "GameItemAtlas"; // the art's name: the stand-in's blank atlas lacks it
			Go(typeof(ZendeTra.MyItemAndPiecePage), null);
			Run(0.5f);

			Func<GameItemType, MyItemController> item = type => Object.FindObjectsOfType<MyItemController>().Single(c => Field<MyItemData>(c, "_myItemData")?.ItemType == type);
			Assert.Equal("3", Field<UILabel>(item(GameItemType.CraftMaterial), "_numberLabel").text); // three seeds
			Assert.Equal("1", Field<UILabel>(item(GameItemType.EvolutionMaterial), "_numberLabel").text);
			item(GameItemType.CraftMaterial).SendMessage("OnClick");
			var detail = Popup<ZendeTra.ItemDetailPopup>();
			Assert.Equal("3", Field<UILabel>(detail, "m_ItemNumberLabel").text);

			var page = Object.FindObjectOfType<ZendeTra.MyItemAndPiecePage>();
			Field<UIToggle>(page, "_pieceButton").SendMessage("OnClick");
			Assert.False(Field<ViewMyItemTableViewController>(page, "_myItemTableViewController").gameObject.activeSelf);
			Assert.True(Field<PieceTableViewController>(page, "_pieceTableViewController").gameObject.activeSelf);
		}
	
		[Fact]
		public void PremiumLoginShowsTheOfferAndFailsWhileYahooIsSignedOut()
		{
			AtHome();
			int finished = 0;
			PopUp.CreatePremiumLoginPopup(i => finished++); // as the login bonus page opens it
			var popup = Popup<PremiumLoginPopupController>();
			var premium = Field<PremiumNavItem>(popup, "m_Premium");
			Until(() => premium.IsLoaded, 10f);
			Assert.Equal("Yahoo!プレミアム会員は毎月ダイヤがもらえます", Field<UILabel>(premium, "m_Message").text);

			premium.OnClickLogin(); // the sign-in service answers signed out
			var failed = Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == "エラー");
			Assert.Equal("ログインに失敗しました。", Field<UILabel>(failed, "m_Content").text);
			failed.OnYesTap();
			Until(() => finished == 1, 5f);
			Assert.Null(Object.FindObjectOfType<PremiumLoginPopupController>());
		}
	}
}
