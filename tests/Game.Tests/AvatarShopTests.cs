// The avatar and shop areas' jobs: my character, closet, power-up, items; shop, purchases, gacha, premium. Each screen is
// reached from the home as a player reaches it: the footer's my character, the hub's shop and gacha, the shortcut popup.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView;
using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView;

namespace Game.Tests
{
	public class AvatarShopTests : Play
	{
		// from the program's start to the home screen as a new player, its first popups closed (the catalogue's reward, the review)
		static void AtHome(string dataDir = null)
		{
			BootToHome("Tester", dataDir);
			CloseHomePopups();
			Until(() => !PopUp.IsAnyPopup(), 5f);
		}

		// a button of the scene's named after its handler (on the owner), tapped
		static void Press(Component owner, string handler)
		{
			Tap(owner.transform.Find(handler));
		}

		// a common popup's yes, a new common popup's Nth button of its shown row
		static void Yes(CommonPopupController popup)
		{
			Tap(Field<GameObject>(popup, "m_YesButton"));
		}

		static void Button(NewCommonPopupController popup, int n)
		{
			Tap(popup.GetComponentsInChildren<NewCommonPopupButton>().First(b => b.name == "Button" + n));
		}

		// the footer's shortcut popup, its button to a screen (Shop, Gacha, Museum: a new player's home hides their spots
		// until the catalogue's tutorial is done); the footer's buttons (MyChara, Shortcut)
		static void Shortcut(string name)
		{
			Footer("Shortcut");
			Until(() => Find<GlobalUIShortcutPopupController>() != null && Find<GlobalUIShortcutPopupController>().IsActive, 5f);
			Tap(Find<GlobalUIShortcutPopupController>().transform.Find(name));
		}

		static void Footer(string name)
		{
			Tap(GlobalUIController.Instance.transform.Find("m_UIGroup/m_BottomGroup/m_FooterGroup/" + name));
		}

