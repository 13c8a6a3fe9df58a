// The myroom and events areas at run time: the coupon screen and its log, the Yahoo sign-in gate, a campaign code, the
// daily board and its popup, a completed catalogue quest, a completed painting, my room's nice history and its save
// rules, the coupon lineup's states, and my room opened from the home: its furniture, a piece placed from the box and saved,
// and the room's limit of pieces.
using System;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MyRoomEventsTests : Play
	{
		// the program's start up to a signed-in player on the title (the title's own boot and sign-in calls)
		static void SignedIn()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 20f);
			Done(SystemManager.Instance.App.BootAsync());
			Done(SystemManager.Instance.Model.SignInAsync());
			// the global UI's shortcut popup, as the boot scene holds it
			Set(GlobalUIController.Instance, "m_Popups", new GlobalUIPopupBaseController[] { new GameObject("ShortcutPopup").AddComponent<GlobalUIShortcutPopupController>() });
		}

		static void Done(Operation op)
		{
			Until(() => op.IsCompleted);
			Assert.True(op.Status == OperationStatus.RanToCompletion, "failed: " + op.Exception);
		}



		// navigation to a page, as the game's buttons do it
		static T Go<T>(object param = null) where T : Component
		{
			NavigationHelper.Instance.Navigate(typeof(T), param);
			Until(() => CurrentPage == typeof(T));
			return Find<T>();
		}

		static CouponData Lineup(long endAt, int stock, int have)
		{
			var c = new Solnelix.Models.CouponContentLineup { Id = 1, name = "c", item_type = 19, item_amount = stock, have = have, start_at = 1500000000, end_at = endAt };
			return new CouponData(CouponData.CouponType.Display, 1, c);
		}

		[Fact]
		public void CouponLineupStateFollowsServerTimeStockAndOwnership()
		{
			SignedIn();	// the server's clock says 2017-07-14
			Assert.Equal(CouponData.CouponState.ok, Lineup(1600000000, 5, 0).State);	// ends 2020: open on the server's clock
			Assert.Equal(CouponData.CouponState.expire, Lineup(1400000000, 5, 0).State);
			Assert.Equal(CouponData.CouponState.stockout, Lineup(1600000000, 0, 0).State);
			Assert.Equal(CouponData.CouponState.possession, Lineup(1600000000, 5, 1).State);
		}

		[Fact]
		public void YahooSignInGateAnswersSignedOut()
		{
			SignedIn();
			var yahoo = YConnectController.Instance;
			Assert.Equal(YConnectController.EStatus.SingOut, yahoo.CheckSignUp());
			yahoo.SignIn();
			Until(() => yahoo.WaitSignIn(), 1f);
			Assert.Equal(YConnectController.EStatus.SingOut, yahoo.CheckSignUp());
		}

		[Fact]
		public void DailyMissionIsClearedWhenItsCountIsReached()
		{
			SignedIn();
			var op = Solnelix.Models.DailyMissionModel.Instance.GetDailyMissionsAsync();
			Done(op);
			Assert.Equal(4, op.Result.ClearCountThisMonth);
			Assert.Equal(new[] { 2, 1, 3 }, op.Result.Missions.Select(m => m.Id));	// in the board's order
			Assert.Equal(new[] { false, true, false }, op.Result.Missions.Select(m => m.IsCleared));	// 2 of 5; 3 of 3; none yet of 1
		}

		[Fact]
		public void RoomSaveSendsOnlyMovedPiecesAndCloseWithoutSavingPutsThemBack()
		{
			var data = new GameObject("data").AddComponent<MyRoomDataController>();
			var boxed = new Solnelix.Models.MyFurnitureData { Id = 11, User_Id = 1, Furniture_Id = 1 };
			var placed = new Solnelix.Models.MyFurnitureData { Id = 12, User_Id = 1, Furniture_Id = 1, Placed_Id = 1, Pos_Y = 700 };
			data.m_MyFurniture = new List<Solnelix.Models.MyFurnitureData> { boxed, placed };
			data.m_PrefubFurniture = new List<FurniturePrefub>();
			data.MyFurnitureListUpdate();	// as loaded
			Assert.Empty(data.Save());

			boxed.Placed_Id = 2; boxed.Pos_X = 120; boxed.Pos_Y = 650;	// taken out of the box onto the floor
			var sent = Assert.Single(data.Save());
			Assert.Equal(new[] { 11, 1, 2, 120, 650 }, new[] { sent.id, sent.room_item_id, sent.placed_id, sent.pos_x, sent.pos_y });

			data.MyFurnitureListReturn();	// closed without saving
			Assert.Equal(0, boxed.Placed_Id);
			Assert.Empty(data.Save());

			// only what is in the box can be sold
			var sold = new List<Solnelix.Models.MyFurnitureData> { placed, boxed };
			Assert.False(data.Sold(sold, 0));
			Assert.True(data.Sold(sold, 1));
			Assert.Equal(new[] { 12 }, data.m_MyFurniture.Select(f => f.Id));
		}

		[Fact]
		public void CampaignCodeEntryRefusesAnEmptyCodeAndHandsOnATypedOne()
		{
			SignedIn();
			string entered = null;
			PopUp.CreateCodeInputPopup(code => entered = code);
			Until(() => Find<CodeInputPopupController>() != null, 5f);
			var popup = Find<CodeInputPopupController>();
			Run(0.5f);
			Assert.False(Field<UIButton>(popup, "m_OKButton").isEnabled);	// nothing typed: no entry

			Field<UIInput>(popup, "m_CodeInput").value = "WAI2017";
			Run(0.1f);
			Assert.True(Field<UIButton>(popup, "m_OKButton").isEnabled);
			popup.OnClickOK();
			Until(() => entered != null, 2f);
			Assert.Equal("WAI2017", entered);
		}

		[Fact]
		public void DailyTaskCompletedPopupShowsTheTaskAndItsReward()
		{
			SignedIn();
			var reward = Newtonsoft.Json.JsonConvert.DeserializeObject<Solnelix.Models.DailyMissionClearReward>(
				"{\"type\": 1, \"clear_count\": 3, \"message\": \"デイリー達成！\", \"item_type\": 1, \"amount\": 100}");
			PopUp.CreateDailyTaskCompletedPopup(reward);
			Until(() => Find<ZendeTra.DailyTaskCompletedPopup>() != null, 5f);
			var popup = Find<ZendeTra.DailyTaskCompletedPopup>();
			Assert.Equal("デイリー達成！", Field<UILabel>(popup, "m_Content").text);
			Assert.Equal(Solnelix.SR.DailyBoardTaskMission(3), Field<UILabel>(popup, "_taskDescriptionLabel").text);
			Assert.Equal("icon_coinbig", Field<UISprite>(popup, "_itemIconSprite").spriteName);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedCoin(100), Field<UILabel>(popup, "_rewardMsg").text);
		}

		[Fact]
		public void CompletedCatalogueQuestShowsItsRewardAndEndsTheBeginnersTutorial()
		{
			SignedIn();
			CatalogueComp.QuestLevel = CatalogueComp.Level.TUTORIAL_RUNNING;	// a rookie, as the title sets it
			var comp = new GameObject("CatalogueComp").AddComponent<CatalogueComp>();
			bool finished = false;
			comp.OnCatalogueFinish = () => finished = true;
			comp.Begin();
			Until(() => Find<CatalogQuestCompletedPopupController>() != null, 5f);

			var popup = Find<CatalogQuestCompletedPopupController>();
			Assert.Equal("No.3", Field<UILabel>(popup, "m_No").text);
			Assert.Equal("ミッションを3回遊ぼう", Field<UILabel>(popup, "m_Description").text);
			Assert.Equal(Solnelix.SR.CatalogQuestPopupCompletedMsgCoin(500), Field<UILabel>(popup, "m_Message").text);
			Assert.Equal(CatalogueComp.Level.NO_TUTORIAL, CatalogueComp.QuestLevel);	// 5 of 5 beginner quests cleared

			popup.OnBackTap();
			Until(() => finished, 2f);
		}

		[Fact]
		public void CompletedPaintingGivesItsRewardInTheGetItemPopup()
		{
			SignedIn();
			var paint = Solnelix.Models.PaintModel.Instance.AvailablePaints.First();
			Assert.True(paint.CurrentProgress == null || !paint.CurrentProgress.IsCompleted);

			// what the piece board does once every piece is set
			var op = Solnelix.Models.PaintModel.Instance.GetCompletionRewardAsync(paint);
			Done(op);
			Assert.True(Solnelix.Models.PaintModel.Instance.AvailablePaints.First().CurrentProgress.IsCompleted);
			PopUp.CreateGetItemPopup(GetItemPopupType.MuseumBonus, op.Result.GetItemDataAs<Solnelix.Models.EquipmentData>());
			Until(() => Find<GetItemPopupController>() != null, 5f);
			var popup = Find<GetItemPopupController>();
			Assert.Equal(string.Format(Solnelix.SR.PaintBonusMessage, "ぼうし"), Field<UILabel>(popup, "m_Message").text);
			Assert.Equal(Solnelix.SR.GetItem, Field<UILabel>(popup, "m_Title").text);
		}

		[Fact]
		public void NiceHistoryPopupListsWhoGaveANice()
		{
			SignedIn();
			var cell = new GameObject("NiceCell");
			cell.SetActive(false);
			cell.AddComponent<MyRoomNiceHistoryCellController>();
			Set(Field<Teldanor.UIPrefabReference>(Prefab<CommonScrollListPopupSceneController>(), "m_ListPrefab"), "m_Prefabs", new[] { null, null, null, null, cell });

			// my room's nice totals and history, as the browse UI loads them for the nice info popup's history button
			var op = Solnelix.Models.FurnitureModel.Instance.Get_NiceList();
			Done(op);
			Assert.Equal("3", op.Result.RecvTotalLike);
			PopUp.CreateMyRoomNicePopup(op.Result.History.ToList(), null);
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);

			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<MyRoomNiceHistoryCellController>(true));
			Assert.Equal("ともだち", Field<UILabel>(row, "_nameLabel").text);
			Assert.Equal("よろしく！", Field<UILabel>(row, "_message").text);
			Assert.True(Field<GameObject>(row, "_friend").activeSelf);
			Assert.True(Field<GameObject>(row, "_notice").activeSelf);	// not yet received
		}

		[Fact]
		public void CouponScreenShowsLineupMineAndHistoryAndTheLogPopup()
		{
			SignedIn();
			var prefab = Prefab<CouponSceneController>();
			var pager = Field<TextPagerController>(Field<PageSet>(prefab, "m_PageButton"), "_Pager");
			Set(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());	// the pager's page label, deeper than the placeholders go
			foreach (var list in prefab.GetComponentsInChildren<CouponList>(true))
			{
				var parent = Field<GameObject>(list, "m_Parent");	// the cells' table inside the list's scroll view
				parent.AddComponent<UITable>();
				parent.transform.parent.gameObject.AddComponent<UIScrollView>();
			}
			var cell = new GameObject("CouponLogCell");
			cell.SetActive(false);
			cell.AddComponent<CouponLogCellController>();
			Set(Field<Teldanor.UIPrefabReference>(Prefab<CommonScrollListPopupSceneController>(), "m_ListPrefab"), "m_Prefabs", new[] { null, cell });

			var page = Go<CouponSceneController>();
			Until(() => Field<bool>(page, "m_IsReadyHistory") && !LoadingController.Instance.IsShow);
			var lineup = Assert.Single(Field<List<CouponData>>(page, "m_NormalCoupon"));
			Assert.Equal("10%オフクーポン", lineup.Title);
			Assert.Equal(CouponData.CouponState.ok, lineup.State);
			Assert.Empty(Field<List<CouponData>>(page, "m_MyCoupon"));

			page.OnHistoryTap();
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);
			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<CouponLogCellController>(true));
			Assert.Equal("10%オフクーポン", Field<UILabel>(row, "m_Title").text);
			Assert.Equal(Solnelix.ServerTime.FromUnixTime(1500000000).ToString("yyyy/MM/dd HH:mm"), Field<UILabel>(Field<DateTimeLabel>(row, "m_Date"), "m_Label").text);
		}
	
		// an avatar's parts, each on its limb's sprite, as the avatar prefab nests them
		static void Rig(AvatarController avatar)
		{
			foreach (var f in typeof(AvatarController).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Where(f => f.FieldType == typeof(UISprite)))
			{
				var part = (UISprite)f.GetValue(avatar);
				if (part == null || part.transform.parent.GetComponent<UISprite>() != null) continue;
				var limb = new GameObject(f.Name + "Base");
				limb.AddComponent<UISprite>();
				limb.transform.SetParent(part.transform.parent, false);
				part.transform.SetParent(limb.transform, false);
			}
		}

		// the parts a scene's data holds deeper than the engine's placeholders go: each empty serialized widget or object
		// field of the page's parts gets a child of its own, as the scene's objects would be
		static void FillDeep(Component page)
		{
			const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			for (int round = 0; round < 2; round++)
				foreach (var c in page.GetComponentsInChildren<MonoBehaviour>(true))
					for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (var f in t.GetFields(all | System.Reflection.BindingFlags.DeclaredOnly))
						{
							if (f.IsStatic || f.GetValue(c) as UnityEngine.Object != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
							if (f.FieldType == typeof(GameObject)) { var g = new GameObject(f.Name); g.transform.SetParent(c.transform, false); f.SetValue(c, g); }
							else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Transform))
							{
								var g = new GameObject(f.Name);
								g.transform.SetParent(c.transform, false);
								f.SetValue(c, g.AddComponent(f.FieldType));
							}
						}
		}

		// my room's scene: the avatars (the packed avatar atlas is art: a blank one), the privacy toggles
		static MyRoomSceneController MyRoom()
		{
			var atlas = new GameObject("share");
			atlas.transform.SetParent(ShareTexture.Instance.transform, false);
			typeof(ShareTexture).GetProperty("Atlas").SetValue(ShareTexture.Instance, atlas.AddComponent<UIAtlas>());
			Rig(Field<AvatarController>(LiveThumbTexture.Instance, "m_AvatarController"));
			Set(LiveThumbTexture.Instance, "m_Sample", new Texture2D(512, 512));
			Set(LiveThumbTexture.Instance, "m_SmallSample", new Texture2D(512, 512));
			var prefab = Prefab<MyRoomSceneController>();
			var box = Field<MyRoomItemBoxController>(prefab, "m_ItemBox");	// the item box's page and item prefabs
			foreach (var name in new[] { "m_PagePrefab", "m_ItemPrefab" })
			{
				var g = new GameObject(name);
				g.transform.SetParent(box.transform, false);
				if (name == "m_PagePrefab") g.AddComponent<UIGrid>(); else { g.AddComponent<MyRoomItemFurniture>(); g.AddComponent<UIDragScrollView>(); }
				Set(box, name, g);
			}
			FillDeep(prefab);
			var scroll = Field<GameObject>(box, "m_ScrollView");
			if (scroll.GetComponent<UICenterOnChild>() == null) scroll.AddComponent<UICenterOnChild>();
			var category = Field<MyRoomMainCateGory>(box, "m_Select");	// the box's one category ("all") and its toggle prefab
			Set(category, "m_IconName", new[] { "all" });
			var toggle = new GameObject("TogglePrefab");
			toggle.transform.SetParent(category.transform, false);
			toggle.AddComponent<UIToggle>(); toggle.AddComponent<UIButton>(); toggle.AddComponent<MyRoomCateGoryToggle>();
			Set(category, "m_TogglePrefab", toggle);
			Field<GameObject>(category, "m_ScrollView").AddComponent<UIGrid>();
			var pager = new GameObject("Pager");	// the box's page counter
			pager.transform.SetParent(box.transform, false);
			Set(box, "m_PagerController", pager.AddComponent<TextPagerController>());
			FillDeep(prefab);
			var room = Field<MyRoomRoomController>(prefab, "m_Room");	// the floor, wall, mat and window layers the furniture goes on
			room.m_FurnitureParent = Enumerable.Range(0, 5).Select(i => { var g = new GameObject("Layer" + i); g.transform.SetParent(room.transform, false); return g; }).ToArray();
			foreach (var a in prefab.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			foreach (var a in prefab.GetComponentsInChildren<CharacterAnimeController>(true))
				if (a.charaObj.GetComponent<Animation>() == null) a.charaObj.AddComponent<Animation>();	// the avatar's motions
			foreach (var i in prefab.GetComponentsInChildren<CharaInfo>(true))
				if (i.GetComponent<Teldanor.AnimationHelper>() == null) i.gameObject.AddComponent<Teldanor.AnimationHelper>();	// the balloons' animations
			Set(Field<MyRoomOptionPopup>(prefab, "m_OptionPopup"), "m_SecurityToggle", Toggles(Field<MyRoomOptionPopup>(prefab, "m_OptionPopup"), 3));
			Set(box.m_SortPopup, "m_SortToggle", Toggles(box.m_SortPopup, 4));	// by id, placing, rarity, price
			Set(box.m_SortPopup, "m_AscDesToggle", Toggles(box.m_SortPopup, 2));
			foreach (var info in prefab.GetComponentsInChildren<MyRoomNiceInfoPopup>(true))	// the history button's collider
			{
				var history = new GameObject("History");
				history.transform.SetParent(info.transform, false);
				history.AddComponent<BoxCollider>();
				Set(info, "m_History", history.AddComponent<UIButton>());
			}
			foreach (var n in new[] { "", "(Clone)" }) PlayerPrefs.SetInt("Tutorial_" + prefab.name + n, 1);	// a player who has seen its tutorial
			GlobalUIController.Instance.ToNextScene(16, null);	// the home's my-room entry
			Until(() => CurrentPage == typeof(MyRoomSceneController));
			return Find<MyRoomSceneController>();
		}

		static List<UIToggle> Toggles(Component parent, int count)
		{
			var toggles = new List<UIToggle>();
			for (int i = 0; i < count; i++)
			{
				var t = new GameObject("Toggle" + i);
				t.transform.SetParent(parent.transform, false);
				toggles.Add(t.AddComponent<UIToggle>());
			}
			return toggles;
		}

		[Fact]
		public void MyRoomOpensWithMyFurniturePlaced()
		{
			BootToHome();
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var placed = Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
			Assert.Equal(12, placed.m_MyFurniture.Id);
		}
	
		[Fact]
		public void APieceTakenFromTheBoxIsPlacedAndSaved()
		{
			BootToHome();
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			room.OnMakeoverButton();
			var box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Until(() => box.m_ItemFurniture.Count == 2 && room.m_BottonFlg);
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == 11).OnClick();	// the boxed piece: its popup
			var popup = room.m_Room.m_FurnitureDataPopup;
			Until(() => Field<bool>(popup, "m_flg"));
			popup.OnPutButton();
			Until(() => room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);	// let go: it stands on the floor
			room.OnOKButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			Assert.NotEqual(0, data.Get_MyFurnitureData(11).Placed_Id);
			Assert.Equal(2, room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true).Length);
			Assert.Empty(data.Save());	// nothing left unsaved
		}

		[Fact]
		public void AFullRoomTakesNoMorePiecesFromTheBox()
		{
			var dir = DataCopy();	// 100 pieces on the floor (the room's limit) and one in the box
			var rows = Enumerable.Range(1, 100).Select(i => "{\"furniture\": {\"id\": " + (100 + i) + ", \"user_id\": 1, \"room_item_id\": 1, \"placed_id\": " + i + ", \"pos_x\": 0, \"pos_y\": 700}}").ToList();
			rows.Add("{\"furniture\": {\"id\": 11, \"user_id\": 1, \"room_item_id\": 1, \"placed_id\": 0}}");
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api/room/item_list.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": [" + string.Join(",", rows) + "]}");
			BootToHome(dataDir: dir);
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			room.OnMakeoverButton();
			var box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Until(() => box.m_ItemFurniture.Count == 101 && room.m_BottonFlg);
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == 11).OnClick();
			var popup = room.m_Room.m_FurnitureDataPopup;
			Until(() => Field<bool>(popup, "m_flg"));
			popup.OnPutButton();
			Run(1);
			Assert.Equal(0, Field<MyRoomDataController>(room, "m_DataCtrl").Get_MyFurnitureData(11).Placed_Id);	// stays in the box
			Assert.Equal(100, room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true).Length);
		}
	}
}
