// Scene data of the my room and events area: my room's scene, the coupon, campaign, museum and catalogue quest screens,
// the tutorial, announce and monthly bonus popups. See SceneData.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void MyRoomEvents()
		{
			MyRoomScene();
			CouponScene();
			CampaignScene();
			MuseumScene();
			CatalogueScene();
			// the monthly board popup's table of the day's missions: its cell
			Link(Field<TaskTableView>(Page<ZendeTra.MonthlyBonusPopupController>(), "_taskTableViewController"), "_prefabTableViewCell", Prefab("TaskCell", typeof(TaskCellController)));
			// the campaign announce popup: its table with the message and two lists of prize cells
			var table = Field<CampaignAnnouncePopupTable>(Page<CampaignAnnouncePopupController>(), "m_Table");
			Fill(table.gameObject, 2);
			var prize = Shelved("AnnounceCell", typeof(AnnounceCell));
			Fill(prize, 3);
			foreach (var name in new[] { "m_List1", "m_List2" })
			{
				var list = Field<CampaignAnnouncePopupList>(table, name);
				list.gameObject.AddComponent<UIGrid>();
				Cells(list, prize);
			}
			// the popups' buttons: the announce's two, the monthly board's close, the got item's OK and the painting reward's yes
			foreach (var b in new[] { "1", "2" }) Tap(NewChild(Field<GameObject>(Page<CampaignAnnouncePopupController>(), "m_Base").transform, "Button" + b), Page<CampaignAnnouncePopupController>(), "OnClickButton" + b);
			Tap(NewChild(Page<ZendeTra.MonthlyBonusPopupController>(), "CloseButton"), Page<ZendeTra.MonthlyBonusPopupController>(), "OnCloseTap");
			Tap(NewChild(Page<ZendeTra.SimpleGetItemPopup>(), "OkButton"), Page<ZendeTra.SimpleGetItemPopup>(), "OnOkTap");
			Tap(NewChild(Page<GetItemPopupController>(), "YesButton"), Page<GetItemPopupController>(), "OnYesTap");
			// the campaign tweet popup: the typed tweet shows in its memo label; its OK and cancel
			var tweet = Page<TweetPopupController>();
			Tap(NewChild(tweet, "OkButton"), tweet, "OnOkTap");
			Tap(NewChild(tweet, "NoButton"), tweet, "OnNoTap");
			InputOn(Field<UIInput>(tweet, "m_Input"), Field<UILabel>(tweet, "m_MemoLabel"));
			// the campaign code popup's OK button (it takes no tap while the code is empty)
			var code = Page<CodeInputPopupController>();
			Field<UIButton>(code, "m_OKButton").onClick.Add(new EventDelegate(code, "OnClickOK"));
			// the tutorial popup's story: the text and picture panels, each with its page and the page's pager
			Fill(Page<TutorialPopupController>().gameObject, 5);
			foreach (var story in Page<TutorialPopupController>().GetComponentsInChildren<StoryPage>(true))
			{
				Tap(Field<UIButton>(story, "m_Next").gameObject, story, "OnClickNext");
				Tap(Field<UIButton>(story, "m_Close").gameObject, story, "OnClickClose");
			}
		}

		// the coupon screen: the pager's page label, each list's table in its scroll view and its coupon cell
		static void CouponScene()
		{
			var prefab = Page<CouponSceneController>();
			Fill(prefab.gameObject, 4);
			var cell = Shelved("CouponCell", typeof(CouponCell));	// its detail's text with its scroll bar
			var text = Field<UIScrollView>(Field<CouponCellDetail>(cell.GetComponent<CouponCell>(), "m_Detail"), "m_TextScroll");
			text.verticalScrollBar = NewChild<UIScrollBar>(text, "ScrollBar");
			Fill(cell, 4);
			foreach (var list in prefab.GetComponentsInChildren<CouponList>(true))
			{
				ListIn(list, "m_Parent");
				Cells(list, cell);
			}
			Tabs(41, prefab, "m_EventToggle", "m_EventList", "m_NormalToggle", "m_NormalList", "m_MyToggle", "m_MyList");
			Field<UIButton>(prefab, "m_deleteBtn").gameObject.AddComponent<UISprite>();	// the delete button's face
			// its buttons: delete, the campaign screen, the history; each coupon's detail's OK, site and code buttons
			Tap(Field<UIButton>(prefab, "m_deleteBtn").gameObject, prefab, "OnDeleteClick");
			Tap(Field<UIButton>(prefab, "m_sceneBtn").gameObject, prefab, "OnCampaign");
			Tap(NewChild(prefab, "HistoryButton"), prefab, "OnHistoryTap");
			var detail = Field<CouponCellDetail>(cell.GetComponent<CouponCell>(), "m_Detail");
			foreach (var b in new[] { "OK", "URL", "Code" }) Tap(Field<UIButton>(detail, "m_" + b + "Button").gameObject, detail, "OnClick" + b);
		}

		// the campaign screen: each list's table in its scroll view and its campaign cell (its colours open and entered,
		// its detail's text with its scroll bar)
		static void CampaignScene()
		{
			var prefab = Page<CampaignSceneController>();
			var cell = Shelved("CampaignCell", typeof(CampaignCell));
			var row = cell.GetComponent<CampaignCell>();
			Set(row, "m_StateColor", new[] { Color.white, Color.gray });
			var text = Field<UIScrollView>(Field<CampaignCellDetail>(row, "m_Detail"), "m_TextScroll");
			text.verticalScrollBar = NewChild<UIScrollBar>(text, "ScrollBar");
			Fill(cell, 4);
			Fill(prefab.gameObject, 4);
			foreach (var list in prefab.GetComponentsInChildren<CampaignList>(true))
			{
				ListIn(list, "m_Parent");
				Cells(list, cell);
			}
			NewChild<UIToggle>(prefab, "EventTab");	// the line-up's and the results' tabs
			NewChild<UIToggle>(prefab, "MyTab");
			Tabs(42, prefab, "EventTab", "m_EventList", "MyTab", "m_MyList");
			// its history button; each campaign's detail's OK and site buttons
			Tap(NewChild(prefab, "HistoryButton"), prefab, "OnHistoryTap");
			var detail = Field<CampaignCellDetail>(row, "m_Detail");
			foreach (var b in new[] { "OK", "URL" }) Tap(Field<UIButton>(detail, "m_" + b + "Button").gameObject, detail, "OnClick" + b);
		}

		// the museum: the picture list (its sliding view, the picture prefab with its piece sprites), the piece board with its
		// piece prefab and the reward's icon, a tap showing the reward's detail
		static void MuseumScene()
		{
			var prefab = Page<ZendeTra.MuseumSceneController>();
			var view = Field<MuseumPictureViewController>(prefab, "m_PictureView");
			var picture = Shelved("Picture", typeof(MuseumPictureItemController));
			Field<GameObject>(picture.GetComponent<MuseumPictureItemController>(), "m_PiecePrefab").AddComponent<UISprite>();
			Link(view, "m_PicturePrefab", picture);
			var zoom = Field<GameObject>(view, "m_PictureZoom");	// the large view (its picture and name), until opened
			zoom.SetActive(false);
			Field<UISprite>(view, "m_PictureZoomSprite").transform.SetParent(zoom.transform, false);
			Field<UILabel>(view, "m_PictureZoomName").transform.SetParent(zoom.transform, false);
			var list = Field<FocusListController>(view, "m_View");
			list.gameObject.AddComponent<SpringPanelExt>();
			list.gameObject.AddComponent<UIPanel>();
			var board = Field<MuseumPieceBoardController>(view, "m_BoardCtrl");
			Set(board, "m_PictureView", view);
			var piece = Shelved("BoardPiece", typeof(MuseumPieceBoardItemController));
			Fill(piece, 1);
			Link(board, "m_BoardPiecePrefab", piece);
			Fill(prefab.gameObject, 4);
			Tap(Field<EquipmentIconController>(board, "m_EquipmentIconController").gameObject, board, "OnClickEquip");
			// the board's set and re-collect buttons; the picture's arrows, the picture opening its large view and that view closing
			foreach (var b in new[] { "m_FitPieceBtn", "m_ReFitBtn" }) Tap(Field<UIButton>(board, b).gameObject, board, "OnFitPieceTap");
			foreach (var b in new[] { "Left", "Right" }) Tap(Field<GameObject>(view, "m_" + b + "Arrow"), view, "On" + b + "ArrowTap");
			Tap(NewChild(view, "ZoomButton"), view, "OpenZoom");
			Tap(zoom, view, "CloseZoom");
		}

		// the catalogue quest screen: a list and a tab for each quest kind (beginners', regular, event), each list with its
		// cell prefabs (quest, empty)
		static void CatalogueScene()
		{
			var prefab = Page<CatalogQuestSceneController>();
			var cell = Shelved("QuestCell", typeof(CatalogQuestCellController));
			Fill(cell, 1);
			Tap(Field<UIButton>(cell.GetComponent<CatalogQuestCellController>(), "m_Navigate").gameObject, cell.GetComponent<CatalogQuestCellController>(), "OnMoved");	// its way to the quest's screen
			Tap(Field<UIButton>(cell.GetComponent<CatalogQuestCellController>(), "m_Item").gameObject, cell.GetComponent<CatalogQuestCellController>(), "OnIcon");	// its reward's icon
			var empty = Shelved("EmptyCell");
			var lists = new List<CatalogQuestList>();
			var tabs = new List<UIToggle>();
			for (int i = 0; i < 3; i++)
			{
				var list = NewChild<CatalogQuestList>(prefab, "List" + i);
				Fill(list.gameObject, 1);
				Cells(list, cell, empty);
				lists.Add(list);
				var tab = NewChild<UIToggle>(prefab, "Tab" + i);
				tab.group = 43;
				tabs.Add(tab);
			}
			Set(prefab, "m_List", lists);
			Set(prefab, "m_Tabs", tabs);
		}

		// tabs (the page's toggle, the list it shows; by field name or child name), the first on
		static void Tabs(int group, Component page, params string[] tabsAndLists)
		{
			Func<string, GameObject> part = name => { var f = page.GetType().GetField(name, Instance); return f != null ? ((Component)f.GetValue(page)).gameObject : page.transform.Find(name).gameObject; };
			for (int i = 0; i < tabsAndLists.Length; i += 2)
			{
				var tab = part(tabsAndLists[i]).GetComponent<UIToggle>();
				var list = part(tabsAndLists[i + 1]);
				tab.group = group;
				tab.startsActive = i == 0;
				tab.gameObject.AddComponent<UIToggledObjects>().activate.Add(list);
				list.SetActive(i == 0);
			}
		}

		// a list's numbered cell prefabs (the blank placeholders gone)
		static void Cells(Component list, params GameObject[] cells)
		{
			var prefabs = Field<Teldanor.UIPrefabReference>(list, "m_Prefabs");
			foreach (Transform blank in prefabs.transform.Cast<Transform>().ToList()) UnityEngine.Object.DestroyImmediate(blank.gameObject);
			Set(prefabs, "m_Prefabs", cells);
		}

		// a list's cells laid out by a table inside a scroll view
		static void ListIn(Component list, string parent)
		{
			var table = Field<GameObject>(list, parent);
			table.AddComponent<UITable>();
			table.transform.parent.gameObject.AddComponent<UIScrollView>();
		}

		// my room: the item box (its page, item and category prefabs, its pager), the sold box (its cell and two back
		// buttons), the room's layers (floor, wall, mat and window), its camera and arrows, the avatars and their motions,
		// the popups hidden until shown
		static void MyRoomScene()
		{
			var prefab = Page<MyRoomSceneController>();
			var box = Field<MyRoomItemBoxController>(prefab, "m_ItemBox");
			box.transform.localPosition = new Vector3(0, -400, 0);	// below the room
			var page = Shelved("BoxPage", typeof(UIGrid));	// a page of 8 pieces, a screen wide (the pages stand 640 apart): 2 lines of 4
			page.GetComponent<UIGrid>().maxPerLine = 4;
			page.GetComponent<UIGrid>().cellWidth = page.GetComponent<UIGrid>().cellHeight = 160;
			Link(box, "m_PagePrefab", page);
			var item = Shelved("BoxItem", typeof(MyRoomItemFurniture), typeof(UIDragScrollView), typeof(BoxCollider));	// a piece in the box, its tap area
			item.GetComponent<BoxCollider>().size = new Vector3(120, 120, 1);
			Link(box, "m_ItemPrefab", item);
			var soldBox = Field<MyRoomSoldBox>(prefab, "m_SoldBox");
			Link(soldBox, "m_SoldItem", Shelved("SoldItem", typeof(MyRoomSoldItemFurniture)));
			var rare = Field<MyRoomSold3RarePopup>(soldBox, "m_Sold3RarePopup");
			Link(rare, "m_RareGameObject", Shelved("RareIcon", typeof(MyRoomFurnitureIcon)));	// the rare pieces' icons
			Set(soldBox, "m_BackButton", new[] { NewChild<Transform>(soldBox, "Back0").gameObject, NewChild<Transform>(soldBox, "Back1").gameObject });	// leaving my room, back to the sender
			var room = Field<MyRoomRoomController>(prefab, "m_Room");
			room.m_FurnitureParent = new[] { NewChild<Transform>(room, "Layer0").gameObject, room.m_FloorDepthCtrl.gameObject, room.m_WallDepthCtrl.gameObject, room.m_MatDepthCtrl.gameObject, NewChild<Transform>(room, "Windows").gameObject };	// by panel type (1 on): the floor's (its pieces and the avatars walking among them), the wall's, the mats', the windows'
			var arrows = new[] { new Vector3(-260, -100, -1), new Vector3(260, -100, -1), new Vector3(0, 300, -1), new Vector3(0, -160, -1) };	// left, right, up, down: over the room, on the screen's edges
			Set(room, "m_MoveButton", Enumerable.Range(0, 4).Select(i => { var a = NewChild<MyRoomScaleArrow>(prefab, "Arrow" + i); a.transform.localPosition = arrows[i]; a.gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1); return a; }).ToArray());
			room.m_ScaleSlider.onChange.Add(new EventDelegate(room, "SetScale"));	// the zoom slider
			Fill(prefab.gameObject, 4);

			var scroll = Field<GameObject>(box, "m_ScrollView");	// the box's pages, one in the middle (its first cell on the left, its lines in the box)
			scroll.transform.localPosition = new Vector3(-240, 80, 0);
			scroll.AddComponent<UIScrollView>();
			scroll.AddComponent<UICenterOnChild>();
			var category = Field<MyRoomMainCateGory>(box, "m_Select");	// the box's categories and their toggle prefab
			Set(category, "m_IconName", new[] { "all", "fixed", "wall", "floor" });	// all, the room's parts, wall furniture, floor furniture
			Set(category, "m_ToggleGroup", 10);
			var toggle = Shelved("CategoryToggle", typeof(UIToggle), typeof(UIButton), typeof(MyRoomCateGoryToggle));
			Fill(toggle, 1);
			Link(category, "m_TogglePrefab", toggle);
			Field<GameObject>(category, "m_ScrollView").AddComponent<UIGrid>();
			var sub = Field<MyRoomSubCateGory>(category, "m_SubSelection");	// each category's kinds, "all" first
			Set(sub, "m_ToggleGroup", 20);
			Set(sub, "m_IconName0", new[] { "all", "wallpaper", "floor", "door", "window" });
			Set(sub, "m_IconName1", new[] { "all", "tapestry", "clock", "light" });
			Set(sub, "m_IconName2", new[] { "all", "table", "chair", "bed" });
			Link(sub, "m_TogglePrefab", toggle);
			Field<GameObject>(sub, "m_ScrollView").AddComponent<UIGrid>();
			Field<GameObject>(sub, "m_ScrollView").AddComponent<UICenterOnChild>();
			var pager = NewChild<TextPagerController>(box, "Pager");	// the box's page counter
			Fill(pager.gameObject, 1);
			Set(box, "m_PagerController", pager);

			if (room.m_FixingFurnitureCreater.GetComponent<UIWidget>() == null) room.m_FixingFurnitureCreater.gameObject.AddComponent<UISprite>();	// the dragged icon
			var floor = room.m_FloorDepthCtrl.gameObject;
			var camera = NewChild<Camera>(prefab, "UICamera");	// the scene's UI camera (NGUI's: one unit a pixel, its near plane behind the UI)
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			camera.nearClipPlane = -10f;
			camera.gameObject.AddComponent<UICamera>();
			Link(room, "m_Camera", camera);
			room.m_FloorCtrl.transform.localPosition = new Vector3(0, -MyRoomSceneController.ROOM_BOTTOM_Y / 2f, 10);	// the floor's tap area: the whole room, behind its pieces
			room.m_FloorCtrl.gameObject.AddComponent<BoxCollider>().size = new Vector3(2 * MyRoomSceneController.ROOM_HALF_SIZE_X, MyRoomSceneController.ROOM_BOTTOM_Y, 1);
			foreach (var avatar in new Component[] { prefab.m_Chara, prefab.m_Caretaker })	// the avatar and the room's owner, on the floor, in their frames
			{
				avatar.transform.SetParent(floor.transform, false);
				avatar.gameObject.AddComponent<UIWidget>().SetDimensions(200, 300);
			}
			prefab.m_Chara.gameObject.AddComponent<MyRoomFloorDepthItemController>();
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
			var option = Field<MyRoomOptionPopup>(prefab, "m_OptionPopup");
			Set(option, "m_SecurityToggle", Toggles(option, 3, 31, "SetSecurityOrder"));	// public, friends only, closed
			Set(box.m_SortPopup, "m_SortToggle", Toggles(box.m_SortPopup, 4, 32, "SetSortOrder"));	// by id, placing, rarity, price
			Set(box.m_SortPopup, "m_AscDesToggle", Toggles(box.m_SortPopup, 2, 33, "SetAscDesOrder"));
			foreach (var info in prefab.GetComponentsInChildren<MyRoomNiceInfoPopup>(true))	// the history button (with its collider) and the ranking button
			{
				var history = Tap(NewChild(info, "m_History", typeof(BoxCollider)), info, "OnHistroy");
				Link(info, "m_History", history.GetComponent<UIButton>());
				Tap(Child<UIButton>(info, "m_Rank").gameObject, info, "OnRank");
			}
			// its buttons: the browse UI's (makeover, the random visits, my room, the owner's profile, the nice; in my own room
			// the nice totals and the option), the makeover UI's (OK, close, sell) and the box's sort, the makeover menu's turn
			// and delete, the option and sort popups' do and back, the sold box's sale and back and its popups' two buttons
			var ui = prefab.m_BrowseUI;
			var mine = Field<GameObject>(ui, "m_MyBrowseUI").transform;	// my own room's part (hidden in another's): the makeover button among it
			Field<UIButton>(ui, "m_MakeoverButton").transform.SetParent(mine, false);
			Tap(Field<UIButton>(ui, "m_MakeoverButton").gameObject, prefab, "OnMakeoverButton");
			foreach (var b in new[] { "RandomRoom", "FriendRandomRoom", "CircleRandomRoom", "Profile", "Nice" }) Tap(Field<UIButton>(ui, "m_" + b + "Button").gameObject, ui, "On" + b + "Button");
			Tap(NewChild(ui, "MyRoomButton"), ui, "OnMyRoomButton");
			Tap(NewChild(mine, "NiceUserButton"), ui, "OnNiceUserButton");
			Tap(NewChild(mine, "OptionButton"), prefab, "OnOptionButton");
			foreach (var b in new[] { "OK", "Close", "Sold" }) Tap(NewChild(Field<GameObject>(prefab, "m_MakeoverUI").transform, b + "Button"), prefab, "On" + b + "Button");
			Tap(NewChild(box, "SortButton"), box, "ShowSortPopup");
			var menu = room.m_MakeoverFurnitureUI;
			Tap(Field<UIButton>(menu, "m_RotationButton").gameObject, menu, "RotationButtonClick");
			Tap(NewChild(menu, "DeleteButton"), menu, "DeleteButtonClick");
			foreach (var p in new MonoBehaviour[] { option, box.m_SortPopup })
				foreach (var b in new[] { "Do", "Back" }) Tap(Field<UIButton>(p, "m_" + b + "Button").gameObject, p, "On" + b + "Button");
			Tap(Field<UIButton>(soldBox, "_soldButton").gameObject, soldBox, "SaleButtonClicked");
			foreach (var back in Field<GameObject[]>(soldBox, "m_BackButton")) Tap(back, soldBox, "OnCloseTap");
			foreach (var p in new MonoBehaviour[] { Field<MyRoomSoldPopup>(soldBox, "m_SoldPopup"), rare, Field<MyRoomSoldBoxOpenPopup>(prefab, "m_SoldBoxOpenPopup") })
			{
				var ok = p is MyRoomSoldBoxOpenPopup ? "Ok" : "Sold";
				Tap(NewChild(p, ok + "Button"), p, ok + "ButtonClick");
				Tap(NewChild(p, "CancelButton"), p, "CancelButtonClick");
			}
			Tap(NewChild(Field<MyRoomNicePopup>(ui, "m_NicePopup"), "OKButton"), Field<MyRoomNicePopup>(ui, "m_NicePopup"), "Hide");
			foreach (var info in prefab.GetComponentsInChildren<MyRoomNiceInfoPopup>(true)) Tap(NewChild(info, "CloseButton"), info, "CancelButtonClick");
			Tap(NewChild(room.m_FurnitureDataPopup, "CloseButton"), room.m_FurnitureDataPopup, "OnCloseButton");	// a boxed piece's details
			// the popups: hidden until shown
			foreach (var popup in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c is MyRoomOptionPopup || c is MyRoomNicePopup || c is MyRoomNiceInfoPopup || c is MyRoomSoldBoxOpenPopup || c is MyRoomItemBoxSortPopup || c is MyRoomSoldPopup || c is MyRoomSold3RarePopup).ToList())
				popup.gameObject.SetActive(false);
		}

		// a row of toggles, one on at a time, each change handled by the parent's handler
		static List<UIToggle> Toggles(MonoBehaviour parent, int count, int group, string onChange)
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				var toggle = NewChild<UIToggle>(parent, "Toggle" + i);
				toggle.group = group;
				toggle.onChange.Add(new EventDelegate(parent, onChange));
				return toggle;
			}).ToList();
		}
	}
}