		// the page a tap opened, once it is shown (the catalogue's reward popup that a page shows on arrival closed)
		static T Opened<T>() where T : Component
		{
			Until(() => CurrentPage == typeof(T) && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(1.5f);
			var reward = Find<CatalogQuestCompletedPopupController>();
			if (reward != null) Tap(reward.GetComponentsInChildren<UIButton>().Last());
			Until(() => !PopUp.IsAnyPopup(), 5f);
			return Find<T>();
		}

		// the footer's my character
		static ZendeTra.MyCharaScene MyChara()
		{
			Footer("MyChara");
			return Opened<ZendeTra.MyCharaScene>();
		}

		// my character's power-up or evolution button: base select, its tab of all items shown
		static BaseSelectSceneController BaseSelect(bool evolution)
		{
			var chara = MyChara();
			Press(chara, evolution ? "OnEvolButtonTap" : "OnPowerUpButtonTap");
			var page = Opened<BaseSelectSceneController>();
			Tab(page, 3);
			return page;
		}

		static ZendeTra.CharaClosetSceneController Closet()
		{
			Press(MyChara(), "OnClosetButtonTap");
			return Opened<ZendeTra.CharaClosetSceneController>();
		}

		// a closet tab's header tapped: 0 hats, 1 tops, 2 shoes, 3 all
		static void Tab(ZendeTra.CharaClosetSceneController page, int tab)
		{
			Tap(Field<BaseTabHeaderController[]>(Field<ClosetTabController>(page, "m_ClosetTabController"), "m_TabHeaders")[tab]);
			Run(0.5f);
		}

		static ClosetItemController Cell(int id)
		{
			return Object.FindObjectsOfType<ClosetItemController>().Single(c => c.IsVisible && c.EquipItem.Id == id);
		}

		// the shop, then the root's button for a tab (Diamond, Coin, Item, ItemSet, RoomItem, AvaterItem) tapped
		static ZendeTra.ShopPage Shop(string tab = null)
		{
			Shortcut("Shop");
			var shop = Opened<ZendeTra.ShopPage>();
			Until(() => Find<ShopBannerController>().IsLoaded, 10f);
			Run(3f); // the first visit's tutorial shown and closed
			Until(() => !PopUp.IsAnyPopup(), 5f);
			if (tab != null) Tap(Field<GameObject[]>(Find<ShopRootNavigation>(), "_buttonObjects").Single(b => b.name == tab));
			Run(1f); // the tab pushed in
			return shop;
		}

		// the gacha
		static GachaTypeController Gacha()
		{
			Shortcut("Gacha");
			Opened<ZendeTra.GachaSceneController>();
			return Find<GachaTypeController>();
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

		// a copy of the shipped data where one of its files has a text replaced
		string Data(string file, string from, string to, Action<JObject> master = null)
		{
			var data = Data(master);
			var path = Path.Combine(new[] { data, "api" }.Concat(file.Split('/')).ToArray());
			File.WriteAllText(path, File.ReadAllText(path).Replace(from, to));
			return data;
		}

		// the player's avatar items besides the worn shirt (1) and shoes (2)
		string Items(string items, Action<JObject> master = null)
		{
			return Data("userinfo.json", "\"user_avatar_equipment\": [", "\"user_avatar_equipment\": [" + items, master);
		}

		static string Item(int id, int equipment, int level = 1, int isProtected = 0)
		{
			return "{\"id\": " + id + ", \"avatar_equipment_id\": " + equipment + ", \"lv\": " + level + ", \"exp\": 0, \"is_protected\": " + isProtected + "},";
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

		static T Popup<T>(Func<T, bool> which = null) where T : Component
		{
			Func<T> find = () => Object.FindObjectsOfType<T>().FirstOrDefault(p => which == null || which(p));
			Until(() => find() != null, 5f);
			return find();
		}

		static string Message(NewCommonPopupController popup)
		{
			return Field<UILabel>(Field<NewCommonPopupTable>(popup, "m_Table"), "m_Message").text;
		}

		// the items and pieces tabs of a page or popup: the items' on, the pieces' on, the items' table shown, the pieces'
		static bool[] Tabs(Component page)
		{
			return new[] { Field<UIToggle>(page, "_myItemButton").value, Field<UIToggle>(page, "_pieceButton").value, Field<ViewMyItemTableViewController>(page, "_myItemTableViewController").gameObject.activeSelf, Field<PieceTableViewController>(page, "_pieceTableViewController").gameObject.activeSelf };
		}

		[Fact]
		public void MyCharaShowsTheStatusAndEditsMemoAndPlayTime()
		{
			AtHome();
			var page = MyChara();
			var shown = Field<AvatarInforDisplayController>(page, "m_DisplayController");
			Assert.Equal("プレイヤー", Field<UILabel>(shown, "m_AvatarName").text);
			Assert.Equal("20", Field<UILabel>(shown, "m_HPLabel").text); // body and foot at level 1: 10 each
			Assert.Equal("2", Field<UILabel>(shown, "m_TechnicLabel").text);
			Assert.Equal("よろしく", Field<UILabel>(Field<MarkInfoController>(shown, "m_AppealDetailCtrl"), "_markNameLabel").text);

			Press(page, "OnMemoTap");
			var memo = Popup<ZendeTra.MemoEditPopupController>();
			var input = Field<UIInput>(memo, "m_Input");
			input.value = "よろしくね"; // typed onto the memo label
			input.Submit();
			Press(memo, "OnOkTap");
			Until(() => Field<UILabel>(shown, "m_Memo").text == "よろしくね", 5f);
			Assert.Equal("よろしくね", ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);

			Until(() => Find<ZendeTra.MemoEditPopupController>() == null, 5f);
			Press(page, "OnPlaytimeTap");
			var playtime = Popup<ZendeTra.PlaytimeEditPopupController>();
			var boxes = Field<System.Collections.Generic.List<RadioBoxController>>(Field<CheckBoxGroup>(playtime, "m_CheckBoxGroup"), "m_CheckBoxes");
			Tap(Field<UIButton>(boxes[1], "m_Button"));
			Assert.Equal(new[] { "あさ", "よる" }, boxes.Select(b => Field<UILabel>(b, "m_Label").text)); // the choices' names
			Press(playtime, "OnOkTap");
			Until(() => ProfileModel.Instance.CurrentPlayer.PlayTime.play_time1 == 2, 5f);
			Assert.Equal("よる", Field<UILabel>(Field<PlaytimeItem[]>(shown, "m_PlaytimeItems")[0], "m_Label").text);
		}

		[Fact]
		public void MyCharaMemoOverTwentyFourCharactersIsRefused()
		{
			AtHome();
			Press(MyChara(), "OnMemoTap");
			var memo = Popup<ZendeTra.MemoEditPopupController>();
			var input = Field<UIInput>(memo, "m_Input");
			input.value = new string('あ', 25);
			input.Submit();
			Assert.Equal("文字数オーバーです", Field<UILabel>(memo, "m_CountLabel").text);
			Press(memo, "OnOkTap");
			var refused = Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == "エラー");
			Assert.Equal("ひとことコメントは最大24文字です。", Field<UILabel>(refused, "m_Content").text);
			Run(1f);
			Assert.NotNull(Find<ZendeTra.MemoEditPopupController>()); // still open, nothing sent
			Assert.Equal("", ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);
		}

		[Fact]
		public void MyCharaWantedItemPopupSetsThePieceTheCharacterWants()
		{
			AtHome();
			var page = MyChara();
			Press(page, "OnWantItemTap");
			var popup = Popup<ZendeTra.WantedItemPopup>();
			Func<PieceController> second = () => Object.FindObjectsOfType<PieceController>().FirstOrDefault(c => Field<PieceData>(c, "_pieceData")?.PieceInfo.Name == "ひまわり 2");
			Until(() => second() != null, 5f);
			Assert.Equal(new[] { false, true, false, true }, Tabs(popup)); // the pieces' tab on, their table alone
			Tap(Field<UIToggle>(popup, "_myItemButton"));
			Assert.Equal(new[] { true, false, true, false }, Tabs(popup));
			Tap(Field<UIToggle>(popup, "_pieceButton"));
			Tap(second());
			var display = Field<AvatarInforDisplayController>(page, "m_DisplayController");
			Until(() => Field<UILabel>(display, "m_WantItem").text == "ひまわり 2", 5f);
			Until(() => Find<ZendeTra.WantedItemPopup>() == null, 5f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.PlayerWishList.item_id);
		}

		[Fact]
		public void ProfileEditFromMyCharaChangesTheAppealMarkThroughItsPopup()
		{
			AtHome(Data("mypage.json", "\"appeal_mark_list\": []", "\"appeal_mark_list\": [{\"appeal_mark_id\": 1, \"is_new\": 0, \"story_id\": 0}, {\"appeal_mark_id\": 2, \"is_new\": 0, \"story_id\": 0}]")); // both marks earned
			Press(MyChara(), "OnEditButtonTap");
			var page = Opened<ZendeTra.ProfileEditSceneController>();
			Assert.Equal("プレイヤー", Field<UILabel>(Field<AvatarInforDisplayController>(page, "m_DisplayController"), "m_AvatarName").text);

			Press(page, "OnMarkTap");
			var popup = Popup<ZendeTra.AppearanceMarkPopup>();
			Func<MarkController> second = () => Object.FindObjectsOfType<MarkController>().FirstOrDefault(m => Field<MarkData>(m, "_mData")?.MarkID == 2);
			Until(() => second() != null, 5f);
			Tap(second());
			Assert.Equal("がんばろう", Field<UILabel>(popup.MarkInfoController, "_markNameLabel").text);
			Press(popup, "OnNoTap"); // closing keeps the choice
			Until(() => ProfileModel.Instance.CurrentPlayer.BasicInfo.AppeaMarkID == 2, 5f);
			var panel = Field<AvatarInforDisplayController>(page, "m_DisplayController"); // the status panel shows it
			Assert.Equal("appeal_2", Field<UISprite>(panel, "m_Appeal").spriteName);
			Assert.Equal("がんばろう", Field<UILabel>(Field<MarkInfoController>(panel, "m_AppealDetailCtrl"), "_markNameLabel").text);
		}

		[Fact]
		public void MyCharaAvatarIsDrawnFromThePlayersFaceHairAndWornItems()
		{
			var data = Items(Item(3, 1), m => Row(m, "avatar_equipment", 1)["hair"] = (int)HairVisibility.FrontHairVisible); // a cap over the fringe
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"head_user_avatar_equipment_id\": 0", "\"head_user_avatar_equipment_id\": 3")); // worn with the shirt and shoes
			AtHome(data);
			var doll = Field<AvatarController>(Field<AvatarInforDisplayController>(MyChara(), "m_DisplayController"), "m_AvatarController");
			Func<string, UISprite> part = name => Field<UISprite>(doll, name);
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
		public void RegistrationAvatarIsMadeByTheCreationPagesTabsAndCells()
		{
			var data = Data(m => ((JArray)m["avatar_visual"]).Add(new JObject { ["id"] = 3, ["name"] = "ロング", ["caption"] = "", ["rarity"] = 1, ["price"] = 0, ["item_type"] = 1, ["hiragana"] = "ろんぐ", ["is_default"] = 1 })); // a second haircut, with its art
			var hairs = Path.Combine(data, "product", "Android", "Chara", "NewAtlas_s", "Hair_s");
			File.Copy(Path.Combine(hairs, "1_s.assetbundle.json"), Path.Combine(hairs, "3_s.assetbundle.json"));
			Boot(data);
			Tap(Field<GameObject>(ToRegistration(), "m_InputContainer").transform.Find("Avatar"));
			var page = Opened<ZendeTra.CreateAvatarSceneController>();
			var doll = Field<AvatarController>(page, "m_AvatarController");
			Assert.Equal("fronthair_1_s", Field<UISprite>(doll, "m_HairFront").spriteName); // the first of each
			var tabs = page.GetComponentInChildren<CATabController>();
			Tap(Field<BaseTabHeaderController[]>(tabs, "m_TabHeaders")[1]); // the hairs
			Tap(Field<BaseListController[]>(tabs, "m_Lists")[1].GetComponentsInChildren<ZendeTra.CAItemController>().Single(c => c.ItemId == 3));
			Until(() => Field<UISprite>(doll, "m_HairFront").spriteName == "fronthair_3_s", 5f); // once its art is loaded
			Assert.Equal("f_2_s", Field<UISprite>(doll, "m_Face").spriteName);
			Tap(Field<UIButton>(page, "m_OkBtn"));
			Until(() => CurrentPage == typeof(ZendeTra.RegistrationScene), 10f);
			Assert.Equal(new[] { "2", "3" }, new[] { "face", "hair" }.Select(PlayerPrefs.GetString)); // kept for registration
			Until(() => Field<UISprite>(Field<AvatarController>(Find<ZendeTra.RegistrationScene>(), "m_AvatarController"), "m_HairFront").spriteName == "fronthair_3_s", 5f); // and drawn there
		}

		[Fact]
		public void ClosetListsByTabAndSellsTwoWithThePopupsButRefusesProtectedOrWornItems()
		{
			AtHome(Items(Item(3, 1, 1, 1) + Item(4, 101) + Item(5, 201, 2))); // a protected hat (3), a spare shirt (4) and spare shoes (5)
			var page = Closet();
			Func<int[]> shown = () => Object.FindObjectsOfType<ClosetItemController>().Where(c => c.IsVisible).Select(c => c.EquipItem.Id).OrderBy(i => i).ToArray();
			Assert.Equal(new[] { 3 }, shown()); // the first tab: hats
			Tab(page, 3); // all
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, shown());

			Tap(Field<UIButton>(SoldOutDetailController.Instance, "_saleButton"));
			var sell = SoldOutDetailController.Instance;
			foreach (var id in new[] { 1, 2, 3, 4, 5 }) Tap(Cell(id));
			Assert.Equal(new[] { 4, 5 }, sell.EquipmentsToBeSelling().Select(e => e.Id).OrderBy(i => i)); // protected and worn ones refused
			Tap(Cell(5)); // taken out
			Assert.Equal(new[] { 4 }, sell.EquipmentsToBeSelling().Select(e => e.Id));
			Tap(Cell(5)); // and in again
			Assert.Equal("20", Field<UILabel>(sell.SoldMonyController, "_moneyLabel").text);

			Tap(Field<UIButton>(sell, "_soldButton"));
			Yes(Popup<ZendeTra.ClosetSellMultiPopup>());
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Count() == 3, 5f);
			Assert.Equal(new[] { 1, 2, 3 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i));
			Assert.Equal(1020, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin); // the server's answer
			Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == Solnelix.SR.ClosetSoldConfirmTitle);
		}

		[Fact]
		public void ClosetSellsOneItemFromItsDetail()
		{
			AtHome(Items(Item(4, 101)));
			var page = Closet();
			Tab(page, 1); // tops
			Tap(Cell(4));
			var detail = ClosetItemDetailController.Instance;
			Until(() => detail.IsShow, 5f);
			Tap(Field<UIButton>(detail, "m_SaleButton"));
			Yes(Popup<ZendeTra.ClosetSellSinglePopup>());
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Count() == 2, 5f);
			Assert.Equal(1020, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
		}

		[Fact]
		public void ClosetTurnsItsPagesOfEightAndFillsTheNextPagesAsItGoes()
		{
			var hats = string.Join("", Enumerable.Range(3, 50).Select(id => Item(id, 1))); // fifty hats: seven pages
			var data = Items(hats);
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 100"));
			AtHome(data);
			var tab = Field<ClosetTabController>(Closet(), "m_ClosetTabController");
			var list = tab.CurrentList; // the first tab: hats
			Func<int, int[]> page = index => Field<GameObject>(list, "m_ScrollView").GetComponentsInChildren<PageController>().Where(p => p.PageIndex == index)
				.SelectMany(p => p.GetComponentsInChildren<ClosetItemController>()).Where(c => c.IsVisible).Select(c => c.EquipItem.Id).ToArray();
			var pager = Field<UILabel>(Field<TextPagerController>(list, "m_PagerController"), "m_PageLabel");
			Assert.Equal("1/7", pager.text);
			Assert.Equal(Enumerable.Range(3, 8), page(0));
			Assert.Equal(new[] { 51, 52 }, page(6)); // the last page holds the two left
			Assert.Empty(page(4)); // five page objects: the first four and the last

			var next = Field<UIButton>(Field<ArrowController>(tab, "_arrow"), "m_NextArrow");
			for (int i = 0; i < 4; i++) Tap(next);
			Assert.Equal("5/7", pager.text);
			Assert.Equal(Enumerable.Range(35, 8), page(4)); // filled on the way, by the pages left behind
			Assert.Equal(Enumerable.Range(43, 8), page(5));
			Tap(next);
			Tap(next);
			Assert.Equal("7/7", pager.text);
			Assert.False(next.isEnabled); // no page after the last
		}

		[Fact]
		public void ClosetEquipsASpareShirtAndProtectsIt()
		{
			var data = Items(Item(4, 101, 3));
			var equip = Path.Combine(data, "api", "closet", "equip.json"); // the server's answer: the set now wears shirt 4
			File.WriteAllText(equip, File.ReadAllText(equip).Replace("\"body_user_avatar_equipment_id\": 1", "\"body_user_avatar_equipment_id\": 4"));
			AtHome(data);
			Tab(Closet(), 1); // tops
			Tap(Cell(4));
			var detail = ClosetItemDetailController.Instance;
			Until(() => detail.IsShow, 5f);
			Tap(Field<UIButton>(detail, "m_EquipmentButton"));
			Until(() => ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.BodyEquipment.Id == 4, 5f);
			Assert.Equal(4, Field<ClosetItemDisplayController[]>(detail, "m_ItemCard")[1].CurrentEquipment.Id); // the worn-top card

			Tap(Cell(4));
			Until(() => detail.IsShow, 5f);
			Tap(Field<UIToggle>(detail, "m_ProtectedToggle")); // protect it
			Until(() => ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 4).IsProtected, 5f);
			Assert.True(Field<UIToggle>(detail, "m_ProtectedToggle").value);
		}

		[Fact]
		public void ClosetUnprotectsAProtectedItemWhichCanThenBeSold()
		{
			AtHome(Items(Item(3, 1, 1, 1))); // a protected hat
			var page = Closet();
			Tap(Cell(3));
			var detail = ClosetItemDetailController.Instance;
			Until(() => detail.IsShow, 5f);
			Assert.True(Field<UIToggle>(detail, "m_ProtectedToggle").value);
			Tap(Field<UIToggle>(detail, "m_ProtectedToggle"));
			Until(() => !ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 3).IsProtected, 5f);
			Assert.False(Field<GameObject>(Cell(3), "m_ProtectMark").activeSelf);

			Press(detail, "OnCloseTap");
			Tap(Field<UIButton>(SoldOutDetailController.Instance, "_saleButton"));
			Tap(Cell(3));
			Assert.Equal(new[] { 3 }, SoldOutDetailController.Instance.EquipmentsToBeSelling().Select(e => e.Id));
		}

		[Fact]
		public void BaseSelectThenPowerUpWithAMaterialShowsTheServersResult()
		{
			AtHome();
			BaseSelect(false);
			Tap(Cell(1)); // the worn shirt
			var page = Opened<ZendeTra.PowerUpSceneController>();
			Tap(Object.FindObjectsOfType<PowerUpMaterialItemController>().Single(m => m.IsListItem)); // the seed into a slot
			var info = Field<ItemUpInforDisplayController>(page, "m_InforDisplay");
			Assert.Equal("10", Field<UILabel>(info, "m_CoinCost").text);
			Press(Field<PowerUpMaterialListController>(page, "m_MaterialList"), "OnOKTap"); // the material list closed
			Run(1f);
			Tap(Field<GameObject>(page, "m_PowerUpBtn"));
			var confirm = Popup<ZendeTra.EvolutionConfirmPopup>();
			Assert.Equal("10", Field<UILabel>(confirm, "m_CoinNumberLabel").text); // the cost
			Yes(confirm);
			Until(() => page.CurrentEquipment.Level == 2, 5f);
			Run(1.5f); // the rings and the curtain, then the new values
			Assert.Equal("2", Field<UILabel>(Field<ItemValueChangeDisplay>(info, "m_LvValue"), "m_ToValue").text);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Single(e => e.Id == 1).Level);
			Assert.Equal(990, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
			Assert.Equal(2, SystemManager.Instance.CurrentProfile.CraftMaterials.Single().Amount);
		}

		[Fact]
		public void PowerUpListsOnlyMatchingMaterialsAndPreviewsTheLevelWithTheBonus()
		{
			AtHome(Data(m =>
			{
				Row(m, "powerup_material", 1)["tag"] = "cloth";
				Row(m, "avatar_equipment", 101)["bonus_tag"] = "cloth";
				Row(m, "avatar_equipment", 201)["useful_tag"] = "shoe, boot";
			}));
			BaseSelect(false);
			Tap(Cell(2)); // the shoes take only shoe or boot materials
			Opened<ZendeTra.PowerUpSceneController>();
			Assert.Empty(Object.FindObjectsOfType<PowerUpMaterialItemController>().Where(m => m.IsListItem));

			BaseSelect(false);
			Tap(Cell(1)); // the shirt takes any, and the seed's tag is its bonus
			var page = Opened<ZendeTra.PowerUpSceneController>();
			Tap(Object.FindObjectsOfType<PowerUpMaterialItemController>().Single(m => m.IsListItem));
			var info = Field<ItemUpInforDisplayController>(page, "m_InforDisplay");
			Assert.Equal("2", Field<UILabel>(Field<ItemValueChangeDisplay>(info, "m_LvValue"), "m_ToValue").text); // 10 exp x 1.5 = 15: level 2 from 10
			Assert.Equal("5 / 20", Field<UILabel>(info, "m_LvExp").text);
			Assert.Equal("10", Field<UILabel>(info, "m_CoinCost").text);
		}

		[Fact]
		public void MyCharaEvolutionLeadsThroughBaseSelectWhereOnlyEvolvableItemsAreLitAndAnItemBelowTheTopLevelIsRefused()
		{
			AtHome(Items(Item(4, 101, 10))); // a spare shirt at the top level
			BaseSelect(true);
			Func<int, Color> lit = id => Field<EquipmentIconController>(Cell(id), "m_Icon").Color;
			Assert.Equal(Color.white, lit(4)); // shirts evolve
			Assert.Equal(Color.white, lit(1));
			Assert.Equal(Color.gray, lit(2)); // shoes have no evolution

			Tap(Cell(1)); // the worn shirt, at level 1
			var page = Opened<ZendeTra.EvolutionSceneController>();
			Assert.Equal(1, Field<Equipment>(page, "m_Equipment").Id);
			var button = Field<GameObject>(page, "m_EvolpBtn");
			Assert.False(button.GetComponent<UIButton>().isEnabled);
			Tap(button);
			Run(1f);
			Assert.Null(Find<ZendeTra.EvolutionConfirmPopup>());
		}

		[Fact]
		public void EvolutionOfAMaxLevelItemShowsTheServersNewItem()
		{
			AtHome(Items(Item(4, 101, 10))); // a spare shirt at the top level
			BaseSelect(true);
			Tap(Cell(4));
			var page = Opened<ZendeTra.EvolutionSceneController>();
			Assert.Equal("100", Field<UILabel>(page, "m_CoinCost").text); // the shirt's evolution cost
			Tap(Field<GameObject>(page, "m_EvolpBtn"));
			Yes(Popup<ZendeTra.EvolutionConfirmPopup>());
			var result = Field<EvolResultPopup>(page, "m_Popup");
			Until(() => result.IsShow, 30f); // after the ring and curtain show
			Assert.Equal(new[] { 1, 2, 6 }, ProfileModel.Instance.CurrentPlayer.Equipments.Select(e => e.Id).OrderBy(i => i)); // the shirt became a hat
			Assert.Equal(900, ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin);
			Assert.Equal("ぼうし", Field<UILabel>(Field<ClosetItemDisplayController>(result, "m_Destination"), "m_ItemName").text);
		}

		[Fact]
		public void EvolutionIsRefusedForWantOfCoins()
		{
			var data = Items(Item(4, 101, 10));
			var userinfo = Path.Combine(data, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"coin\": 1000", "\"coin\": 50")); // half the cost
			AtHome(data);
			BaseSelect(true);
			Tap(Cell(4));
			var page = Opened<ZendeTra.EvolutionSceneController>();
			Tap(Field<GameObject>(page, "m_EvolpBtn"));
			var refused = Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == "進化できません");
			Assert.Equal("進化に必要なコインが足りません", Field<UILabel>(refused, "m_Content").text);
			Assert.Null(Find<ZendeTra.EvolutionConfirmPopup>());
			Assert.Contains(ProfileModel.Instance.CurrentPlayer.Equipments, e => e.Id == 4);
		}

		[Fact]
		public void MyItemsListTheMaterialsOpensTheirDetailAndSwitchesToPieces()
		{
			AtHome();
			Press(MyChara(), "OnItemButtonTap");
			var page = Opened<ZendeTra.MyItemAndPiecePage>();
			Assert.Equal(new[] { true, false, true, false }, Tabs(page)); // the items' tab on, their table alone
			Func<GameItemType, MyItemController> item = type => Object.FindObjectsOfType<MyItemController>().Single(c => Field<MyItemData>(c, "_myItemData")?.ItemType == type);
			Assert.Equal("3", Field<UILabel>(item(GameItemType.CraftMaterial), "_numberLabel").text); // three seeds
			Assert.Equal("1", Field<UILabel>(item(GameItemType.EvolutionMaterial), "_numberLabel").text);
			Tap(item(GameItemType.CraftMaterial));
			var detail = Popup<ZendeTra.ItemDetailPopup>();
			Assert.Equal("3", Field<UILabel>(detail, "m_ItemNumberLabel").text);
			Assert.Equal("きょうかのたね", Field<UILabel>(detail, "m_ItemNameLabel").text);

			Tap(Field<UIToggle>(page, "_pieceButton"));
			Assert.Equal(new[] { false, true, false, true }, Tabs(page));
		}

		[Fact]
		public void MyPiecesTabOpensTheDetailOfAHeldPiece()
		{
			AtHome(Data("userinfo.json", "\"user_paint_piece\": []", "\"user_paint_piece\": [{\"id\": 1, \"user_id\": 1, \"paint_piece_id\": 2, \"having_amount\": 3, \"is_set\": 0}]")); // three of the second sunflower piece
			Press(MyChara(), "OnItemButtonTap");
			Tap(Field<UIToggle>(Opened<ZendeTra.MyItemAndPiecePage>(), "_pieceButton"));
			Func<string, PieceController> piece = name => Object.FindObjectsOfType<PieceController>().FirstOrDefault(c => Field<PieceData>(c, "_pieceData")?.PieceInfo.Name == name);
			Until(() => piece("ひまわり 2") != null, 5f);
			Tap(piece("ひまわり 1")); // none held: no detail
			Run(0.5f);
			Assert.Null(Find<ZendeTra.PieceDetailPopup>());
			Tap(piece("ひまわり 2"));
			var detail = Popup<ZendeTra.PieceDetailPopup>();
			Assert.Equal("ひまわり", Field<UILabel>(detail, "_paintNameLabel").text);
			Assert.Equal("3", Field<UILabel>(detail, "_haveNumberLabel").text);
		}

		[Fact]
		public void EquipmentDetailPopupShowsTheMuseumPaintingsRewardFromItsIcon()
		{
			AtHome();
			Shortcut("Museum");
			Opened<ZendeTra.MuseumSceneController>();
			var board = Find<MuseumPieceBoardController>();
			Until(() => Field<UILabel>(board, "m_RewardName").text == "ぼうし", 10f); // the sunflower painting's reward
			Tap(Field<EquipmentIconController>(board, "m_EquipmentIconController"));
			var detail = Popup<ZendeTra.EquipmentDetailPopup>();
			var card = Field<ClosetItemDisplayController>(detail, "_displayController");
			Assert.Equal("ぼうし", Field<UILabel>(card, "m_ItemName").text);
			Assert.Equal("タイムアップ", Field<UILabel>(card, "m_SkillName").text);
			Yes(detail);
			Until(() => Find<ZendeTra.EquipmentDetailPopup>() == null, 5f);
			Assert.True(Find<MuseumPictureViewController>().IsEnableScroll()); // the painting scrolls again
		}

		[Fact]
		public void BaseSelectSortPopupOrdersTheItemsByTheChosenKeyAndDirection()
		{
			AtHome(Items(Item(4, 101, 5) + Item(5, 201, 2)));
			var page = BaseSelect(false);
			var tab = Field<ClosetTabController>(page, "m_ClosetTabController");
			Func<int[]> shown = () => Field<GameObject>(tab.CurrentList, "m_ScrollView").GetComponentsInChildren<ClosetItemController>().Where(c => c.IsVisible).Select(c => c.EquipItem.Id).ToArray();
			Assert.Equal(new[] { 1, 2, 4, 5 }, shown()); // by rarity, all alike: in the order got

			Press(page, "OnSortButtonTap");
			var chooser = Field<AlertSortController>(Popup<AlertSortPopupController>(), "m_SortController");
			Run(0.5f);
			var keys = Field<System.Collections.Generic.List<UIToggle>>(chooser, "_sortToggles");
			Tap(keys[(int)EquipmentSortOptions2.Level]);
			Tap(Field<System.Collections.Generic.List<UIToggle>>(chooser, "_aseDesSortToggles")[1]); // descending
			Press(chooser, "ConfirmButtonClicked");
			Until(() => Find<AlertSortPopupController>() == null, 5f);
			Run(0.5f);
			Assert.Equal(new[] { 4, 5, 1, 2 }, shown()); // level 5, 2, then the level-1 pair in the order got
			Assert.Equal(12, PlayerPrefs.GetInt(SortController.USER_DEFAULT_SORT_KEY)); // kept for next time
		}

		// a returning player at the login bonus, this month's premium gift not yet taken: the premium offer, its login
		// button tapped (the player's Yahoo! JAPAN ID signed in on the device, or none)
		static void PremiumLogin(string data, string yahooUser)
		{
			AtHome(data);
			Player.Boot.Start(data, true);
			jp.co.yahoo.yconnect.extension.unity.YConnectGameController.SignedInForTest = yahooUser;
			TapStart();
			var premium = Field<PremiumNavItem>(Popup<PremiumLoginPopupController>(), "m_Premium");
			Until(() => premium.IsLoaded, 10f);
			Assert.Equal("Yahoo!プレミアム会員は毎月ダイヤがもらえます", Field<UILabel>(premium, "m_Message").text);
			Tap(Field<NewCommonPopupButton>(premium, "m_LoginButton"));
		}

		[Fact]
		public void PremiumLoginAtTheLoginBonusFailsWhileYahooIsSignedOut()
		{
			PremiumLogin(Data("premium/is_show_monthly_check.json", "\"status\": 1", "\"status\": 0"), null);
			var failed = Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == "エラー");
			Assert.Equal("ログインに失敗しました。", Field<UILabel>(failed, "m_Content").text);
			Yes(failed);
			UntilHome();
			Assert.Null(Find<PremiumLoginPopupController>());
		}

		[Fact]
		public void PremiumLoginAtTheLoginBonusSignsInToYahooAndShowsThePrivilegePopupWithThisAndNextMonthsGifts()
		{
			PremiumLogin(Data("premium/is_show_monthly_check.json", "\"status\": 1", "\"status\": 0"), "yahoo-user-1");
			var signed = Popup<CommonPopupController>(c => Field<UILabel>(c, "m_Title").text == Solnelix.SR.YPremiumLoginTitle);
			Assert.Equal(Solnelix.SR.YPremiumLoginSuccess, Field<UILabel>(signed, "m_Content").text);
			Yes(signed);
			var popup = Popup<PremiumPrivilegePopupController>();
			var table = Field<NewCommonPopupTable>(popup, "m_Table");
			Until(() => Field<UILabel>(table, "m_Message").text != "", 5f); // the gifts from the server
			Assert.Equal(string.Format(Solnelix.SR.YPremiumRunningDays, 3), Field<UILabel>(table, "m_Message").text);
			Assert.Equal(1, Field<GameObject>(Field<PremiumNavItemIcons>(table, "m_NowIcons"), "m_Parent").transform.childCount);
			Assert.Equal(2, Field<GameObject>(Field<PremiumNavItemIcons>(table, "m_NextIcons"), "m_Parent").transform.childCount);
			Run(1f);
			Press(popup, "OnBackTap"); // its close button, then the offer closes and the home opens
			UntilHome();
			Assert.Null(Find<PremiumLoginPopupController>());
		}

		[Fact]
		public void ShopRootShowsTheServersBannerAndATapOpensItsPopupAndATabOutOfItsPeriodIsDisabled()
		{
			AtHome(Data(m => Row(m, "shop_no", 5)["end_at"] = 1)); // the room item tab's period long over
			var shop = Shop("RoomItem");
			Assert.False(Field<GameObject[]>(Find<ShopRootNavigation>(), "_buttonObjects").Single(b => b.name == "RoomItem").GetComponent<UIButton>().isEnabled);
			Assert.False(Field<GameObject>(shop, "_roomItemNavGameObject").activeInHierarchy); // the tap did nothing
			var shown = Find<ShopBannerController>();
			Assert.Equal(new[] { "banner_0000" }, Field<GameObject>(shown, "m_BannerBase").GetComponentsInChildren<CouponBanner>().Select(b => b.name));
			Tap(Field<GameObject>(shown, "m_BannerBase").GetComponentsInChildren<CouponBanner>().Single()); // a banner with no page to go to: its popup
			var popup = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "アバターセール");
			Assert.Equal("アバターアイテムがお得！", Message(popup));
		}

		[Fact]
		public void ShopDiamondTabListsThePacksAndThePurchaseIsRefusedByTheLimitCheckAndTheStore()
		{
			var data = Data(null);
			AtHome(data);
			int from = Printed.Length;
			Func<string> log = () => Printed.Substring(from);
			var shop = Shop("Diamond");
			Until(() => Find<DiamondCellController>() != null, 10f);
			var cell = Find<DiamondCellController>();
			Assert.Equal("10", Field<UILabel>(cell, "_msgLabel_1").text);
			var diamonds = Field<UILabel>(shop, "_diamondLabel");
			Assert.Equal("10", diamonds.text);

			// the store's stand-in answers unpaid: no receipt, nothing bought
			Tap(Field<UIButton>(cell, "_buyButton"));
			Until(() => log().Contains("[ERR:r]ShopInvalidReceipt"), 10f);
			Until(() => !shop.IsPopup, 5f);
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);

			// over the month's limit for the player's age group: the server's check stops it before the store
			File.WriteAllText(Path.Combine(data, "api", "market", "check.json"), "{\"error_code\": 0, \"result\": {\"ok\": 0}}");
			Tap(Field<UIButton>(cell, "_buyButton"));
			Until(() => log().Contains("[ERR:r]ShopReachPurchaseLimit"), 10f);
			Until(() => !shop.IsPopup, 5f);
			Assert.Equal("10", diamonds.text);
		}

		[Fact]
		public void ShopDiamondTabAsksTheBirthMonthFirstThenListsThePacks()
		{
			var data = Data(null);
			var list = Path.Combine(data, "api", "market", "list_info.json");
			var signed = File.ReadAllText(list);
			File.WriteAllText(list, signed.Replace("\"is_popup\": 0", "\"is_popup\": 1")); // no birth date given yet
			AtHome(data);
			Shop("Diamond");
			var age = Popup<ZendeTra.NewShopAgeConfirmPopup>();
			Assert.DoesNotContain(Object.FindObjectsOfType<DiamondCellController>(), c => Field<UILabel>(c, "_msgLabel_1").text == "10"); // no packs yet
			Tap(Field<UIButton>(age, "_monthBtn"));
			Func<YearMonthCellController> april = () => Object.FindObjectsOfType<YearMonthCellController>().FirstOrDefault(c => Field<UILabel>(c, "_numberLabel").text == "4");
			Until(() => april() != null, 5f);
			Run(0.1f);
			Tap(Field<UISprite>(april(), "_bgSprite"));
			Until(() => Find<ZendeTra.YearMonthListPopup>() == null, 5f);
			Assert.Equal("4", Field<UILabel>(age, "_monthLabel").text);

			File.WriteAllText(list, signed); // the server has the birth date once it is signed
			Press(age, "OnFinsihClick");
			var confirm = Popup<ZendeTra.YearMonthConfirmPopup>();
			Assert.Equal(Solnelix.SR.ShopPopupAgeInputConfirmMsg(1990, 4), Field<UILabel>(confirm, "m_Content").text);
			Yes(confirm);
			Until(() => Object.FindObjectsOfType<DiamondCellController>().Any(c => Field<UILabel>(c, "_msgLabel_1").text == "10"), 10f);
			Assert.False(ShopModel.Instance.NeedEnterBirthDate);
		}

		[Fact]
		public void ShopCoinTabExchangesADiamondForCoinsThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			var shop = Shop("Coin");
			Until(() => Find<CoinCellController>() != null, 10f);
			var cell = Find<CoinCellController>();
			Assert.Equal("1000", Field<UILabel>(cell, "_msgLabel_1").text);
			Assert.Equal("1", Field<UILabel>(cell, "_moneyNumberLabel").text); // for one diamond

			Tap(Field<UIButton>(cell, "_buyButton"));
			var confirm = Popup<ZendeTra.ShopChangePopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("1000コイン", "ダイヤ"), Field<UILabel>(confirm, "m_Content").text);
			Yes(confirm);
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeCoinFinishMsg(1000), Field<UILabel>(done, "m_Content").text);
			Assert.Equal("2000", Field<UILabel>(shop, "_coinLabel").text); // the server's answer
			Assert.Equal("9", Field<UILabel>(shop, "_diamondLabel").text);
		}

		[Fact]
		public void ShopItemTabExchangesDiamondsForClosetSpaceWithTheLimitPopupThenRefusesForWantOfDiamonds()
		{
			AtHome();
			var shop = Shop("Item");
			Func<string, ChangeItemCellController> cell = name => Object.FindObjectsOfType<ChangeItemCellController>().SingleOrDefault(c => Field<UILabel>(c, "_msgLabel_0").text == name);
			Until(() => cell("アバター所持枠+5") != null && cell("スタミナかいふく") != null, 10f);
			Assert.Equal("10", Field<UILabel>(cell("アバター所持枠+5"), "_moneyNumberLabel").text);

			Tap(Field<UIButton>(cell("アバター所持枠+5"), "_buyButton")); // all ten diamonds
			Yes(Popup<ZendeTra.ShopChangePopupController>());
			var limit = Popup<ZendeTra.ShopChangeLimitPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("アバター所持枠+5", 5) + "\n" + Solnelix.SR.ShopPopupChangeFinishHaveItemLimit + " 55", Field<UILabel>(limit, "m_Content").text);
			Assert.Equal(55, ProfileModel.Instance.CurrentPlayer.BasicInfo.EquipmentCapacity);
			Yes(limit);
			Until(() => !shop.IsPopup && Find<ZendeTra.ShopChangeLimitPopupController>() == null, 5f);

			Tap(Field<UIButton>(cell("スタミナかいふく"), "_buyButton")); // 5 diamonds, none left
			var refused = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Assert.Null(Find<ZendeTra.ShopChangePopupController>());
			Button(refused, 1); // to the diamond tab
			Until(() => Object.FindObjectsOfType<DiamondTableViewController>().Any(d => d.gameObject.activeInHierarchy), 5f);
		}

		[Fact]
		public void ShopSetItemTabExchangesASetAndThenHoldsItToTheDaysLimit()
		{
			AtHome(Data(m => Row(m, "set_item", 1)["total_limit"] = 0)); // one a day, no lifetime limit
			var shop = Shop("ItemSet");
			Func<ChangeSetItemCellController> cell = () => Object.FindObjectsOfType<ChangeSetItemCellController>().FirstOrDefault(c => c.gameObject.activeInHierarchy && Field<UILabel>(c, "_msgLabel_0").text == "スターターセット");
			Until(() => cell() != null, 10f);
			Assert.Equal("1日 0/1個まで", Field<UILabel>(cell(), "_DayCountLabel").text);

			Tap(Field<UIButton>(cell(), "_buyButton")); // 10 diamonds of 10
			Yes(Popup<ZendeTra.ShopChangePopupController>());
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("スターターセット", 1), Field<UILabel>(done, "m_Content").text);
			Assert.Equal("0", Field<UILabel>(shop, "_diamondLabel").text);
			Yes(done);
			Until(() => Field<UILabel>(cell(), "_DayCountLabel").text == "1日 1/1個まで", 5f);
			Assert.False(Field<UIButton>(cell(), "_buyButton").isEnabled); // no more today
		}

		static AvaterItemDetailController ShownItem(string price)
		{
			Func<AvaterItemDetailController> shown = () => Object.FindObjectsOfType<AvaterItemDetailController>().FirstOrDefault(d => d.gameObject.activeInHierarchy && Field<UILabel>(d, "_moneyNumberLabel").text == price);
			Until(() => shown() != null, 10f);
			return shown();
		}

		[Fact]
		public void ShopAvatarItemTabExchangesCoinsForAnItemThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			var shop = Shop("AvaterItem");
			var detail = ShownItem("500"); // the first item, the hat, selected
			Assert.Equal("0", Field<UILabel>(detail, "_haveCountLabel").text);
			Tap(Field<UIButton>(detail, "_buyButton"));
			var confirm = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupChangeTitle);
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("ぼうし", "コイン"), Message(confirm));
			Assert.Equal("icon_frame_01", Field<UISprite>(confirm.GetComponentInChildren<EquipmentIconController>(), "m_Background").spriteName); // the hat's icon
			Button(confirm, 1);
			var done = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupChangeFinishTitle); // after the server's OK
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishMsg("ぼうし", 1), Message(done));
			Button(done, 1);
			Until(() => !shop.IsPopup, 5f);
		}

		[Fact]
		public void ShopAvatarItemExchangeIsRefusedForWantOfCoinsAndForAFullClosetWhosePopupLeadsToTheCloset()
		{
			AtHome(Data("userinfo.json", "\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 2"));
			var shop = Shop("AvaterItem");
			ShownItem("500");
			Tap(Object.FindObjectsOfType<AvaterItemCellController>().Single(c => c.avaterItemExchangeData != null && c.avaterItemExchangeData.ExchangeData.Id == 2)); // the shirt
			Tap(Field<UIButton>(ShownItem("5000"), "_buyButton")); // 5000 coins of 1000
			var refused = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Assert.Equal("コインが不足しています。\nコイン交換に移動しますか？", Message(refused));
			Button(refused, 2);
			Until(() => !shop.IsPopup, 5f);

			Tap(Object.FindObjectsOfType<AvaterItemCellController>().Single(c => c.avaterItemExchangeData != null && c.avaterItemExchangeData.ExchangeData.Id == 1)); // the hat: coins enough, no room
			Tap(Field<UIButton>(ShownItem("500"), "_buyButton"));
			var full = Popup<ShopItemMaxPopupController>();
			Run(0.5f);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			Press(full, "OnSellButton");
			Until(() => CurrentPage == typeof(ZendeTra.CharaClosetSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Count());
		}

		static RoomItemDetailController ShownRoomItem()
		{
			Func<RoomItemDetailController> shown = () => Object.FindObjectsOfType<RoomItemDetailController>().FirstOrDefault(d => d.gameObject.activeInHierarchy && Field<UILabel>(d, "_moneyNumberLabel").text == "100");
			Until(() => shown() != null, 10f); // the table, 100 coins, selected
			return shown();
		}

		[Fact]
		public void ShopRoomItemTabExchangesCoinsForFurnitureThroughTheConfirmAndSuccessPopups()
		{
			AtHome();
			Shop("RoomItem");
			var detail = ShownRoomItem();
			Assert.Equal("2", Field<UILabel>(detail, "_haveCountLabel").text); // two in the room already

			Tap(Field<UIButton>(detail, "_buyButton"));
			var confirm = Popup<ZendeTra.ShopChangePopupController>();
			Assert.Equal(Solnelix.SR.ShopPopupChangeMsg("テーブル", "コイン"), Field<UILabel>(confirm, "m_Content").text);
			Yes(confirm);
			var done = Popup<ZendeTra.ShopChangeSuccessPopupController>(); // after the server's OK
			Assert.Equal(Solnelix.SR.ShopPopupChangeFinishHaveItemMsg("テーブル"), Field<UILabel>(done, "m_Content").text);
		}

		[Fact]
		public void ShopRoomItemExchangeIsRefusedForAFullRoomWhosePopupLeadsToMyRoom()
		{
			AtHome(Data("userinfo.json", "\"room_item_capacity\": 50", "\"room_item_capacity\": 2")); // the two tables fill it
			Shop("RoomItem");
			Tap(Field<UIButton>(ShownRoomItem(), "_buyButton")); // coins enough, no room
			var full = Popup<ShopItemMaxPopupController>();
			Until(() => Field<UILabel>(full, "_count").text != "", 5f);
			Assert.Equal("[e90b0b]ルームアイテム所持枠がいっぱいです。[-]", Field<UILabel>(full, "_content").text);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			Assert.Null(Find<ZendeTra.ShopChangePopupController>());
			Press(full, "OnSellButton"); // to the room, to sell
			Until(() => CurrentPage == typeof(MyRoomSceneController), 10f);
		}

		// a copy of the shipped data where the player holds the given free diamonds
		string GachaData(int freeDiamonds, Action<JObject> master = null)
		{
			return Data("userinfo.json", "\"free_diamond\": 10", "\"free_diamond\": " + freeDiamonds, master);
		}

		static GachaPriceButton PriceButton(string name)
		{
			Func<GachaPriceButton> find = () => Object.FindObjectsOfType<GachaPriceButton>().FirstOrDefault(b => b.gameObject.activeInHierarchy && Field<UILabel>(b, "m_Name").text == name);
			Until(() => find() != null, 10f);
			return find();
		}

		[Fact]
		public void GachaPageListsTheChassisGachasAndDrawsOnceThroughTheCapsuleToTheItem()
		{
			AtHome(); // a new player's 10 diamonds: one draw
			var type = Gacha();
			var one = PriceButton("1回ガチャ");
			Assert.Equal("10", Field<UILabel>(one, "m_Price").text);
			Assert.Equal("10", Field<UILabel>(PriceButton("10連ガチャ"), "m_Price").text);
			Assert.Equal("ノーマルガチャ", Field<UILabel>(type, "m_Title").text);

			Tap(one);
			var confirm = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "ノーマルガチャ"); // the confirm, titled with the chassis
			Assert.Equal("1回ガチャを回しますか？", Message(confirm));
			Button(confirm, 1);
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
			Tap(Popup<CatalogQuestCompletedPopupController>().GetComponentsInChildren<UIButton>().Last()); // the catalogue's check after the draw (the server's canned quest)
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
			Gacha();
			Tap(PriceButton("10連ガチャ"));
			Button(Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == "ノーマルガチャ"), 1);

			var type = Find<GachaTypeController>();
			var gate = Field<GachaGateEffectController>(Field<GachaEffectController>(type, "m_EffectCtrl"), "m_GateCtrl");
			Until(() => gate.gameObject.activeSelf, 10f); // the high-rare capsule passes a gate
			var result = Field<GachaResultController>(type, "m_ResultCtrl");
			var chain = Field<GachaChainEffectController>(Field<GachaEffectController>(type, "m_EffectCtrl"), "m_ChainCtrl");
			Until(() => Field<bool>(chain, "m_WaitToFinish"), 10f);
			Until(() => GachaResultController.MainCapsule == CapsuleType.HighRare && result.m_SubCapsule.Count == 9, 5f); // the chain clip's end: on to the capsules
			var description = Field<GachaResultDescriptionMastar>(result, "m_DescriptionGrp");
			var name = Field<UILabel>(Field<GachaResultEquipmentDescription>(description, "m_EquipmentDescriptionGrp"), "m_ItemName");
			Until(() => name.text == "Tシャツ", 15f);
			var next = Field<BoxCollider>(description, "m_BackgroundCollider"); // a tap on the background for each next item
			for (int i = 0; i < 9; i++) { Until(() => next.enabled && next.gameObject.activeInHierarchy, 5f); Tap(next); Run(1f); }
			Assert.Equal("ぼうし", name.text);
			Assert.Equal("txt_gacha_result_03", Field<UISprite>(Field<GachaResultTextController>(description, "m_TextCtrl"), "m_Text").spriteName);

			Until(() => next.enabled && next.gameObject.activeInHierarchy, 5f);
			Tap(next); // then all ten in the grid, the hat marked new
			Run(1f);
			Assert.Equal(10, description.m_GridItems.Count(g => g.gameObject.activeSelf));
			Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, 9)), description.m_GridItems.Select(g => Field<GameObject>(g, "m_New").activeSelf));
			Assert.Equal(12, ProfileModel.Instance.CurrentPlayer.Equipments.Count());
		}

		[Fact]
		public void GachaRatePopupListsTheServersRatesForTheChassis()
		{
			AtHome();
			var type = Gacha();
			PriceButton("1回ガチャ");
			Assert.True(Field<GameObject>(type, "m_PercentBtn").activeSelf); // a diamond gacha shows its rates
			Tap(Field<GameObject>(type, "m_PercentBtn"));
			var popup = Popup<ZendeTra.PercentPopupController>();
			Until(() => Field<UILabel>(popup, "m_List").text != "", 5f);
			Assert.Equal("★ ぼうし 100%", Field<UILabel>(popup, "m_List").text);
			Assert.Equal("1回ガチャ", Field<UILabel>(popup, "m_Title").text);
			Press(popup, "OnCloseTap");
			Until(() => Find<ZendeTra.PercentPopupController>() == null, 5f);
		}

		[Fact]
		public void GachaPageSetsUpForAPlayerWhoOwnsNoFurniture()
		{
			var data = DataCopy();
			File.WriteAllText(Path.Combine(data, "api", "room", "item_list.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": []}");
			AtHome(data);
			Assert.Equal("ノーマルガチャ", Field<UILabel>(Gacha(), "m_Title").text);
		}

		[Fact]
		public void GachaDrawIsRefusedForWantOfDiamondsAndOffersTheDiamondShop()
		{
			AtHome(GachaData(5)); // half a draw
			Gacha();
			Tap(PriceButton("1回ガチャ"));
			var shortage = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Button(shortage, 1);
			Until(() => CurrentPage == typeof(ZendeTra.ShopPage) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(2, ProfileModel.Instance.CurrentPlayer.Equipments.Count()); // nothing drawn
			Assert.Equal(5, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
		}

		[Fact]
		public void GachaDiscountDrawTakesOnlyPaidDiamonds()
		{
			var data = Data("gacha/is_discount.json", "\"status\": 0", "\"status\": 1", m => { Row(m, "gacha", 1)["count_oneday"] = 1; Row(m, "gacha", 1)["cost_oneday"] = 5; });
			var left = Path.Combine(data, "api", "gacha", "is_discount.json"); // one discounted draw left today
			File.WriteAllText(left, File.ReadAllText(left).Replace("\"count_one_day\": 0", "\"count_one_day\": 1"));
			AtHome(data);
			Gacha();
			var discount = PriceButton("1回ガチャ");
			Assert.Equal("5", Field<UILabel>(discount, "m_Price").text);
			Tap(discount); // 5 of the 10 diamonds, but none of them paid
			Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ShopPopupDiamondNotEnoughTitle);
			Assert.DoesNotContain(Object.FindObjectsOfType<NewCommonPopupController>(), p => Field<UILabel>(p, "m_Title").text == "ノーマルガチャ"); // no confirm
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
		}

		[Fact]
		public void GachaDrawIsRefusedForAFullClosetWhosePopupLeadsToTheClosetToSell()
		{
			AtHome(Data("userinfo.json", "\"avatar_equipment_capacity\": 50", "\"avatar_equipment_capacity\": 2")); // the shirt and the shoes fill it
			Gacha();
			Tap(PriceButton("1回ガチャ"));
			var full = Popup<ShopItemMaxPopupController>();
			Run(0.5f);
			Assert.Equal("[e90b0b]アバター所持枠がいっぱいです。[-]", Field<UILabel>(full, "_content").text);
			Assert.Equal("所持数2 / 所持枠2", Field<UILabel>(full, "_count").text);
			Assert.Null(Find<NewCommonPopupController>()); // no confirm: nothing drawn
			Press(full, "OnSellButton");
			Until(() => CurrentPage == typeof(ZendeTra.CharaClosetSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond);
		}

		[Fact]
		public void GachaPageTurnsToTheNextChassisWithItsOwnTitleAndGachas()
		{
			AtHome(Data(m => // a second chassis: a friend-point gacha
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
			var type = Gacha();
			PriceButton("1回ガチャ");
			Assert.Equal("ノーマルガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.True(Field<GameObject>(type, "m_RightArrowBtn").activeSelf); // another chassis to the right

			Tap(Field<GameObject>(type, "m_RightArrowBtn"));
			Assert.Equal("200", Field<UILabel>(PriceButton("フレンド1回"), "m_Price").text);
			Assert.Equal("フレンドガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.Equal("フレンドポイントで回せる", Field<UILabel>(type, "m_Text").text);
			Assert.False(Field<GameObject>(type, "m_PercentBtn").activeSelf); // rates only for diamond gachas
			Assert.True(Field<GameObject>(type, "m_LeftArrowBtn").activeSelf);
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
			AtHome(Data("is_rookie.json", "\"status\": 0", "\"status\": 1", tutorial)); // the server: still in the tutorial
			var type = Gacha();
			Assert.Equal("0", Field<UILabel>(PriceButton("はじめての1回"), "m_Price").text); // free
			Assert.Equal("はじめてのガチャ", Field<UILabel>(type, "m_Title").text);
			Assert.DoesNotContain(Object.FindObjectsOfType<GachaPriceButton>(), b => Field<UILabel>(b, "m_Name").text == "1回ガチャ"); // no other chassis
			Assert.False(Field<GameObject>(type, "m_RightArrowBtn").activeSelf);
			Assert.False(Field<GameObject>(type, "m_UI").activeSelf); // nor the page's other controls
		}

		[Fact]
		public void GachaPageVideoButtonOffersTheRewardAndPlaysTheAdThenHides()
		{
			AtHome(Data("app_info.json", "\"is_enable_unity_ad_movie_android\": 0", "\"is_enable_unity_ad_movie_android\": 1"));
			UnityEngine.Advertisements.Advertisement.ShowResultForTest = UnityEngine.Advertisements.ShowResult.Finished; // an ad to watch
			Gacha();
			var button = Find<CMVideoButton>();
			Until(() => Field<GameObject>(button, "m_Base").activeSelf, 5f); // not yet watched today: offered
			Assert.Equal("icon_dia", Field<UISprite>(button, "m_IconType").spriteName);

			Tap(button);
			var offer = Popup<NewCommonPopupController>(p => Field<UILabel>(p, "m_Title").text == Solnelix.SR.ADSTitle);
			Assert.Equal(string.Format(Solnelix.SR.ADSMsg, "ダイヤ"), Message(offer));
			Button(offer, 1); // watch: registered with the server, then the ad plays to its end
			Until(() => !Field<GameObject>(button, "m_Base").activeSelf, 5f);
		}
	}
}
