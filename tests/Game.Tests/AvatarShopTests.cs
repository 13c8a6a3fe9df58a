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
			UnityEngine.Advertisements.Advertisement.ShowResultForTest = null;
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

		// the my-character page's display as its scene holds it: the appeal mark, the paper doll, the item and play-time slots
		static void MyCharaSceneData()
		{
			DisplayData(Field<AvatarInforDisplayController>(Prefab<ZendeTra.MyCharaScene>(), "m_DisplayController"));
		}

		static void DisplayData(AvatarInforDisplayController display)
		{
			var mark = Field<MarkInfoController>(display, "m_AppealDetailCtrl");
			Wire(mark, "_markIcon", Add<UISprite>(mark, "_markIcon"));
			Wire(mark, "_markNameLabel", Add<UILabel>(mark, "_markNameLabel"));
			Wire(mark, "_markInfoLabel", Add<UILabel>(mark, "_markInfoLabel"));
			Doll(Field<AvatarController>(display, "m_AvatarController"));
			Wire(display, "m_ItemIcons", Enumerable.Range(0, 3).Select(i => Add<EquipmentIconController>(display, "m_ItemIcon" + i)).ToArray());
			Wire(display, "m_PlaytimeItems", Enumerable.Range(0, 3).Select(i => Add<PlaytimeItem>(display, "m_PlaytimeItem" + i)).ToArray());
		}

		// a pieces table as a scene holds it: the cells of each paint and the piece prefab they fill
		static void PieceTable(Component owner, string field)
		{
			Wire(owner, field, Add<PieceTableViewController>(owner, field));
			var cellPrefab = Field<GameObject>(Field<PieceTableViewController>(owner, field), "_prefabTableViewCell");
			cellPrefab.AddComponent<UITableViewCell>();
			var gift = Field<GameObject>(cellPrefab.AddComponent<PieceCellController>(), "_prefabGift");
			gift.AddComponent<PieceController>();
			gift.AddComponent<BoxCollider>();
		}

		[Fact]
		public void MyCharaShowsTheStatusAndEditsMemoAndPlayTime()
		{
			AtHome();
			MyCharaSceneData();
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

		// a shop tab's table as the scene holds it on the tab's navigation item, with its cell prefab
		static T ShopTab<T>(string tab, Type cell) where T : Component
		{
			var table = Field<GameObject>(Prefab<ZendeTra.ShopPage>(), tab).AddComponent<T>();
			Field<GameObject>(table, "_prefabTableViewCell").AddComponent<UITableViewCell>();
			Field<GameObject>(table, "_prefabTableViewCell").AddComponent(cell);
			return table;
		}

		[Fact]
		public void ShopDiamondTabListsThePacksAndThePurchaseIsRefusedByTheLimitCheckAndTheStore()
		{
			var data = Data(null);
			AtHome(data);
			ShopScene();
			int from = Printed.Length;
			Func<string> log = () => Printed.Substring(from);
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopDiamond.ToString());
			Until(() => Object.FindObjectOfType<DiamondCellController>() != null, 10f);
			var cell = Object.FindObjectOfType<DiamondCellController>();
			Assert.Equal("10", Field<UILabel>(cell, "_msgLabel_1").text);
			var diamonds = Field<UILabel>(Object.FindObjectOfType<ZendeTra.ShopPage>(), "_diamondLabel");
			Assert.Equal("10", diamonds.text);

			// the store's stand-in answers unpaid: no receipt, nothing bought
			Field<UIButton>(cell, "_buyButton").SendMessage("OnClick");
			Until(() => log().Contains("[ERR:r]ShopInvalidReceipt"), 10f);
			Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);

			// over the month's limit for the player's age group: the server's check stops it before the store
			File.WriteAllText(Path.Combine(data, "api", "market", "check.json"), "{\"error_code\": 0, \"result\": {\"ok\": 0}}");
			Field<UIButton>(cell, "_buyButton").SendMessage("OnClick");
			Until(() => log().Contains("[ERR:r]ShopReachPurchaseLimit"), 10f);
			Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);
			Assert.Equal("10", diamonds.text);
		}
	
		[Fact]
		public void GachaConfirmsWhenDiamondsSufficeAndTheDiscountOneTakesOnlyPaidDiamonds()
		{
			var data = Data(m => { Row(m, "gacha", 1)["cost_amount"] = 100; Row(m, "gacha", 1)["cost_oneday"] = 50; Row(m, "gacha_banner_info", 1)["image_title"] = "ノーマル筐体"; }); // a 100-diamond gacha
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"free_diamond\": 10", "\"free_diamond\": 100"));
			AtHome(data);
			// the gacha scene's chassis and its popup controller
			var scene = new GameObject("GachaScene");
			var chassis = scene.AddComponent<GachaTypeItemController>();
			Assert.True(chassis.SetChassisData(GachaModel.Instance.GetAvailableGachaGroups().Single().Chassis));
			var option = chassis.m_OptionData.First(o => o.Id == 1);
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
				Wire(list, "m_PagePrefab", CellPrefab("Page", typeof(UIGrid), typeof(PageController), typeof(UIWidget)));
				Field<GameObject>(list, "m_ScrollView").AddComponent<UICenterOnChild>();
				Field<GameObject>(list, "m_ScrollView").AddComponent<UIPanel>();
				if (select) Field<GameObject>(list, "m_ScrollView").AddComponent<UIScrollView>();
				Wire(list, "m_PagerController", Add<TextPagerController>(list, "m_PagerController"));
				Field<UIProgressBar>(list, "m_ScrollBar").value = 0f; // the scroll bar at the first page
				Wire(list, "_closetTabController", tab);
			}
			Wire(tab, "m_TabHeaders", headers.Cast<BaseTabHeaderController>().ToArray());
			var arrow = Field<ArrowController>(tab, "_arrow"); // the page-turning arrows, each button calling its handler
			Wire(arrow, "m_PrevArrow", Add<UIButton>(arrow, "m_PrevArrow"));
			Wire(arrow, "m_NextArrow", Add<UIButton>(arrow, "m_NextArrow"));
			EventDelegate.Add(Field<UIButton>(arrow, "m_PrevArrow").onClick, arrow.OnClickPrev);
			EventDelegate.Add(Field<UIButton>(arrow, "m_NextArrow").onClick, arrow.OnClickNext);
			Wire(tab, "m_Lists", lists.Cast<BaseListController>().ToArray());
			var detail = Add<ClosetItemDetailController>(page, "ItemDetail");
			Wire(detail, "m_ItemCard", Enumerable.Range(0, 3).Select(i => Add<ClosetItemDisplayController>(detail, "m_ItemCard" + i)).ToArray());
			Wire(detail, "m_SelectingItem", Add<ClosetItemDisplayController>(detail, "m_SelectingItem"));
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
		public void ClosetTurnsItsPagesOfEightAndFillsTheNextPagesAsItGoes()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			var hats = string.Join("", Enumerable.Range(3, 50).Select(id => "{\"id\": " + id + ", \"avatar_equipment_id\": 1, \"lv\": 1, \"exp\": 0, \"is_protected\": 0},")); // fifty hats: seven pages
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [" + hats).Replace("\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 100"));
			AtHome(data);
			ClosetScene();
			Go(typeof(ZendeTra.CharaClosetSceneController), null);
			Run(1f);
			var tab = Field<ClosetTabController>(Object.FindObjectOfType<ZendeTra.CharaClosetSceneController>(), "m_ClosetTabController");
			var list = tab.CurrentList; // the first tab: hats
			Func<int, int[]> page = index => Field<GameObject>(list, "m_ScrollView").GetComponentsInChildren<PageController>().Where(p => p.PageIndex == index)
				.SelectMany(p => p.GetComponentsInChildren<ClosetItemController>()).Where(c => c.IsVisible).Select(c => c.EquipItem.Id).ToArray();
			var pager = Field<UILabel>(Field<TextPagerController>(list, "m_PagerController"), "m_PageLabel");
			Assert.Equal("1/7", pager.text);
			Assert.Equal(Enumerable.Range(3, 8), page(0));
			Assert.Equal(new[] { 51, 52 }, page(6)); // the last page holds the two left
			Assert.Empty(page(4)); // five page objects: the first four and the last

			var next = Field<UIButton>(Field<ArrowController>(tab, "_arrow"), "m_NextArrow");
			for (int i = 0; i < 4; i++) next.SendMessage("OnClick");
			Assert.Equal("5/7", pager.text);
			Assert.Equal(Enumerable.Range(35, 8), page(4)); // filled on the way, by the pages left behind
			Assert.Equal(Enumerable.Range(43, 8), page(5));
			next.SendMessage("OnClick");
			next.SendMessage("OnClick");
			Assert.Equal("7/7", pager.text);
			Assert.False(next.isEnabled); // no page after the last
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
	
		// the evolution page as its scene holds it: the result popup, ring and item card with their nested parts, the material slots
		static void EvolutionScene()
		{
			var scene = Prefab<ZendeTra.EvolutionSceneController>();
			foreach (var part in new[] { typeof(EvolResultPopup), typeof(EvolRingController), typeof(EvolutionItemInfor) })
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
		}

		[Fact]
		public void MyCharaEvolutionLeadsThroughBaseSelectWhereOnlyEvolvableItemsAreLitToTheChosenItemsEvolution()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 10, \"exp\": 0, \"is_protected\": 0},")); // a spare shirt at the top level
			AtHome(data);
			MyCharaSceneData();
			EvolutionScene();
			ClosetScene(Prefab<BaseSelectSceneController>());
			Go(typeof(ZendeTra.MyCharaScene), null);
			Object.FindObjectOfType<ZendeTra.MyCharaScene>().OnEvolButtonTap();
			Until(() => CurrentPage == typeof(BaseSelectSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(0.5f);
			var tab = Field<ClosetTabController>(Object.FindObjectOfType<BaseSelectSceneController>(), "m_ClosetTabController");
			Field<BaseTabHeaderController[]>(tab, "m_TabHeaders")[3].SendMessage("OnClick"); // all
			Run(0.5f);
			Func<int, ClosetItemController> cell = id => Field<GameObject>(tab.CurrentList, "m_ScrollView").GetComponentsInChildren<ClosetItemController>().Single(c => c.IsVisible && c.EquipItem.Id == id);
			Func<int, Color> lit = id => Field<EquipmentIconController>(cell(id), "m_Icon").Color;
			Assert.Equal(Color.white, lit(4)); // shirts evolve
			Assert.Equal(Color.white, lit(1));
			Assert.Equal(Color.gray, lit(2)); // shoes have no evolution

			cell(4).OnClick();
			Until(() => CurrentPage == typeof(ZendeTra.EvolutionSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			var page = Object.FindObjectOfType<ZendeTra.EvolutionSceneController>();
			Assert.Equal(4, Field<Equipment>(page, "m_Equipment").Id);
			Assert.Equal("100", Field<UILabel>(page, "m_CoinCost").text); // the shirt's evolution cost
		}

		[Fact]
		public void EvolutionOfAMaxLevelItemShowsTheServersNewItem()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 10, \"exp\": 0, \"is_protected\": 0},")); // a spare shirt at the top level
			AtHome(data);
			EvolutionScene();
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
			PieceTable(scene, "_pieceTableViewController"); // and the pieces table alike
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

		// the gacha scene's parts as it joins them: the chassis carousel on its scroll view, the effects, the result, the buttons
		static GachaTypeController GachaScene()
		{
			var scene = Prefab<ZendeTra.GachaSceneController>();
			var type = Add<GachaTypeController>(scene, "m_GachaTypeCtrl");
			var effect = Add<GachaEffectController>(scene, "m_EffectCtrl");
			var result = Add<GachaResultController>(scene, "m_ResultCtrl");
			var buttons = Add<GachaButtonSet>(type, "m_ButtonSet");
			Wire(scene, "m_GachaTypeCtrl", type);
			Wire(scene, "m_EffectCtrl", effect);
			Wire(type, "m_EffectCtrl", effect);
			Wire(type, "m_ResultCtrl", result);
			Wire(effect, "m_ResultCtrl", result);
			Wire(type, "m_ButtonSet", buttons);
			Wire(result, "m_ButtonSet", buttons);
			Wire(result, "m_ConfirmPopupCtrl", Field<GachaConfirmPopupController>(type, "m_ConfirmPopupCtrl"));
			Wire(result, "m_MaxPopupCtrl", Field<GachaMaxPopupController>(type, "m_MaxPopupCtrl"));
			Wire(result, "m_ResultDish", Field<GachaResultDishController>(effect, "m_ResultDish"));
			Wire(result, "m_EffectBGCtrl", Field<GachaSpaceBackgroundController>(effect, "m_EffectBGCtrl"));
			Wire(result, "m_Capsule", CellPrefab("SubCapsule", typeof(GachaCapsuleLiteController)));
			var description = Add<GachaResultDescriptionMastar>(result, "m_DescriptionGrp");
			Wire(result, "m_DescriptionGrp", description);
			var equipment = Add<GachaResultEquipmentDescription>(description, "m_EquipmentDescriptionGrp");
			Wire(description, "m_EquipmentDescriptionGrp", equipment);
			Wire(equipment, "m_Description", Add<GachaResultDescriptionBase>(equipment, "m_Description"));
			Wire(equipment.m_Description, "m_GridItemPrefab", CellPrefab("GridItem", typeof(GachaGridItemController)));
			equipment.m_Description.m_GridItemPrefab.GetComponent<GachaGridItemController>().m_IconController.AddComponent<EquipmentIconController>();
			var rainbow = Field<GachaRainbowController>(description, "m_RainbowCtrl");
			Wire(rainbow, "m_ShinePart", Enumerable.Range(0, 8).Select(i => Add<UITexture>(rainbow, "Shine" + i)).ToArray());
			var furniture = Add<GachaResultFurnitureDescription>(description, "m_FurnitureDescriptionGrp");
			Wire(description, "m_FurnitureDescriptionGrp", furniture);
			Wire(buttons, "m_UIBloak_Prefub", CellPrefab("Block", typeof(GachaButtonUIBloakController)));
			Wire(buttons, "m_Button_Prefub", CellPrefab("Price", typeof(GachaPriceButton)));
			Wire(buttons, "m_ButtonDiscount_Prefub", CellPrefab("DiscountPrice", typeof(GachaPriceButton)));
			var pager = Field<GachaItemPagerController>(type, "m_PagerController");
			pager.gameObject.AddComponent<UIGrid>();
			Wire(pager, "m_PagerPrefab", CellPrefab("Page", typeof(UISprite)));
			var scroll = Field<UIScrollView>(type, "m_ScrollView");
			Wire(type, "m_Center", scroll.gameObject.AddComponent<UICenterOnChildExt>());
			return type;
		}

		// a copy of the shipped data where the player holds the given free diamonds
		string GachaData(int freeDiamonds, Action<JObject> master = null)
		{
			var data = Data(master);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"free_diamond\": 10", "\"free_diamond\": " + freeDiamonds));
			return data;
		}

		static GachaPriceButton PriceButton(string name)
		{
			Until(() => Object.FindObjectsOfType<GachaPriceButton>().Any(b => b.gameObject.activeInHierarchy && Field<UILabel>(b, "m_Name").text == name), 10f);
			return Object.FindObjectsOfType<GachaPriceButton>().First(b => b.gameObject.activeInHierarchy && Field<UILabel>(b, "m_Name").text == name);
		}

		[Fact]
		public void GachaPageListsTheChassisGachasAndDrawsOnceThroughTheCapsuleToTheItem()
		{
			AtHome(GachaData(10)); // a new player's 10 diamonds: one draw
			GachaScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			var one = PriceButton("1回ガチャ");
			Assert.Equal("10", Field<UILabel>(one, "m_Price").text);
			Assert.Equal("10", Field<UILabel>(PriceButton("10連ガチャ"), "m_Price").text);
			var type = Object.FindObjectOfType<GachaTypeController>();
			Assert.Equal("ノーマルガチャ", Field<UILabel>(type, "m_Title").text);

			one.OnClick();
			Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "ノーマルガチャ").OnClickButton1();
			var result = Field<GachaResultController>(type, "m_ResultCtrl");
			var description = Field<GachaResultDescriptionMastar>(result, "m_DescriptionGrp");
			var item = Field<GachaResultEquipmentDescription>(description, "m_EquipmentDescriptionGrp");
			Until(() => Field<UILabel>(item, "m_ItemName").text == "ぼうし", 10f); // after the lever, the capsule's fall and its opening
			Run(0.6f);
			var text = Field<GachaResultTextController>(description, "m_TextCtrl");
			Assert.True(text.gameObject.activeInHierarchy);
			Assert.Equal("txt_gacha_result_01", Field<UISprite>(text, "m_Text").spriteName); // a normal item's capsule
			Assert.False(Field<GachaGateEffectController>(Field<GachaEffectController>(type, "m_EffectCtrl"), "m_GateCtrl").gameObject.activeSelf); // no gate for it
			Assert.Equal(new[] { 1, 2, 3 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i));
			Assert.Equal(0, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
			Popup<CatalogQuestCompletedPopupController>().OnBackTap(); // the catalogue's check after the draw (the server's canned quest)
			Until(() => Field<GameObject>(result, "m_UIGroup").activeInHierarchy, 10f); // then the buttons to draw again
			Assert.Contains(Field<GachaButtonSet>(result, "m_ButtonSet").GetComponentsInChildren<GachaPriceButton>(), b => Field<UILabel>(b, "m_Name").text == "1回ガチャ");
		}

		[Fact]
		public void GachaDrawsTenTimesThroughTheGateAndShowsEachItemThenTheGrid()
		{
			var data = GachaData(100, m => Row(m, "avatar_equipment", 1)["rarity"] = 3); // a high-rare hat
			var draw = JObject.Parse(File.ReadAllText(Path.Combine(data, "api", "gacha", "draw.json")));
			var ids = Enumerable.Range(3, 10).ToArray(); // the server's ten: the hat first, then nine shirts
			draw["result"]["reward"] = new JArray(ids.Select(id => new JObject { ["rewards"] = new JArray(new JObject { ["item_id"] = id, ["item_type"] = 1, ["amount"] = 1 }) }));
			draw["result"]["user_avatar_equipment"] = new JArray(ids.Select(id => new JObject { ["id"] = id, ["avatar_equipment_id"] = id == 3 ? 1 : 101, ["lv"] = 1, ["exp"] = 0, ["is_protected"] = 0 }));
			File.WriteAllText(Path.Combine(data, "api", "gacha", "draw.json"), draw.ToString());
			AtHome(data);
			GachaScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			PriceButton("10連ガチャ").OnClick();
			Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "ノーマルガチャ").OnClickButton1();

			var type = Object.FindObjectOfType<GachaTypeController>();
			var gate = Field<GachaGateEffectController>(Field<GachaEffectController>(type, "m_EffectCtrl"), "m_GateCtrl");
			Until(() => gate.gameObject.activeSelf, 10f); // the high-rare capsule passes a gate
			var chain = Field<GachaChainEffectController>(Field<GachaEffectController>(type, "m_EffectCtrl"), "m_ChainCtrl");
			Until(() => Field<bool>(chain, "m_WaitToFinish"), 10f);
			chain.SendMessage("OnChainTopAnimEnd"); // the chain clip's event at its end
			var result = Field<GachaResultController>(type, "m_ResultCtrl");
			Assert.Equal(CapsuleType.HighRare, GachaResultController.MainCapsule);
			Assert.Equal(9, result.m_SubCapsule.Count); // nine capsules drop beside it
			var description = Field<GachaResultDescriptionMastar>(result, "m_DescriptionGrp");
			var name = Field<UILabel>(Field<GachaResultEquipmentDescription>(description, "m_EquipmentDescriptionGrp"), "m_ItemName");
			Until(() => name.text == "Tシャツ", 15f);
			for (int i = 0; i < 9; i++) { Until(() => !description.m_IsBusy, 5f); description.NextNewEquipment(); Run(1f); } // a tap for each next item
			Assert.Equal("ぼうし", name.text);
			Assert.Equal("txt_gacha_result_03", Field<UISprite>(Field<GachaResultTextController>(description, "m_TextCtrl"), "m_Text").spriteName);

			description.NextNewEquipment(); // then all ten in the grid, the hat marked new
			Run(1f);
			Assert.Equal(10, description.m_GridItems.Count(g => g.gameObject.activeSelf));
			Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, 9)), description.m_GridItems.Select(g => Field<GameObject>(g, "m_New").activeSelf));
			Assert.Equal(12, ProfileModel.Instance.CurrentPlayer.Equipments.Count());
		}

		[Fact]
		public void GachaRatePopupListsTheServersRatesForTheChassis()
		{
			AtHome(GachaData(10));
			GachaScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			PriceButton("1回ガチャ");
			var type = Object.FindObjectOfType<GachaTypeController>();
			Assert.True(Field<GameObject>(type, "m_PercentBtn").activeSelf); // a diamond gacha shows its rates
			type.OnPercentBtnTap();
			var popup = Popup<ZendeTra.PercentPopupController>();
			Until(() => Field<UILabel>(popup, "m_List").text != "", 5f);
			Assert.Equal("★ ぼうし 100%", Field<UILabel>(popup, "m_List").text);
			Assert.Equal("1回ガチャ", Field<UILabel>(popup, "m_Title").text);
			popup.OnCloseTap();
			Until(() => Object.FindObjectOfType<ZendeTra.PercentPopupController>() == null, 5f);
		}

		[Fact]
		public void GachaDrawIsRefusedForWantOfDiamondsAndOffersTheDiamondShop()
		{
			AtHome(GachaData(5)); // half a draw
			GachaScene();
			ShopScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			PriceButton("1回ガチャ").OnClick();
			var shortage = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			shortage.OnClickButton1();
			Until(() => CurrentPage == typeof(ZendeTra.ShopPage) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Count()); // nothing drawn
			Assert.Equal(5, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
		}

		[Fact]
		public void GachaDrawIsRefusedForAFullClosetWhosePopupLeadsToTheClosetToSell()
		{
			var data = GachaData(10);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 2")); // the shirt and the shoes fill it
			AtHome(data);
			GachaScene();
			ClosetScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			PriceButton("1回ガチャ").OnClick();
			var full = Popup<ShopItemMaxPopupController>();
			Run(0.5f);
			Assert.Equal("[e90b0b]アバター所持枠がいっぱいです。[-]", Field<UILabel>(full, "_content").text);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			Assert.Null(Object.FindObjectOfType<NewCommonPopupController>()); // no confirm: nothing drawn
			full.OnSellButton();
			Until(() => CurrentPage == typeof(ZendeTra.CharaClosetSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
		}

		[Fact]
		public void ShopCoinTabExchangesADiamondForCoinsThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			ShopScene();
			ShopTab<CoinTableViewController>("_coinNavGameObject", typeof(CoinCellController));
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopCoin.ToString());
			Until(() => Object.FindObjectOfType<CoinCellController>() != null, 10f);
			var cell = Object.FindObjectOfType<CoinCellController>();
			Assert.Equal("1000", Field<UILabel>(cell, "_msgLabel_1").text);
			Assert.Equal("1", Field<UILabel>(cell, "_moneyNumberLabel").text); // for one diamond

			Field<UIButton>(cell, "_buyButton").SendMessage("OnClick");
			var confirm = Popup<ZendeTra.ShopChangePopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("1000コイン", "ダイヤ"), Field<UILabel>(confirm, "m_Content").text);
			confirm.OnYesTap();
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeCoinFinishMsg(1000), Field<UILabel>(done, "m_Content").text);
			var page = Object.FindObjectOfType<ZendeTra.ShopPage>();
			Assert.Equal("2000", Field<UILabel>(page, "_coinLabel").text); // the server's answer
			Assert.Equal("9", Field<UILabel>(page, "_diamondLabel").text);
		}

		[Fact]
		public void ShopItemTabExchangesDiamondsForClosetSpaceWithTheLimitPopupThenRefusesForWantOfDiamonds()
		{
			AtHome();
			ShopScene();
			ShopTab<ChangeItemTableViewController>("_itemNavGameObject", typeof(ChangeItemCellController));
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopItemChange.ToString());
			Func<string, ChangeItemCellController> cell = name => Object.FindObjectsOfType<ChangeItemCellController>().SingleOrDefault(c => Field<UILabel>(c, "_msgLabel_0").text == name);
			Until(() => cell("アバター所持枠+5") != null && cell("スタミナかいふく") != null, 10f);
			Assert.Equal("10", Field<UILabel>(cell("アバター所持枠+5"), "_moneyNumberLabel").text);

			Field<UIButton>(cell("アバター所持枠+5"), "_buyButton").SendMessage("OnClick"); // all ten diamonds
			Popup<ZendeTra.ShopChangePopupController>().OnYesTap();
			var limit = Popup<ZendeTra.ShopChangeLimitPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("アバター所持枠+5", 5) + "\n" + Solnelix.SR.ShopPopupChangeFinishHaveItemLimit + " 55", Field<UILabel>(limit, "m_Content").text);
			Assert.Equal(55, ProfileModel.Instance.CurrentPlayer.BasicInfo.EquipmentCapacity);
			limit.OnYesTap();
			Until(() => !ZendeTra.ShopPage.Instance.IsPopup && Object.FindObjectOfType<ZendeTra.ShopChangeLimitPopupController>() == null, 5f);

			Field<UIButton>(cell("スタミナかいふく"), "_buyButton").SendMessage("OnClick"); // 5 diamonds, none left
			var refused = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Assert.Null(Object.FindObjectOfType<ZendeTra.ShopChangePopupController>());
			refused.OnClickButton1(); // to the diamond tab
			Until(() => Object.FindObjectsOfType<DiamondTableViewController>().Any(d => d.gameObject.activeInHierarchy), 5f);
		}

		// the avatar-item tab as the scene holds it: pages of item cells and the detail with its item card and buy button
		static void AvatarItemTab()
		{
			var tab = Field<GameObject>(Prefab<ZendeTra.ShopPage>(), "_avaterItemNavGameObject").AddComponent<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemTableViewController>();
			Wire(tab, "m_ItemPrefab", CellPrefab("Item", typeof(TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemCellController)));
			Wire(tab, "m_PagePrefab", CellPrefab("Page", typeof(UIGrid)));
			var detail = Field<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemDetailController>(tab, "_roomItemDetailController");
			Wire(detail, "closetItemDisplayController", Add<ClosetItemDisplayController>(detail, "closetItemDisplayController"));
		}

		static string Message(NewCommonPopupController popup)
		{
			return Field<UILabel>(Field<NewCommonPopupTable>(popup, "m_Table"), "m_Message").text;
		}

		static TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemDetailController ShownItem(string price)
		{
			Func<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemDetailController> shown = () => Object.FindObjectsOfType<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemDetailController>().FirstOrDefault(d => d.gameObject.activeInHierarchy && Field<UILabel>(d, "_moneyNumberLabel").text == price);
			Until(() => shown() != null, 10f);
			return shown();
		}

		[Fact]
		public void ShopAvatarItemTabExchangesCoinsForAnItemThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			ShopScene();
			AvatarItemTab();
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopAvaterItemChange.ToString());
			var detail = ShownItem("500"); // the first item, the hat, selected
			Assert.Equal("0", Field<UILabel>(detail, "_haveCountLabel").text);
			Field<UIButton>(detail, "_buyButton").SendMessage("OnClick");
			var confirm = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupChangeTitle);
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("ぼうし", "コイン"), Message(confirm));
			confirm.OnClickButton1();
			var done = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupChangeFinishTitle); // after the server's OK
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("ぼうし", 1), Message(done));
			done.OnClickButton1();
			Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);
		}

		[Fact]
		public void ShopAvatarItemExchangeIsRefusedForWantOfCoinsAndForAFullClosetWhosePopupLeadsToTheCloset()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 2"));
			AtHome(data);
			ShopScene();
			AvatarItemTab();
			ClosetScene();
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopAvaterItemChange.ToString());
			ShownItem("500");
			Object.FindObjectsOfType<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemCellController>().Single(c => c.avaterItemExchangeData != null && c.avaterItemExchangeData.ExchangeData.Id == 2).OnClick(); // the shirt
			Field<UIButton>(ShownItem("5000"), "_buyButton").SendMessage("OnClick"); // 5000 coins of 1000
			var refused = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Assert.Equal("コインが不足しています。\nコイン交換に移動しますか？", Message(refused));
			refused.OnClickButton2();
			Until(() => !ZendeTra.ShopPage.Instance.IsPopup, 5f);

			Object.FindObjectsOfType<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView.AvaterItemCellController>().Single(c => c.avaterItemExchangeData != null && c.avaterItemExchangeData.ExchangeData.Id == 1).OnClick(); // the hat: coins enough, no room
			Field<UIButton>(ShownItem("500"), "_buyButton").SendMessage("OnClick");
			var full = Popup<ShopItemMaxPopupController>();
			Run(0.5f);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			full.OnSellButton();
			Until(() => CurrentPage == typeof(ZendeTra.CharaClosetSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Count());
		}

		[Fact]
		public void GachaPageVideoButtonOffersTheRewardAndPlaysTheAdThenHides()
		{
			var data = GachaData(10);
			var info = Path.Combine(data, "api", "app_info.json");
			File.WriteAllText(info, File.ReadAllText(info).Replace("\"is_enable_unity_ad_movie_android\": 0", "\"is_enable_unity_ad_movie_android\": 1"));
			AtHome(data);
			GachaScene();
			Add<CMVideoButton>(Prefab<ZendeTra.GachaSceneController>(), "CMVideoButton"); // as the gacha scene places it
			UnityEngine.Advertisements.Advertisement.ShowResultForTest = UnityEngine.Advertisements.ShowResult.Finished; // an ad to watch
			Go(typeof(ZendeTra.GachaSceneController), null);
			var button = Object.FindObjectOfType<CMVideoButton>();
			Until(() => Field<GameObject>(button, "m_Base").activeSelf, 5f); // not yet watched today: offered
			Assert.Equal("icon_dia", Field<UISprite>(button, "m_IconType").spriteName);

			button.OnClick();
			var offer = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ADSTitle);
			Assert.Equal(string.Format(Solnelix.SR.ADSMsg, "ダイヤ"), Message(offer));
			offer.OnClickButton1(); // watch: registered with the server, then the ad plays to its end
			Until(() => !Field<GameObject>(button, "m_Base").activeSelf, 5f);
		}

		[Fact]
		public void ShopDiamondTabAsksTheBirthMonthFirstThenListsThePacks()
		{
			var data = Data(null);
			var list = Path.Combine(data, "api", "market", "list_info.json");
			var signed = File.ReadAllText(list);
			File.WriteAllText(list, signed.Replace("\"is_popup\": 0", "\"is_popup\": 1")); // no birth date given yet
			AtHome(data);
			ShopScene();
			var cells = Field<YearMonthTableView>(Prefab<ZendeTra.YearMonthListPopup>(), "_yearMonthViewController"); // the month list's cells
			Field<GameObject>(cells, "_prefabTableViewCell").AddComponent<UITableViewCell>();
			Field<GameObject>(cells, "_prefabTableViewCell").AddComponent<YearMonthCellController>();
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopDiamond.ToString());

			var age = Popup<ZendeTra.NewShopAgeConfirmPopup>();
			Assert.DoesNotContain(Object.FindObjectsOfType<DiamondCellController>(), c => Field<UILabel>(c, "_msgLabel_1").text == "10"); // no packs yet
			Field<UIButton>(age, "_monthBtn").SendMessage("OnClick");
			Func<YearMonthCellController> april = () => Object.FindObjectsOfType<YearMonthCellController>().FirstOrDefault(c => Field<UILabel>(c, "_numberLabel").text == "4");
			Until(() => april() != null, 5f);
			Run(0.1f);
			Field<UISprite>(april(), "_bgSprite").SendMessage("OnClick");
			Until(() => Object.FindObjectOfType<ZendeTra.YearMonthListPopup>() == null, 5f);
			Assert.Equal("4", Field<UILabel>(age, "_monthLabel").text);

			File.WriteAllText(list, signed); // the server has the birth date once it is signed
			age.OnFinsihClick();
			var confirm = Popup<ZendeTra.YearMonthConfirmPopup>();
			Assert.Equal(Solnelix.SR.ShopPopupAgeInputConfirmMsg(1990, 4), Field<UILabel>(confirm, "m_Content").text);
			confirm.OnYesTap();
			Until(() => Object.FindObjectsOfType<DiamondCellController>().Any(c => Field<UILabel>(c, "_msgLabel_1").text == "10"), 10f);
			Assert.False(ShopModel.Instance.NeedEnterBirthDate);
		}

		[Fact]
		public void PremiumPrivilegePopupShowsTheMembersMonthAndThisAndNextMonthsGifts()
		{
			AtHome();
			var prefab = Prefab<PremiumPrivilegePopupController>(); // its table is the privilege panel
			var panel = Add<PremiumPrivilegePopupTable>(prefab, "m_Table");
			Wire(prefab, "m_Table", panel);
			foreach (var icons in new[] { "m_NowIcons", "m_NextIcons" }) // their item icon prefab (the third: game items)
				Wire(Field<Teldanor.UIPrefabReference>(Field<PremiumNavItemIcons>(panel, icons), "m_Prefabs"), "m_Prefabs", new GameObject[] { null, null, CellPrefab("GameItem", typeof(GameItemIconController)) });
			int closed = -1;
			PopUp.CreatePremiumPrivilegePopup(null, i => closed = i); // as the premium login opens it once signed in
			var popup = Popup<PremiumPrivilegePopupController>();
			var table = Field<NewCommonPopupTable>(popup, "m_Table");
			Until(() => Field<UILabel>(table, "m_Message").text != "", 5f); // the gifts from the server
			Assert.Equal(string.Format(Solnelix.SR.YPremiumRunningDays, 3), Field<UILabel>(table, "m_Message").text);
			Assert.Equal(1, Field<GameObject>(Field<PremiumNavItemIcons>(table, "m_NowIcons"), "m_Parent").transform.childCount);
			Assert.Equal(2, Field<GameObject>(Field<PremiumNavItemIcons>(table, "m_NextIcons"), "m_Parent").transform.childCount);
			Run(1f);
			popup.OnBackTap(); // its close button
			Until(() => closed == 0, 5f);
		}

		[Fact]
		public void MyCharaWantedItemPopupSetsThePieceTheCharacterWants()
		{
			AtHome();
			MyCharaSceneData();
			var wanted = Prefab<ZendeTra.WantedItemPopup>(); // the popup's pieces, each tap choosing it
			wanted.EnteranceType = BasicGiftData.EnteranceType.FromWantedItem;
			PieceTable(wanted, "_pieceTableViewController");
			GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem).name = "GameItemAtlas";
			Go(typeof(ZendeTra.MyCharaScene), null);
			Object.FindObjectOfType<ZendeTra.MyCharaScene>().OnWantItemTap();
			Popup<ZendeTra.WantedItemPopup>();
			Func<PieceController> second = () => Object.FindObjectsOfType<PieceController>().FirstOrDefault(c => Field<PieceData>(c, "_pieceData")?.PieceInfo.Name == "ひまわり 2");
			Until(() => second() != null, 5f);
			second().SendMessage("OnClick");
			var display = Field<AvatarInforDisplayController>(Object.FindObjectOfType<ZendeTra.MyCharaScene>(), "m_DisplayController");
			Until(() => Field<UILabel>(display, "m_WantItem").text == "ひまわり 2", 5f);
			Until(() => Object.FindObjectOfType<ZendeTra.WantedItemPopup>() == null, 5f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.PlayerWishList.item_id);
		}

		[Fact]
		public void ProfileEditFromMyCharaChangesTheAppealMarkThroughItsPopup()
		{
			var data = Data(null);
			var mypage = Path.Combine(data, "api", "mypage.json");
			File.WriteAllText(mypage, File.ReadAllText(mypage).Replace("\"appeal_mark_list\": []", "\"appeal_mark_list\": [{\"appeal_mark_id\": 1, \"is_new\": 0, \"story_id\": 0}, {\"appeal_mark_id\": 2, \"is_new\": 0, \"story_id\": 0}]")); // both marks earned
			AtHome(data);
			MyCharaSceneData();
			DisplayData(Field<AvatarInforDisplayController>(Prefab<ZendeTra.ProfileEditSceneController>(), "m_DisplayController"));
			var cell = Field<GameObject>(Field<MarksTableView>(Prefab<ZendeTra.AppearanceMarkPopup>(), "_marksTableViewController"), "_prefabTableViewCell"); // a row of four marks
			cell.AddComponent<UITableViewCell>();
			var grid = Field<UIGrid>(cell.AddComponent<MarksCellController>(), "_marksGrid");
			for (int i = 0; i < 4; i++) Add<MarkController>(grid, "Mark" + i);
			Go(typeof(ZendeTra.MyCharaScene), null);
			Object.FindObjectOfType<ZendeTra.MyCharaScene>().OnEditButtonTap();
			Until(() => CurrentPage == typeof(ZendeTra.ProfileEditSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			var page = Object.FindObjectOfType<ZendeTra.ProfileEditSceneController>();
			Assert.Equal("プレイヤー", Field<UILabel>(Field<AvatarInforDisplayController>(page, "m_DisplayController"), "m_AvatarName").text);

			page.OnMarkTap();
			var popup = Popup<ZendeTra.AppearanceMarkPopup>();
			Func<MarkController> second = () => Object.FindObjectsOfType<MarkController>().FirstOrDefault(m => Field<MarkData>(m, "_mData")?.MarkID == 2);
			Until(() => second() != null, 5f);
			second().SendMessage("OnClick");
			Assert.Equal(2, popup.MarkInfoController.GetMarkID());
			popup.OnNoTap(); // closing keeps the choice
			Until(() => ProfileModel.Instance.CurrentPlayer.BasicInfo.AppeaMarkID == 2, 5f);
			Assert.Equal("appeal_2", Field<UISprite>(page, "m_Appeal").spriteName);
		}

		[Fact]
		public void BaseSelectSortPopupOrdersTheItemsByTheChosenKeyAndDirection()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 5, \"exp\": 0, \"is_protected\": 0}, {\"id\": 5, \"avatar_equipment_id\": 201, \"lv\": 2, \"exp\": 0, \"is_protected\": 0},"));
			AtHome(data);
			ClosetScene(Prefab<BaseSelectSceneController>());
			var sort = Field<AlertSortController>(Prefab<AlertSortPopupController>(), "m_SortController"); // its toggles: nine keys, then up and down
			Wire(sort, "_sortToggles", Enumerable.Range(0, 9).Select(i => Add<UIToggle>(sort, "Key" + i)).ToList());
			Wire(sort, "_aseDesSortToggles", Enumerable.Range(0, 2).Select(i => Add<UIToggle>(sort, "Direction" + i)).ToList());
			Go(typeof(BaseSelectSceneController), typeof(ZendeTra.PowerUpSceneController));
			var page = Object.FindObjectOfType<BaseSelectSceneController>();
			var tab = Field<ClosetTabController>(page, "m_ClosetTabController");
			Field<BaseTabHeaderController[]>(tab, "m_TabHeaders")[3].SendMessage("OnClick"); // all
			Run(0.5f);
			Func<int[]> shown = () => Field<GameObject>(tab.CurrentList, "m_ScrollView").GetComponentsInChildren<ClosetItemController>().Where(c => c.IsVisible).Select(c => c.EquipItem.Id).ToArray();
			Assert.Equal(new[] { 1, 2, 4, 5 }, shown()); // by rarity, all alike: in the order got

			page.OnSortButtonTap();
			var popup = Popup<AlertSortPopupController>();
			var chooser = Field<AlertSortController>(popup, "m_SortController");
			Run(0.5f);
			var keys = Field<System.Collections.Generic.List<UIToggle>>(chooser, "_sortToggles");
			foreach (var key in keys) key.value = key == keys[(int)EquipmentSortOptions2.Level];
			chooser.SortOrderChanged();
			var directions = Field<System.Collections.Generic.List<UIToggle>>(chooser, "_aseDesSortToggles");
			directions[0].value = false;
			directions[1].value = true; // descending
			chooser.AseDesOrderChanged();
			chooser.ConfirmButtonClicked();
			Until(() => Object.FindObjectOfType<AlertSortPopupController>() == null, 5f);
			Run(0.5f);
			Assert.Equal(new[] { 4, 5, 1, 2 }, shown()); // level 5, 2, then the level-1 pair in the order got
			Assert.Equal(12, PlayerPrefs.GetInt(SortController.USER_DEFAULT_SORT_KEY)); // kept for next time
		}

		[Fact]
		public void MyCharaAvatarIsDrawnFromThePlayersFaceHairAndWornItems()
		{
			var data = Data(m => Row(m, "avatar_equipment", 1)["hair"] = (int)HairVisibility.FrontHairVisible); // a cap over the fringe
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo)
				.Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 3, \"avatar_equipment_id\": 1, \"lv\": 1, \"exp\": 0, \"is_protected\": 0},")
				.Replace("\"head_user_avatar_equipment_id\": 0", "\"head_user_avatar_equipment_id\": 3")); // worn with the shirt and shoes
			AtHome(data);
			MyCharaSceneData();
			Go(typeof(ZendeTra.MyCharaScene), null);
			var doll = Field<AvatarController>(Field<AvatarInforDisplayController>(Object.FindObjectOfType<ZendeTra.MyCharaScene>(), "m_DisplayController"), "m_AvatarController");
			Func<string, UISprite> part = name => Field<UISprite>(doll, name);
			Until(() => part("m_Hat").spriteName != "", 5f);
			Assert.Equal("f_2_s", part("m_Face").spriteName); // face 2, hair 1
			Assert.Equal("fronthair_1_s", part("m_HairFront").spriteName);
			Assert.Equal("upperbody_101_s", part("m_BodyTop").spriteName);
			Assert.Equal("arm_101_s", part("m_ArmLeft").spriteName);
			Assert.Equal("leg_201_s", part("m_LegLeft").spriteName);
			Assert.Equal("frontcap_1_s", part("m_Hat").spriteName);
			Assert.True(part("m_HairFront").gameObject.activeSelf);
			Assert.False(part("m_HairBehide").gameObject.activeSelf); // the cap hides the back hair
		}

		[Fact]
		public void ShopRootShowsTheServersBannerAndATapOpensItsPopup()
		{
			AtHome();
			ShopScene();
			var root = Field<UINavigationItem>(Prefab<ZendeTra.ShopPage>(), "_rootNavgationItem").gameObject.AddComponent<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.ShopRootNavigation>();
			var banners = Field<ShopBannerController>(root, "_bannerController"); // the carousel: a texture a banner, a light a page
			Wire(banners, "m_BannerPrefab", CellPrefab("Banner", typeof(UITexture), typeof(CouponBanner)));
			Wire(banners, "m_PagePrefab", CellPrefab("Light", typeof(UISprite)));
			Field<GameObject>(banners, "m_BannerBase").AddComponent<UIGrid>();
			Field<GameObject>(banners, "m_BannerBase").AddComponent<UICenterOnChild>();
			Field<GameObject>(banners, "m_Page").AddComponent<UIGrid>();
			Go(typeof(ZendeTra.ShopPage), null);
			var shown = Object.FindObjectOfType<ShopBannerController>();
			Until(() => shown.IsLoaded, 10f);
			Assert.Equal(new[] { "banner_0000" }, Field<GameObject>(shown, "m_BannerBase").GetComponentsInChildren<CouponBanner>().Select(b => b.name));

			shown.OnBanner(); // a banner with no page to go to: its popup
			var popup = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "アバターセール");
			Assert.Equal("アバターアイテムがお得！", Message(popup));
		}

		[Fact]
		public void ShopRoomItemTabExchangesCoinsForFurnitureThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			ShopScene();
			var tab = Field<GameObject>(Prefab<ZendeTra.ShopPage>(), "_roomItemNavGameObject").AddComponent<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemTableViewController>();
			Wire(tab, "m_ItemPrefab", CellPrefab("Item", typeof(TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemCellController)));
			Wire(tab, "m_PagePrefab", CellPrefab("Page", typeof(UIGrid)));
			var card = Field<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemCellController>(Prefab<ZendeTra.ShopChangePopupController>(), "_roomItemCellController"); // the confirm's furniture card
			Wire(card, "_icon", Add<MyRoomFurnitureIcon>(card, "_icon"));
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopRoomItemChange.ToString());
			Func<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemDetailController> detail = () => Object.FindObjectsOfType<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemDetailController>().FirstOrDefault(d => d.gameObject.activeInHierarchy && Field<UILabel>(d, "_moneyNumberLabel").text == "100");
			Until(() => detail() != null, 10f); // the table, 100 coins, selected
			Assert.Equal("2", Field<UILabel>(detail(), "_haveCountLabel").text); // two in the room already

			Field<UIButton>(detail(), "_buyButton").SendMessage("OnClick");
			var confirm = Popup<ZendeTra.ShopChangePopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("テーブル", "コイン"), Field<UILabel>(confirm, "m_Content").text);
			confirm.OnYesTap();
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>(); // after the server's OK
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishHaveItemMsg("テーブル"), Field<UILabel>(done, "m_Content").text);
		}

		[Fact]
		public void EquipmentDetailPopupOpensFromAGiftsItemIcon()
		{
			var data = Data(null);
			var gifts = Path.Combine(data, "api", "premium", "get.json");
			var answer = JObject.Parse(File.ReadAllText(gifts));
			answer["result"]["items"][0]["list"][0] = new JObject { ["item_id"] = 1, ["item_amount"] = 1, ["item_type"] = 1, ["item_para"] = 0 }; // this month: the hat
			File.WriteAllText(gifts, answer.ToString());
			AtHome(data);
			var prefab = Prefab<PremiumPrivilegePopupController>();
			var panel = Add<PremiumPrivilegePopupTable>(prefab, "m_Table");
			Wire(prefab, "m_Table", panel);
			foreach (var row in new[] { "m_NowIcons", "m_NextIcons" }) // an equipment icon is a button
				Wire(Field<Teldanor.UIPrefabReference>(Field<PremiumNavItemIcons>(panel, row), "m_Prefabs"), "m_Prefabs", new GameObject[] { CellPrefab("EquipmentIcon", typeof(EquipmentIconController), typeof(UIButton)), null, CellPrefab("GameItem", typeof(GameItemIconController)) });
			var card = Prefab<ZendeTra.EquipmentDetailPopup>(); // the detail's item card
			Wire(card, "_displayController", Add<ClosetItemDisplayController>(card, "_displayController"));
			PopUp.CreatePremiumPrivilegePopup(null, null); // as the premium login opens it
			var popup = Popup<PremiumPrivilegePopupController>();
			var icons = Field<PremiumNavItemIcons>(Field<NewCommonPopupTable>(popup, "m_Table"), "m_NowIcons");
			Until(() => Field<GameObject>(icons, "m_Parent").transform.childCount == 1, 5f);
			Run(1f);
			Field<GameObject>(icons, "m_Parent").transform.GetChild(0).GetComponent<UIButton>().SendMessage("OnClick");
			var detail = Popup<ZendeTra.EquipmentDetailPopup>();
			Assert.Equal("ぼうし", Field<UILabel>(Field<ClosetItemDisplayController>(detail, "_displayController"), "m_ItemName").text);
			detail.OnYesTap();
			Until(() => Object.FindObjectOfType<ZendeTra.EquipmentDetailPopup>() == null, 5f);
			Assert.NotNull(Object.FindObjectOfType<PremiumPrivilegePopupController>()); // back to the gifts
		}

		[Fact]
		public void ShopSetItemTabExchangesASetAndThenHoldsItToTheDaysLimit()
		{
			AtHome(Data(m => Row(m, "set_item", 1)["total_limit"] = 0)); // one a day, no lifetime limit
			ShopScene();
			var tab = ShopTab<ChangeSetItemTableViewController>("_itemSetNavGameObject", typeof(ChangeSetItemCellController));
			tab.gameObject.AddComponent<UITable>();
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopSetItemChange.ToString());
			Func<ChangeSetItemCellController> cell = () => Object.FindObjectsOfType<ChangeSetItemCellController>().FirstOrDefault(c => c.gameObject.activeInHierarchy && Field<UILabel>(c, "_msgLabel_0").text == "スターターセット");
			Until(() => cell() != null, 10f);
			Assert.Equal("1日 0/1個まで", Field<UILabel>(cell(), "_DayCountLabel").text);

			Field<UIButton>(cell(), "_buyButton").SendMessage("OnClick"); // 10 diamonds of 10
			Popup<ZendeTra.ShopChangePopupController>().OnYesTap();
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("スターターセット", 1), Field<UILabel>(done, "m_Content").text);
			Assert.Equal("0", Field<UILabel>(Object.FindObjectOfType<ZendeTra.ShopPage>(), "_diamondLabel").text);
			done.OnYesTap();
			Until(() => Field<UILabel>(cell(), "_DayCountLabel").text == "1日 1/1個まで", 5f);
			Assert.False(Field<UIButton>(cell(), "_buyButton").isEnabled); // no more today
		}

		[Fact]
		public void MyPiecesTabOpensTheDetailOfAHeldPiece()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_paint_piece\": []", "\"user_paint_piece\": [{\"id\": 1, \"user_id\": 1, \"paint_piece_id\": 2, \"having_amount\": 3, \"is_set\": 0}]")); // three of the second sunflower piece
			AtHome(data);
			var scene = Prefab<ZendeTra.MyItemAndPiecePage>();
			scene.EnteranceType = BasicGiftData.EnteranceType.FromMyItem;
			Wire(scene, "_myItemTableViewController", Add<ViewMyItemTableViewController>(scene, "_myItemTableViewController"));
			var cellPrefab = Field<GameObject>(Field<ViewMyItemTableViewController>(scene, "_myItemTableViewController"), "_prefabTableViewCell");
			cellPrefab.AddComponent<UITableViewCell>();
			var gift = Field<GameObject>(cellPrefab.AddComponent<ViewMyItemCellController>(), "_prefabGift");
			gift.AddComponent<MyItemController>();
			gift.AddComponent<BoxCollider>();
			PieceTable(scene, "_pieceTableViewController");
			GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem).name = "GameItemAtlas";
			Go(typeof(ZendeTra.MyItemAndPiecePage), null);
			var page = Object.FindObjectOfType<ZendeTra.MyItemAndPiecePage>();
			Field<UIToggle>(page, "_pieceButton").SendMessage("OnClick");
			Func<string, PieceController> piece = name => Object.FindObjectsOfType<PieceController>().FirstOrDefault(c => Field<PieceData>(c, "_pieceData")?.PieceInfo.Name == name);
			Until(() => piece("ひまわり 2") != null, 5f);
			piece("ひまわり 1").SendMessage("OnClick"); // none held: no detail
			Run(0.5f);
			Assert.Null(Object.FindObjectOfType<ZendeTra.PieceDetailPopup>());
			piece("ひまわり 2").SendMessage("OnClick");
			var detail = Popup<ZendeTra.PieceDetailPopup>();
			Assert.Equal("ひまわり 2", Field<UILabel>(detail, "_pieceNameLabel").text);
			Assert.Equal("ひまわり", Field<UILabel>(detail, "_paintNameLabel").text);
			Assert.Equal("3", Field<UILabel>(detail, "_haveNumberLabel").text);
		}

		[Fact]
		public void ClosetEquipsASpareShirtAndProtectsIt()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [{\"id\": 4, \"avatar_equipment_id\": 101, \"lv\": 3, \"exp\": 0, \"is_protected\": 0},"));
			var equip = Path.Combine(data, "api", "closet", "equip.json"); // the server's answer: the set now wears shirt 4
			File.WriteAllText(equip, File.ReadAllText(equip).Replace("\"body_user_avatar_equipment_id\": 1", "\"body_user_avatar_equipment_id\": 4"));
			AtHome(data);
			ClosetScene();
			Go(typeof(ZendeTra.CharaClosetSceneController), null);
			var tab = Field<ClosetTabController>(Object.FindObjectOfType<ZendeTra.CharaClosetSceneController>(), "m_ClosetTabController");
			Field<BaseTabHeaderController[]>(tab, "m_TabHeaders")[1].SendMessage("OnClick"); // tops
			Run(0.5f);
			Object.FindObjectsOfType<ClosetItemController>().Single(c => c.IsVisible && c.EquipItem.Id == 4).OnClick();
			var detail = ClosetItemDetailController.Instance;
			Until(() => detail.IsShow, 5f);
			detail.OnEquipTap();
			Until(() => ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.BodyEquipment.Id == 4, 5f);
			Assert.Equal(4, Field<ClosetItemDisplayController[]>(detail, "m_ItemCard")[1].CurrentEquipment.Id); // the worn-top card

			Object.FindObjectsOfType<ClosetItemController>().Single(c => c.IsVisible && c.EquipItem.Id == 4).OnClick();
			Until(() => detail.IsShow, 5f);
			Field<UIToggle>(detail, "m_ProtectedToggle").SendMessage("OnClick"); // protect it
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 4).IsProtected, 5f);
			Assert.True(Field<UIToggle>(detail, "m_ProtectedToggle").value);
		}

		[Fact]
		public void GachaPageTurnsToTheNextChassisWithItsOwnTitleAndGachas()
		{
			AtHome(GachaData(10, m => // a second chassis: a friend-point gacha
			{
				var group = (JObject)Row(m, "gacha_group", 1).DeepClone();
				group["id"] = 2; group["sort_num"] = 2; group["caption"] = "フレンドポイントで回せる";
				((JArray)m["gacha_group"]).Add(group);
				var chassis = (JObject)Row(m, "gacha_banner_info", 1).DeepClone();
				chassis["id"] = 2; chassis["gacha_group_id"] = 2; chassis["gacha_id"] = 2; chassis["image_code"] = "friend"; chassis["image_title"] = "フレンドガチャ";
				((JArray)m["gacha_banner_info"]).Add(chassis);
				var gacha = (JObject)Row(m, "gacha", 1).DeepClone();
				gacha["id"] = 3; gacha["name"] = "フレンド1回"; gacha["gacha_group_id"] = 2; gacha["gacha_id"] = 2; gacha["cost_item_type"] = 5; gacha["cost_amount"] = 200;
				((JArray)m["gacha"]).Add(gacha);
			}));
			GachaScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			PriceButton("1回ガチャ");
			var type = Object.FindObjectOfType<GachaTypeController>();
			Assert.Equal("ノーマルガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.True(Field<GameObject>(type, "m_RightArrowBtn").activeSelf); // another chassis to the right

			type.NextType();
			Assert.Equal("200", Field<UILabel>(PriceButton("フレンド1回"), "m_Price").text);
			Assert.Equal("フレンドガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.Equal("フレンドポイントで回せる", Field<UILabel>(type, "m_Text").text);
			Assert.False(Field<GameObject>(type, "m_PercentBtn").activeSelf); // rates only for diamond gachas
			Assert.True(Field<GameObject>(type, "m_LeftArrowBtn").activeSelf);
		}

		[Fact]
		public void ShopRoomItemExchangeIsRefusedForAFullRoomWhosePopupLeadsToMyRoom()
		{
			var data = Data(null);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"room_item_capacity\": 50", "\"room_item_capacity\": 2")); // the two tables fill it
			AtHome(data);
			ShopScene();
			var tab = Field<GameObject>(Prefab<ZendeTra.ShopPage>(), "_roomItemNavGameObject").AddComponent<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemTableViewController>();
			Wire(tab, "m_ItemPrefab", CellPrefab("Item", typeof(TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemCellController)));
			Wire(tab, "m_PagePrefab", CellPrefab("Page", typeof(UIGrid)));
			Go(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopRoomItemChange.ToString());
			Func<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemDetailController> detail = () => Object.FindObjectsOfType<TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView.RoomItemDetailController>().FirstOrDefault(d => d.gameObject.activeInHierarchy && Field<UILabel>(d, "_haveCountLabel").text == "2");
			Until(() => detail() != null, 10f);
			Field<UIButton>(detail(), "_buyButton").SendMessage("OnClick"); // coins enough, no room
			var full = Popup<ShopItemMaxPopupController>();
			Until(() => Field<UILabel>(full, "_count").text != "", 5f);
			Assert.Equal("[e90b0b]ルームアイテム所持枠がいっぱいです。[-]", Field<UILabel>(full, "_content").text);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			Assert.Null(Object.FindObjectOfType<ZendeTra.ShopChangePopupController>());
			full.OnSellButton(); // to the room, to sell
			Until(() => CurrentPage == typeof(MyRoomSceneController), 10f);
		}

		[Fact]
		public void GachaPageShowsARookieOnlyTheTutorialChassis()
		{
			Action<JObject> tutorial = m => // the tutorial's chassis (group 700000000) beside the normal one
			{
				var group = (JObject)Row(m, "gacha_group", 1).DeepClone();
				group["id"] = 700000000; group["sort_num"] = 0;
				((JArray)m["gacha_group"]).Add(group);
				var chassis = (JObject)Row(m, "gacha_banner_info", 1).DeepClone();
				chassis["id"] = 2; chassis["gacha_group_id"] = 700000000; chassis["gacha_id"] = 2; chassis["image_title"] = "はじめてのガチャ";
				((JArray)m["gacha_banner_info"]).Add(chassis);
				var gacha = (JObject)Row(m, "gacha", 1).DeepClone();
				gacha["id"] = 3; gacha["name"] = "はじめての1回"; gacha["gacha_group_id"] = 700000000; gacha["gacha_id"] = 2; gacha["cost_amount"] = 0;
				((JArray)m["gacha"]).Add(gacha);
			};
			var data = GachaData(10, tutorial);
			var rookie = Path.Combine(data, "api", "is_rookie.json");
			File.WriteAllText(rookie, File.ReadAllText(rookie).Replace("\"status\": 0", "\"status\": 1")); // the server: still in the tutorial
			AtHome(data);
			GachaScene();
			Go(typeof(ZendeTra.GachaSceneController), null);
			Assert.Equal("0", Field<UILabel>(PriceButton("はじめての1回"), "m_Price").text); // free
			var type = Object.FindObjectOfType<GachaTypeController>();
			Assert.Equal("はじめてのガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.DoesNotContain(Object.FindObjectsOfType<GachaPriceButton>(), b => Field<UILabel>(b, "m_Name").text == "1回ガチャ"); // no other chassis
			Assert.False(Field<GameObject>(type, "m_RightArrowBtn").activeSelf);
			Assert.False(Field<GameObject>(type, "m_UI").activeSelf); // nor the page's other controls
		}
	}
}
