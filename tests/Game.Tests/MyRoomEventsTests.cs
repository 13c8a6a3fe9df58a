// The myroom and events areas at run time: the coupon screen and its log, the Yahoo sign-in gate, a campaign code, the
// daily board and its popup, a completed catalogue quest, a completed painting, the coupon lineup's states; and my room
// opened from the home: its furniture, pieces placed from the box on the floor and the wall, moved, turned, put back and
// saved (with the rules of where a piece stands, the room's limit and what a save sends), selling through the sold box,
// the privacy option, the nice history, the nices received, a random visit to another room with a nice given, the
// avatar walking and getting on a chair, and the first visit's tutorial.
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
				"{\"type\": 1, \"clear_count\": 3, \"message\": \"デイリー達成！\", \"item_type\": 4, \"amount\": 100}");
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
			BootToHome();
			var cell = new GameObject("NiceCell");
			cell.SetActive(false);
			cell.AddComponent<MyRoomNiceHistoryCellController>();
			Set(Field<Teldanor.UIPrefabReference>(Prefab<CommonScrollListPopupSceneController>(), "m_ListPrefab"), "m_Prefabs", new[] { null, null, null, null, cell });
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);

			room.m_BrowseUI.OnNiceUserButton();	// my room's nice totals
			var info = Field<MyRoomNiceInfoPopup>(room.m_BrowseUI, "m_NiceInfoButton");
			Until(() => info.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(new[] { "3", "1", "4" }, new[] { "m_RecvTotalLike", "m_SendTotalLike", "m_CanSendDayLike" }.Select(n => Field<UILabel>(info, n).text));
			info.OnHistroy();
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

		// my room's scene data (the avatars, the box, the sold box, the layers, the camera, the popups: what its scene holds
		// deeper than the engine's placeholders), then my room opened from the home, or as another screen sends the player
		static MyRoomSceneController MyRoom(bool tutorialSeen = true, MyRoomSceneMoveData moveData = null)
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
			var soldBox = Field<MyRoomSoldBox>(prefab, "m_SoldBox");	// the sold box's cell and its two back buttons
			Field<GameObject>(soldBox, "m_SoldItem").AddComponent<MyRoomSoldItemFurniture>();
			Field<GameObject>(Field<MyRoomSold3RarePopup>(soldBox, "m_Sold3RarePopup"), "m_RareGameObject").AddComponent<MyRoomFurnitureIcon>();	// the rare pieces' icons
			Set(soldBox, "m_BackButton", Enumerable.Range(0, 2).Select(i => { var g = new GameObject("Back" + i); g.transform.SetParent(soldBox.transform, false); return g; }).ToArray());
			FillDeep(prefab);
			var scroll = Field<GameObject>(box, "m_ScrollView");
			if (scroll.GetComponent<UICenterOnChild>() == null) scroll.AddComponent<UICenterOnChild>();
			var category = Field<MyRoomMainCateGory>(box, "m_Select");	// the box's categories and their toggle prefab
			Set(category, "m_IconName", new[] { "all", "fixed", "wall", "floor" });	// all, the room's parts, wall furniture, floor furniture
			Set(category, "m_ToggleGroup", 10);
			var toggle = new GameObject("TogglePrefab");
			toggle.transform.SetParent(category.transform, false);
			toggle.AddComponent<UIToggle>(); toggle.AddComponent<UIButton>(); toggle.AddComponent<MyRoomCateGoryToggle>();
			Set(category, "m_TogglePrefab", toggle);
			Field<GameObject>(category, "m_ScrollView").AddComponent<UIGrid>();
			var sub = Field<MyRoomSubCateGory>(category, "m_SubSelection");	// each category's kinds, "all" first
			Set(sub, "m_ToggleGroup", 20);
			Set(sub, "m_IconName0", new[] { "all", "wallpaper", "floor", "door", "window" });
			Set(sub, "m_IconName1", new[] { "all", "tapestry", "clock", "light" });
			Set(sub, "m_IconName2", new[] { "all", "table", "chair", "bed" });
			Set(sub, "m_TogglePrefab", toggle);
			Field<GameObject>(sub, "m_ScrollView").AddComponent<UIGrid>();
			Field<GameObject>(sub, "m_ScrollView").AddComponent<UICenterOnChild>();
			var pager = new GameObject("Pager");	// the box's page counter
			pager.transform.SetParent(box.transform, false);
			Set(box, "m_PagerController", pager.AddComponent<TextPagerController>());
			FillDeep(prefab);
			var room = Field<MyRoomRoomController>(prefab, "m_Room");	// the floor, wall, mat and window layers the furniture goes on
			if (room.m_FixingFurnitureCreater.GetComponent<UIWidget>() == null) room.m_FixingFurnitureCreater.gameObject.AddComponent<UISprite>();	// the dragged icon
			var floor = room.m_FloorDepthCtrl.gameObject;	// the floor's layer: its pieces and the avatar walking among them; the wall's and the mats' keep their order
			var layers = new GameObject[5];
			foreach (var i in new[] { 0, 4 }) { layers[i] = new GameObject("Layer" + i); layers[i].transform.SetParent(room.transform, false); }
			layers[1] = floor; layers[2] = room.m_WallDepthCtrl.gameObject; layers[3] = room.m_MatDepthCtrl.gameObject;
			room.m_FurnitureParent = layers;
			var camera = new GameObject("UICamera").AddComponent<Camera>();	// the screen's camera: one unit a pixel
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			Set(room, "m_Camera", camera);
			Set(room, "m_MoveButton", Enumerable.Range(0, 4).Select(i => { var g = new GameObject("Arrow" + i); g.transform.SetParent(room.transform, false); g.AddComponent<BoxCollider>(); return g.AddComponent<MyRoomScaleArrow>(); }).ToArray());	// left, right, up, down
			var chara = Field<MyRoomCharaController>(prefab, "m_Chara");
			chara.transform.SetParent(floor.transform, false);
			chara.gameObject.AddComponent<UIWidget>().SetDimensions(200, 300);	// the avatar's frame
			chara.gameObject.AddComponent<MyRoomFloorDepthItemController>();
			var caretaker = Field<MyRoomNpcCaretaker>(prefab, "m_Caretaker");	// the room's owner, on the floor too
			caretaker.transform.SetParent(floor.transform, false);
			caretaker.gameObject.AddComponent<UIWidget>().SetDimensions(200, 300);
			foreach (var a in prefab.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			foreach (var a in prefab.GetComponentsInChildren<CharacterAnimeController>(true))	// the avatars' motions, each ending in its finish event
			{
				a.charaObj = a.gameObject;
				var motions = a.GetComponent<Animation>() ?? a.gameObject.AddComponent<Animation>();
				foreach (var name in new[] { "ResetAnime", "JumpAnime", "PresentAnime", "DanceAnime", "WaiwaiAnime", "HappyAnime", "SneezeAnime", "EheheAnime", "SleepAnime", "BothHandSwingAnime", "HelloAnime", "ShockAnime" })
				{
					var clip = new AnimationClip { name = name, length = 0.5f };
					clip.AddEvent(new AnimationEvent { functionName = "OnFinishAnime", time = 0.5f });
					motions.AddClip(clip, name);
				}
			}
			foreach (var i in prefab.GetComponentsInChildren<CharaInfo>(true))
				if (i.GetComponent<Teldanor.AnimationHelper>() == null) i.gameObject.AddComponent<Teldanor.AnimationHelper>();	// the balloons' animations
			Set(Field<MyRoomOptionPopup>(prefab, "m_OptionPopup"), "m_SecurityToggle", Toggles(Field<MyRoomOptionPopup>(prefab, "m_OptionPopup"), 3));
			Field<MyRoomOptionPopup>(prefab, "m_OptionPopup").gameObject.SetActive(false);	// the popups: hidden until shown
			foreach (var nice in prefab.GetComponentsInChildren<MyRoomNicePopup>(true)) nice.gameObject.SetActive(false);
			Field<MyRoomSoldBoxOpenPopup>(prefab, "m_SoldBoxOpenPopup").gameObject.SetActive(false);
			box.m_SortPopup.gameObject.SetActive(false);
			foreach (var popup in soldBox.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c is MyRoomSoldPopup || c is MyRoomSold3RarePopup)) popup.gameObject.SetActive(false);
			Set(box.m_SortPopup, "m_SortToggle", Toggles(box.m_SortPopup, 4));	// by id, placing, rarity, price
			Set(box.m_SortPopup, "m_AscDesToggle", Toggles(box.m_SortPopup, 2));
			foreach (var info in prefab.GetComponentsInChildren<MyRoomNiceInfoPopup>(true))	// the history button's collider
			{
				var history = new GameObject("History");
				history.transform.SetParent(info.transform, false);
				history.AddComponent<BoxCollider>();
				Set(info, "m_History", history.AddComponent<UIButton>());
				info.gameObject.SetActive(false);	// hidden until its button
			}
			if (tutorialSeen) foreach (var n in new[] { "", "(Clone)" }) PlayerPrefs.SetInt("Tutorial_" + prefab.name + n, 1);	// a player who has seen its tutorial
			if (moveData == null) GlobalUIController.Instance.ToNextScene(16, null);	// the home's my-room entry
			else NavigationHelper.Instance.Navigate(typeof(MyRoomSceneController), moveData);	// as another screen sends the player there
			Until(() => CurrentPage == typeof(MyRoomSceneController));
			return Find<MyRoomSceneController>();
		}

		// my room's item list served from a test's own data folder: the pieces' rows
		static void Items(string dir, params string[] rows)
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api/room/item_list.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": [" + string.Join(",", rows) + "]}");
		}

		static string Piece(int id, int kind, int placed = 0, int x = 0, int y = 0)
		{
			return "{\"furniture\": {\"id\": " + id + ", \"user_id\": 1, \"room_item_id\": " + kind + ", \"placed_id\": " + placed + ", \"pos_x\": " + x + ", \"pos_y\": " + y + "}}";
		}

		// my room opened and in makeover with its box filled
		static MyRoomItemBoxController Makeover(MyRoomSceneController room, int pieces)
		{
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			room.OnMakeoverButton();
			var box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Until(() => box.m_ItemFurniture.Count == pieces && room.m_BottonFlg);
			return box;
		}

		// a boxed piece tapped, and its popup's put button
		static void PutFromBox(MyRoomSceneController room, MyRoomItemBoxController box, int id)
		{
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == id).OnClick();
			var popup = room.m_Room.m_FurnitureDataPopup;
			Until(() => Field<bool>(popup, "m_flg"));
			popup.OnPutButton();
		}

		// the finger over a point of the floor (in the floor's own place)
		static void PointAt(MyRoomSceneController room, float x, float y)
		{
			Input.mousePosition = Field<Camera>(room.m_Room, "m_Camera").WorldToScreenPoint(room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.FLOOR_FURNITURE].transform.TransformPoint(new Vector3(x, y, 0)));
		}

		// from my room, the random visit button: another player's room, loaded
		static MyRoomSceneController VisitRandomRoom(MyRoomSceneController mine)
		{
			mine.m_BrowseUI.OnRandomRoomButton();
			MyRoomSceneController room = null;
			Until(() => (room = Find<MyRoomSceneController>()) != mine && room != null && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			return room;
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
			Assert.Equal(new[] { "テーブル", "10" }, new[] { Field<UILabel>(popup, "m_NameLabel").text, Field<UILabel>(popup, "m_PriceLabel").text });	// the piece's card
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

		[Fact]
		public void AWallPieceAndARugFromTheBoxGoOnTheWallAndTheFloorAndAreSaved()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(71, 7));	// a table on the floor; a wall clock and a rug in the box
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 3);
			PutFromBox(room, box, 21);
			Until(() => Find<MyRoomOnWallFurniture>() != null && room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			PutFromBox(room, box, 71);
			Until(() => Find<MyRoomOnMat>() != null && room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			room.OnOKButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var clock = Assert.Single(room.GetComponentsInChildren<MyRoomOnWallFurniture>(true));
			Assert.Same(room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.WALL_FURNITURE].transform, clock.transform.parent);
			var rug = Assert.Single(room.GetComponentsInChildren<MyRoomOnMat>(true));
			Assert.Same(room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.MAT].transform, rug.transform.parent);	// under the floor's furniture
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			var saved = data.Get_MyFurnitureData(21);
			Assert.Equal(new[] { 2, 1 }, new[] { saved.Placed_Id, saved.Depth });	// the room's second piece, the wall's first
			Assert.InRange(saved.Pos_Y, -MyRoomSceneController.ROOM_BOUNDARY_Y, -MyRoomSceneController.ROOM_CEILING_Y);	// on the wall
			saved = data.Get_MyFurnitureData(71);
			Assert.Equal(new[] { 3, 1 }, new[] { saved.Placed_Id, saved.Depth });
			Assert.InRange(saved.Pos_Y, -MyRoomSceneController.ROOM_BOTTOM_Y, -MyRoomSceneController.ROOM_BOUNDARY_Y);	// on the floor
		}

		[Fact]
		public void APlacedPieceTappedInMakeoverIsTurnedThenPutBackInTheBox()
		{
			BootToHome();
			var room = MyRoom();
			Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();	// the placed table (it can turn)
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			table.OnClick();
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			menu.RotationButtonClick();
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(1, table.m_MyFurniture.Rot);
			Assert.True(table.transform.localScale.x < 0);	// drawn mirrored

			table.OnClick();
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			menu.DeleteButtonClick();
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Empty(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
			room.OnOKButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var saved = Field<MyRoomDataController>(room, "m_DataCtrl").Get_MyFurnitureData(12);
			Assert.Equal(new[] { 0, 1 }, new[] { saved.Placed_Id, saved.Rot });	// in the box, turned
			Assert.Empty(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
		}

		[Fact]
		public void ABoxedPieceSoldThroughTheSoldBoxLeavesForItsPrice()
		{
			BootToHome();
			var room = MyRoom();
			var box = Makeover(room, 2);
			Assert.Equal("2/50", Field<UILabel>(box, "m_HaveNum").text);	// pieces owned of the player's capacity
			room.OnSoldButton();
			var sold = Field<MyRoomSoldBox>(room, "m_SoldBox");
			Run(0.5f);	// the sold box slides in
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && sold.IsShow && room.m_BottonFlg);
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == 12).OnClick();	// the placed table: not for sale
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == 11).OnClick();
			Assert.Equal(1, sold.NumberOfSoldItem);
			Assert.Equal(10, sold.SoldCoinController.Coin);

			sold.SaleButtonClicked();
			var popup = Field<MyRoomSoldPopup>(sold, "m_SoldPopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal("1個のアイテムを\n売却してもよろしいですか？", Field<UILabel>(popup, "_msgLabel").text);
			popup.SoldButtonClick();
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			Until(() => data.Get_MyFurnitureData(11) == null && box.m_ItemFurniture.Count == 1 && room.m_BottonFlg);
			Assert.Equal(12, box.m_ItemFurniture.Single().m_MyData.Id);
			Assert.Equal(1010, SystemManager.Instance.CurrentProfile.BasicInfo.Coin);
			Assert.Equal(0, sold.NumberOfSoldItem);
			Assert.Equal("1/50", Field<UILabel>(box, "m_HaveNum").text);
		}

		[Fact]
		public void TheRoomOptionPopupKeepsThePrivacyChosenOnlyWhenDone()
		{
			BootToHome();
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var option = Field<MyRoomOptionPopup>(room, "m_OptionPopup");
			var toggles = Field<List<UIToggle>>(option, "m_SecurityToggle");
			var roomData = Field<Solnelix.Models.MyRoomData>(room, "m_RoomData");
			Action choose = () =>
			{
				room.OnOptionButton();
				Until(() => Field<UIButton>(option, "m_DoButton").enabled);
				Assert.True(toggles[roomData.Security].value);	// the room's privacy as saved
				toggles[roomData.Security].value = false;
				toggles[(int)Solnelix.Models.MyRoomSecurityType.FriendOnly].value = true;
				option.SetSecurityOrder();	// the toggles' change handler
			};

			choose();
			option.OnBackButton();	// backed out: nothing changes
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			Assert.Equal((int)Solnelix.Models.MyRoomSecurityType.Public, roomData.Security);
			Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.value));

			choose();
			option.OnDoButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg && !option.gameObject.activeSelf);
			Assert.Equal((int)Solnelix.Models.MyRoomSecurityType.FriendOnly, roomData.Security);
		}

		[Fact]
		public void ARandomVisitShowsAnotherPlayersRoomWhereANiceIsGiven()
		{
			BootToHome();
			var mine = MyRoom();
			Until(() => mine.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && mine.m_BottonFlg);
			var room = VisitRandomRoom(mine);
			Assert.False(room.m_IsMyRoom);
			var ui = room.m_BrowseUI;
			Assert.Equal("検索Dさんの部屋", Field<UILabel>(ui, "m_RoomMasterNameLabel").text);
			Assert.Equal(51, Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true)).m_MyFurniture.Id);	// the visited player's table
			Assert.Equal(52, Assert.Single(room.GetComponentsInChildren<MyRoomOnWallFurniture>(true)).m_MyFurniture.Id);	// and clock
			Assert.Equal("7", Field<UILabel>(ui, "m_TotalNiceLabel").text);
			var nice = Field<UIButton>(ui, "m_NiceButton");
			Assert.True(nice.gameObject.activeSelf);	// not yet given today

			ui.OnNiceButton();
			var popup = Field<MyRoomNicePopup>(ui, "m_NicePopup");
			Until(() => popup.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(Solnelix.SR.MyRoomLikeSendTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.MyRoomLikeSendMsg("検索D", 10, 4, 3), Field<UILabel>(popup, "m_Messeage").text);	// 10 friend points; 3 more today
			Assert.Equal("8", Field<UILabel>(ui, "m_TotalNiceLabel").text);
			popup.Hide();
			Until(() => !popup.gameObject.activeSelf && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE);
			Assert.Equal(MYROOM_ACTION.IMPORTANT_ACTION, room.m_Chara.m_Mode);	// my avatar's present motion
			Until(() => !nice.gameObject.activeSelf, 2f);	// one nice a room
			Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT, 3f);	// and free to walk again
			Assert.Equal("検索Dさんの部屋です。いいね！を贈ろう！", Field<UILabel>(GlobalUIController.Instance, "m_Marquee").text);	// the others' room footer
			Assert.True(GlobalUIController.Instance.EnableBackKey);
			Assert.Equal(10, SystemManager.Instance.CurrentProfile.BasicInfo.FriendPoint);
		}

		[Fact]
		public void MyRoomsFirstVisitShowsItsTutorialOnce()
		{
			BootToHome();
			FillDeep(Prefab<TutorialPopupController>());	// the story panels' labels
			var room = MyRoom(tutorialSeen: false);
			Until(() => Find<TutorialPopupController>() != null);
			Assert.Equal(MyRoomSceneController.MyRoomMode.POPUP, room.m_Mode);
			Run(1);
			Assert.Contains(Find<TutorialPopupController>().GetComponentsInChildren<StoryPage>(true), p => Field<UILabel>(p, "m_Message").text == "ここはマイルーム！家具をかざって自分だけの部屋をつくろう。");
			Find<TutorialPopupController>().OnBackTap();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			Assert.Null(Find<TutorialPopupController>());

			room.m_BrowseUI.OnMyRoomButton();	// back into my room: no tutorial
			MyRoomSceneController again = null;
			Until(() => (again = Find<MyRoomSceneController>()) != room && again != null && again.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && again.m_BottonFlg);
			Assert.Null(Find<TutorialPopupController>());
		}

		[Fact]
		public void TappingTheFloorWalksTheAvatarThereStepByStep()
		{
			BootToHome();
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var chara = room.m_Chara;
			var start = chara.transform.localPosition;
			PointAt(room, 300, -800);
			room.m_Room.m_FloorCtrl.OnClick();	// a tap on the floor
			Assert.Equal(MYROOM_ACTION.MOVE, chara.m_Mode);
			Assert.False(room.m_BottonFlg);	// the buttons wait for the walk
			Run(0.1f);
			var step = chara.transform.localPosition;
			Assert.InRange(Vector3.Distance(start, step), 1f, 6 * MyRoomCharaController.SPEED + 1);	// a few steps a frame's worth
			Until(() => chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			Assert.Equal(new Vector3(300, -800 + 150, 0), chara.transform.localPosition);	// its feet on the tapped spot

			PointAt(room, -740, -100);	// a tap up on the wall: as far as the floor goes
			room.m_Room.m_FloorCtrl.OnClick();
			Until(() => chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			Assert.Equal(new Vector3(-750 + 100 + 30, -400 + 150 - 30, 0), chara.transform.localPosition);
		}

		[Fact]
		public void NicesReceivedSinceTheLastVisitAreRewardedInTheNicePopup()
		{
			var dir = DataCopy();	// 3 new nices, 2 of them with 5 friend points each (the day's reward limit reached)
			var user = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "api/like/receive.json")))["result"]["user"];
			user["friend_point"] = 10;
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api/like/receive.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": {\"receive_count\": 3, \"like_receive_rewards\": ["
				+ "{\"sender_id\": 2, \"item_type\": 5, \"item_id\": 0, \"amount\": 5, \"item_para\": 0}, {\"sender_id\": 3, \"item_type\": 5, \"item_id\": 0, \"amount\": 5, \"item_para\": 0}], \"user\": " + user + "}}");
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var popup = Field<MyRoomNicePopup>(room.m_BrowseUI, "m_NicePopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal(Solnelix.SR.MyRoomLikeReceiveTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.MyRoomLikeReceiveMsg(2, 10, 4, 4), Field<UILabel>(popup, "m_Messeage").text);	// 2 nices gave 10 friend points; 4 to give today
			Assert.True(Field<UISprite>(popup, "m_Icon").gameObject.activeSelf);
			Assert.Equal(10, SystemManager.Instance.CurrentProfile.BasicInfo.FriendPoint);

			popup.Hide();	// then the one beyond the reward
			Until(() => popup.gameObject.activeSelf && Field<UILabel>(popup, "m_Messeage").text == Solnelix.SR.MyRoomLikeReceiveMsgButItem(1));
			popup.Hide();
			Until(() => !popup.gameObject.activeSelf && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
		}

		[Fact]
		public void APlacedPieceDraggedOntoTheWallLandsAtTheFloorsEdgeAndOntoTheBoxGoesBack()
		{
			BootToHome();
			var room = MyRoom();
			Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();
			var puter = room.m_Room.m_IsPuter;
			PointAt(room, table.transform.localPosition.x, table.transform.localPosition.y);	// the finger on the table
			Input.mouseHeld = true;
			table.OnPress(true);
			table.OnDrag(new Vector2(0, 10));	// lifted
			Assert.Same(room.m_Room.m_MoveoverPanel.transform, table.transform.parent);
			PointAt(room, 300, -900);
			Run(0.1f);
			Assert.Equal(OnFurnitureState.MOVE_OKAREA, puter.m_Mode);	// over the floor
			Assert.Equal("set_mark_ok", Field<UISprite>(puter, "m_Sprite").spriteName);
			PointAt(room, 300, -200);
			Run(0.1f);
			Assert.Equal(OnFurnitureState.MOVE_BUTAREA, puter.m_Mode);	// over the wall: no place for a table
			Assert.Equal("set_mark_no", Field<UISprite>(puter, "m_Sprite").spriteName);

			Input.mouseHeld = false;	// let go
			table.OnPress(false);
			Until(() => puter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			Assert.Same(room.m_Room.m_FurnitureParent[1].transform, table.transform.parent);
			Assert.True(Vector3.Distance(new Vector3(300, -MyRoomSceneController.ROOM_BOUNDARY_Y, 0), table.transform.localPosition) < 0.01f);	// the nearest place on the floor
			room.OnOKButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var saved = Field<MyRoomDataController>(room, "m_DataCtrl").Get_MyFurnitureData(12);
			Assert.Equal(new[] { 300, -400 }, new[] { saved.Pos_X, saved.Pos_Y });

			var box = Makeover(room, 2);	// lifted again and let go over the item box below the room: back in the box
			table = Find<MyRoomOnFloorFurniture>();
			PointAt(room, 300, -400);
			Input.mouseHeld = true;
			table.OnPress(true);
			table.OnDrag(new Vector2(0, -10));
			PointAt(room, 300, -1150);
			Run(0.1f);
			Assert.Equal("set_mark_return", Field<UISprite>(puter, "m_Sprite").spriteName);
			Input.mouseHeld = false;
			table.OnPress(false);
			Until(() => puter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			Assert.Empty(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
			Assert.Equal(0, saved.Placed_Id);
			Assert.Equal("0/100", Field<UILabel>(room, "m_Residue").text);
		}

		[Fact]
		public void WallPiecesHangSideBySideCountTowardTheRoomAndComeOffOneByOne()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(22, 2));	// a table on the floor, two wall clocks in the box
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 3);
			var residue = Field<UILabel>(room, "m_Residue");
			Assert.Equal("1/100", residue.text);
			foreach (var id in new[] { 21, 22 })
			{
				PutFromBox(room, box, id);
				Until(() => room.GetComponentsInChildren<MyRoomOnWallFurniture>(true).Any(c => c.m_MyFurniture.Id == id) && room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			}
			Assert.Equal(2, room.GetComponentsInChildren<MyRoomOnWallFurniture>(true).Length);	// not one of a kind: both hang
			Assert.Equal("3/100", residue.text);
			Func<int, MyRoomOnWallFurniture> clock = id => room.GetComponentsInChildren<MyRoomOnWallFurniture>(true).Single(c => c.m_MyFurniture.Id == id);
			Assert.True(clock(22).GetComponent<UISprite>().depth > clock(21).GetComponent<UISprite>().depth);	// the last hung in front
			Assert.Equal(new[] { 2, 1 }, new[] { clock(21).m_MyFurniture.Depth, clock(22).m_MyFurniture.Depth });

			var first = clock(21);
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			first.OnClick();
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.False(Field<UIButton>(menu, "m_RotationButton").enabled);	// a clock does not turn
			menu.DeleteButtonClick();
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(22, Assert.Single(room.GetComponentsInChildren<MyRoomOnWallFurniture>(true)).m_MyFurniture.Id);
			Assert.Equal("2/100", residue.text);
			Assert.Equal(0, Field<MyRoomDataController>(room, "m_DataCtrl").Get_MyFurnitureData(21).Placed_Id);
		}

		[Fact]
		public void TheAvatarWalksToAChairSitsOnItAndGetsOffAtATap()
		{
			var dir = DataCopy();
			Items(dir, Piece(31, 3, 1, -300, -700));	// a chair on the floor (its seat reached from 50 below it)
			BootToHome(dataDir: dir);
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var chair = Find<MyRoomOnFloorFurniture>();
			var ride = chair.GetComponent<MyRoomRoomItemActionRide>();
			var chara = room.m_Chara;
			ride.OnPress(true);	// a tap on the chair
			ride.OnPress(false);
			Assert.Equal(MYROOM_ACTION.MOVE, chara.m_Mode);
			Until(() => chara.m_Mode == MYROOM_ACTION.ROOMITEMACTION_WAIT && room.m_BottonFlg);	// walked there, jumped on: sitting
			Assert.Same(chair.transform, chara.transform.parent);
			Assert.True(Vector3.Distance(new Vector3(0, 150, 0), chara.transform.localPosition) < 0.01f);
			Assert.False(ride.m_Flg);	// taken

			PointAt(room, 200, -800);
			room.m_Room.m_FloorCtrl.OnClick();	// a tap elsewhere: off the chair
			Until(() => chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			Assert.Same(room.m_Room.m_FloorDepthCtrl.transform, chara.transform.parent);
			Assert.True(ride.m_Flg);	// free again
			Assert.True(Vector3.Distance(new Vector3(-300, -750 + 150, 0), chara.transform.localPosition) < 0.01f);	// stepped down where it got on
		}

		[Fact]
		public void ARandomVisitThatFindsOnlyMyOwnRoomSaysSoAndStays()
		{
			var dir = DataCopy();
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api/room/random_visit.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": {\"target_user_id\": 1}}");	// me
			BootToHome(dataDir: dir);
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			room.m_BrowseUI.OnFriendRandomRoomButton();
			Until(() => Find<CommonPopupController>() != null && room.m_BottonFlg, 5f);
			Assert.Equal("おでかけ先がありませんでした", Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Assert.Same(room, Find<MyRoomSceneController>());
			Assert.True(room.m_IsMyRoom);
		}

		[Fact]
		public void ACategoryChosenInTheBoxShowsOnlyItsPieces()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(31, 3));	// a table (placed) and a chair: floor furniture; a clock: wall furniture
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 3);
			var tabs = Field<GameObject>(Field<MyRoomMainCateGory>(box, "m_Select"), "m_ScrollView").GetComponentsInChildren<UIToggle>(true);
			Assert.Equal(4, tabs.Length);
			tabs[2].SendMessage("OnClick");	// a tap on "wall furniture"
			Until(() => box.m_ItemFurniture.Count == 1 && room.m_BottonFlg);
			Assert.Equal(21, box.m_ItemFurniture.Single().m_MyData.Id);
			tabs[3].SendMessage("OnClick");	// "floor furniture"
			Until(() => box.m_ItemFurniture.Count == 2 && room.m_BottonFlg);
			Assert.Equal(new[] { 12, 31 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id).OrderBy(i => i));
			tabs[1].SendMessage("OnClick");	// the room's parts: none in the box
			Until(() => box.m_ItemFurniture.Count == 0 && room.m_BottonFlg);
			tabs[0].SendMessage("OnClick");	// all again
			Until(() => box.m_ItemFurniture.Count == 3 && room.m_BottonFlg);
		}

		[Fact]
		public void SellingAfterAMoveSavesFirstAndARarePieceIsConfirmedTwice()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(41, 4));	// a table on the floor, a piano (rarity 3) in the box
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			table.OnClick();
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			menu.RotationButtonClick();	// a change not yet saved
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);

			room.OnSoldButton();
			var save = Field<MyRoomSoldBoxOpenPopup>(room, "m_SoldBoxOpenPopup");
			Assert.True(save.gameObject.activeSelf);	// save first?
			Assert.NotEqual(MyRoomSceneController.MyRoomMode.SOLD, room.m_Mode);
			save.OkButtonClick();
			var sold = Field<MyRoomSoldBox>(room, "m_SoldBox");
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && sold.IsShow);
			Run(0.5f);
			Until(() => room.m_BottonFlg);
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			Assert.Empty(data.Save());	// the turn was saved
			Assert.Equal(1, data.Get_MyFurnitureData(12).Rot);

			box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Until(() => box.m_ItemFurniture.Count == 2);
			box.m_ItemFurniture.Single(i => i.m_MyData.Id == 41).OnClick();
			sold.SaleButtonClicked();
			var rare = Field<MyRoomSold3RarePopup>(sold, "m_Sold3RarePopup");
			Assert.True(rare.gameObject.activeSelf);	// a rare piece: shown once more
			Assert.Single(Field<UIGrid>(rare, "m_ItemGrid").GetComponentsInChildren<MyRoomFurnitureIcon>(true));
			rare.SoldButtonClick();
			var popup = Field<MyRoomSoldPopup>(sold, "m_SoldPopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal("300", Field<UILabel>(Field<SoldMoneyController>(popup, "_soldMonyController"), "_moneyLabel").text);
			popup.SoldButtonClick();
			Until(() => data.Get_MyFurnitureData(41) == null && room.m_BottonFlg);
		}

		[Fact]
		public void TheRoomZoomedInMakeoverIsPannedByItsArrowsUpToItsEdge()
		{
			BootToHome();
			var room = MyRoom();
			Makeover(room, 2);
			var set = room.m_Room;
			var arrows = Field<MyRoomScaleArrow[]>(set, "m_MoveButton");
			Assert.Equal(0.42f, set.transform.localScale.x, 3);	// the whole room in view
			Assert.All(arrows, a => Assert.False(a.gameObject.activeSelf));
			set.m_ScaleSlider.value = 1;
			set.SetScale();	// the slider's change handler
			Assert.Equal(1f, set.transform.localScale.x, 3);
			Assert.All(arrows, a => Assert.True(a.gameObject.activeSelf));

			arrows[1].OnPress(true);	// held on the right arrow
			Run(0.2f);
			var x = set.transform.localPosition.x;
			Assert.True(x > 0);
			Run(3);
			Assert.Equal(430f, set.transform.localPosition.x, 3);	// as far as the room goes
			Assert.False(arrows[1].GetComponent<BoxCollider>().enabled);
			arrows[1].OnPress(false);
			Assert.True(room.m_BottonFlg);

			set.m_ScaleSlider.value = 0;
			set.SetScale();
			Assert.All(arrows, a => Assert.False(a.gameObject.activeSelf));
		}

		[Fact]
		public void InAnotherPlayersRoomItsOwnerFollowsMyAvatar()
		{
			BootToHome();
			var mine = MyRoom();
			Until(() => mine.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && mine.m_BottonFlg);
			Assert.False(mine.m_Caretaker.gameObject.activeSelf);	// nobody else in my own room
			var room = VisitRandomRoom(mine);
			var owner = room.m_Caretaker;
			Assert.True(owner.gameObject.activeInHierarchy);
			Assert.Equal("検索D", Field<UILabel>(Field<CharaInfo>(owner, "m_Info"), "_name").text);

			PointAt(room, 600, -900);	// my avatar walks off to a corner
			room.m_Room.m_FloorCtrl.OnClick();
			Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			var beside = room.m_Chara.transform.localPosition + new Vector3(-160, 0, 0);	// on its left, the side it came from
			Until(() => Vector3.Distance(owner.transform.localPosition, beside) < 10, 10);
		}

		[Fact]
		public void TheBoxSortedByPriceDescendingStaysSoOnTheNextVisit()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(31, 3), Piece(41, 4));	// prices 10, 20, 15, 300
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 4);
			var sort = box.m_SortPopup;
			Assert.Equal(new[] { 12, 21, 31, 41 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id));	// by id at first
			box.ShowSortPopup();
			Until(() => Field<UIButton>(sort, "m_DoButton").enabled);
			var by = Field<List<UIToggle>>(sort, "m_SortToggle");
			var way = Field<List<UIToggle>>(sort, "m_AscDesToggle");
			Assert.True(by[0].value && way[0].value);	// id, ascending
			by[0].value = false; by[3].value = true;	// price
			sort.SetSortOrder();
			way[0].value = false; way[1].value = true;	// descending
			sort.SetAscDesOrder();
			sort.OnDoButton();
			Until(() => box.m_ItemFurniture.Count == 4 && room.m_BottonFlg && !sort.gameObject.activeSelf);
			Assert.Equal(new[] { 41, 21, 31, 12 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id));

			room.OnCloseButton();	// out of makeover and back into my room
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			room.m_BrowseUI.OnMyRoomButton();
			MyRoomSceneController again = null;
			Until(() => (again = Find<MyRoomSceneController>()) != room && again != null);
			box = Makeover(again, 4);
			Assert.Equal(new[] { 41, 21, 31, 12 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id));	// the choice kept
		}

		[Fact]
		public void ARoomGivenANiceAlreadyTodayOffersNoNiceButton()
		{
			var dir = DataCopy();
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api/like/is_send.json"), "{\"error_code\": 0, \"timestamp\": 1500000000, \"result\": {\"send_max_a_day\": 5, \"today_send\": 2, \"status\": 1, \"target_receive_like\": \"8\"}}");
			BootToHome(dataDir: dir);
			var mine = MyRoom();
			Until(() => mine.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && mine.m_BottonFlg);
			var room = VisitRandomRoom(mine);
			var ui = room.m_BrowseUI;
			Until(() => Field<UILabel>(ui, "m_TotalNiceLabel").text == "8");
			Assert.False(Field<UIButton>(ui, "m_NiceButton").gameObject.activeSelf);
		}

		[Fact]
		public void AWindowFromTheBoxTakesThePlaceOfTheRoomsWindow()
		{
			var dir = DataCopy();
			Items(dir, Piece(61, 5, 114), Piece(62, 6));	// window A in the room's window place, window B in the box
			BootToHome(dataDir: dir);
			var room = MyRoom();
			var box = Makeover(room, 2);
			var windows = room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.WINDOW];
			Func<int[]> shown = () => windows.GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true).Select(w => w.m_MyFurniture.Id).ToArray();
			Assert.Equal(new[] { 61, 61 }, shown());	// one window, drawn in both frames
			PointAt(room, 0, -200);	// the finger over the wall
			PutFromBox(room, box, 62);	// its icon follows the finger, let go there
			Until(() => shown().SequenceEqual(new[] { 62, 62 }) && room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			Assert.Equal(0, data.Get_MyFurnitureData(61).Placed_Id);	// back in the box
			Assert.Equal(114, data.Get_MyFurnitureData(62).Placed_Id);
			Assert.Equal(new[] { -350f, 0f }, windows.GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true).Select(w => w.transform.localPosition.x));
			Assert.Equal("0/100", Field<UILabel>(room, "m_Residue").text);	// the room's parts take none of the 100 places
			room.OnOKButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			Assert.Equal(new[] { 62, 62 }, shown());
		}

		[Fact]
		public void MakeoverClosedWithoutSavingPutsTheRoomBackAsSaved()
		{
			BootToHome();
			var room = MyRoom();
			var box = Makeover(room, 2);
			PutFromBox(room, box, 11);	// the boxed table into the room
			Until(() => room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg && room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true).Length == 2);
			Assert.True(room.m_IsMoveover);
			room.OnCloseButton();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			Assert.Equal(12, Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true)).m_MyFurniture.Id);
			var data = Field<MyRoomDataController>(room, "m_DataCtrl");
			Assert.Equal(0, data.Get_MyFurnitureData(11).Placed_Id);
			Assert.Empty(data.Save());
			Assert.Equal("1/100", Field<UILabel>(room, "m_Residue").text);
		}

		[Fact]
		public void SentFromAnotherScreenToSellMyRoomOpensOnTheSoldBoxAndItsBackButtonReturns()
		{
			BootToHome();
			var room = MyRoom(moveData: new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo, typeof(ZendeTra.TopSceneController), null));	// as the shop's "room items full" popup does
			var sold = Field<MyRoomSoldBox>(room, "m_SoldBox");
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && sold.IsShow);
			Run(0.5f);
			Until(() => room.m_BottonFlg);
			var back = Field<GameObject[]>(sold, "m_BackButton");
			Assert.False(back[0].activeSelf);	// the back button that leaves my room
			Assert.True(back[1].activeSelf);
			sold.OnCloseTap();
			Until(() => CurrentPage == typeof(ZendeTra.TopSceneController));
		}

		[Fact]
		public void TheAvatarIsDrawnOverAPieceItStandsBeforeAndUnderOneItStandsBehind()
		{
			var dir = DataCopy();
			Items(dir, Piece(31, 3, 1, -300, -700));	// a chair, its feet at -750
			BootToHome(dataDir: dir);
			var room = MyRoom();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			var chair = Find<MyRoomOnFloorFurniture>().GetComponent<UISprite>();
			var avatar = room.m_Chara.GetComponent<UIWidget>();
			foreach (var feet in new[] { -900, -600 })
			{
				PointAt(room, -250, feet);
				room.m_Room.m_FloorCtrl.OnClick();
				Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
				Run(0.1f);
				Assert.Equal(feet < -750, avatar.depth > chair.depth);	// nearer the front: drawn over it
			}
		}
	}
}
