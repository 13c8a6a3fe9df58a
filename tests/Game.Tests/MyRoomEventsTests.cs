// My room at run time, opened from the header's shortcut popup as a player opens it: its furniture and first visit's
// tutorial; pieces placed from the box on the floor, the wall, a rug and a window, moved by drag, turned, put back and
// saved (with the rules of where a piece stands, the room's limit and what a save sends); closing without saving;
// selling through the sold box; the privacy option saved to the server; a random visit with a nice given, the nice
// history and a room visited from a player's profile; the nices received; the avatar walking and getting on a chair.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MyRoomEventsTests : Play
	{
		// from the home screen, the header's shortcut popup and its my room button; the first visit's tutorial read to its
		// end and closed with its own buttons
		static MyRoomSceneController MyRoom(string dataDir = null)
		{
			BootToHome(dataDir: dataDir);
			ToMyRoom();
			Run(1);
			var page = Field<StoryPage>(Field<StoryPanel>(Field<StoryController>(Find<TutorialPopupController>(), "m_Story"), "m_StoryText"), "m_Story");
			while (Field<UIButton>(page, "m_Next").gameObject.activeSelf) Tap(Field<UIButton>(page, "m_Next"));
			Tap(Field<UIButton>(page, "m_Close"));
			Until(() => Find<TutorialPopupController>() == null);
			return Find<MyRoomSceneController>();
		}

		// the header's shortcut button, then the shortcut popup's my room button
		static void ToMyRoom()
		{
			Tap(GlobalUIController.Instance.transform.Find("m_UIGroup/m_BottomGroup/m_FooterGroup/Shortcut"));
			Until(() => Find<GlobalUIShortcutPopupController>() != null && Find<GlobalUIShortcutPopupController>().gameObject.activeInHierarchy);
			Tap(Find<GlobalUIShortcutPopupController>().transform.Find("MyRoom"));
			Until(() => CurrentPage == typeof(MyRoomSceneController) && Find<TutorialPopupController>() != null);
		}

		// a button of the scene's, by its path of names below a part
		static GameObject Button(Component part, string path)
		{
			return part.transform.Find(path).gameObject;
		}

		// the finger typed into the Player: pressed, moved (over s seconds) and released at screen points
		static void Press(Vector3 at) { Assert.Equal("ok", Type(FormattableString.Invariant($"press {at.x} {at.y}"))); }
		static void Move(Vector3 to, float s = 0.1f) { Assert.Equal("ok", Type(FormattableString.Invariant($"move {to.x} {to.y} {s}"))); }
		static void Release() { Assert.Equal("ok", Type("release")); }

		// a point of the floor (in the floor's own place) on the screen, through the room's UI camera
		static Vector3 OnScreen(MyRoomSceneController room, float x, float y)
		{
			return Field<Camera>(room.m_Room, "m_Camera").WorldToScreenPoint(room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.FLOOR_FURNITURE].transform.TransformPoint(new Vector3(x, y, 0)));
		}

		// a tap of the finger on a point of the floor
		static void TapFloor(MyRoomSceneController room, float x, float y)
		{
			Press(OnScreen(room, x, y));
			Release();
		}

		static void Browsing(MyRoomSceneController room)
		{
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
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

		// my room in makeover with its box filled
		static MyRoomItemBoxController Makeover(MyRoomSceneController room, int pieces)
		{
			Browsing(room);
			Tap(Field<UIButton>(room.m_BrowseUI, "m_MakeoverButton"));
			var box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Run(0.1f);	// the box refilled
			Until(() => box.m_ItemFurniture.Count == pieces && room.m_BottonFlg);
			return box;
		}

		// a boxed piece pressed, dragged up out of the box and let go at a point of the floor (in the floor's own place)
		static void DragFromBox(MyRoomSceneController room, MyRoomItemBoxController box, int id, float x, float y)
		{
			var item = box.m_ItemFurniture.Single(i => i.m_MyData.Id == id);
			var at = Field<Camera>(room.m_Room, "m_Camera").WorldToScreenPoint(item.transform.position);
			Press(at);
			Move(at + new Vector3(0, 200, 0));
			Move(OnScreen(room, x, y));
			Release();
			Until(() => room.m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
		}

		// from my room, the random visit button: another player's room, loaded
		static MyRoomSceneController VisitRandomRoom(MyRoomSceneController mine)
		{
			Browsing(mine);
			Tap(Field<UIButton>(mine.m_BrowseUI, "m_RandomRoomButton"));
			MyRoomSceneController room = null;
			Until(() => (room = Find<MyRoomSceneController>()) != mine && room != null && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
			return room;
		}

		static MyRoomDataController Data(MyRoomSceneController room)
		{
			return Field<MyRoomDataController>(room, "m_DataCtrl");
		}

		// the lines the game's HTTP client printed for a route so far
		int Calls(string route)
		{
			return Printed.Split('\n').Count(l => l.TrimEnd().EndsWith("/" + route));
		}

		[Fact]
		public void MyRoomOpensFromTheShortcutWithMyFurnitureAndTellsItsTutorialOnce()
		{
			BootToHome();
			ToMyRoom();
			var room = Find<MyRoomSceneController>();
			Assert.Equal(MyRoomSceneController.MyRoomMode.POPUP, room.m_Mode);
			Run(1);
			var page = Field<StoryPage>(Field<StoryPanel>(Field<StoryController>(Find<TutorialPopupController>(), "m_Story"), "m_StoryText"), "m_Story");
			Assert.Equal("ここはマイルーム！家具をかざって自分だけの部屋をつくろう。", Field<UILabel>(page, "m_Message").text);
			Tap(Field<UIButton>(page, "m_Next"));
			Assert.Equal("「もようがえ」で箱の家具を部屋に置けるよ。", Field<UILabel>(page, "m_Message").text);
			Tap(Field<UIButton>(page, "m_Close"));
			Browsing(room);
			Assert.Null(Find<TutorialPopupController>());
			Assert.Equal(12, Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true)).m_MyFurniture.Id);	// the table
			Assert.Equal("1/100", Field<UILabel>(room, "m_Residue").text);

			Tap(Button(room.m_BrowseUI, "MyRoomButton"));	// back into my room: no tutorial
			MyRoomSceneController again = null;
			Until(() => (again = Find<MyRoomSceneController>()) != room && again != null && again.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && again.m_BottonFlg);
			Assert.Null(Find<TutorialPopupController>());
		}

		[Fact]
		public void PiecesDraggedFromTheBoxStandOnTheFloorTheWallARugAndTheWindowAndOnlyTheyAreSaved()
		{
			var dir = DataCopy();	// two tables (one placed), a clock, a rug, window A (in the window's place) and window B
			Items(dir, Piece(11, 1), Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(71, 7), Piece(61, 5, 114), Piece(62, 6));
			var room = MyRoom(dir);
			Assert.Equal(new[] { 61, 61 }, room.m_Room.m_FurnitureParent[(int)Solnelix.Models.FurniturePanelType.WINDOW].GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true).Select(w => w.m_MyFurniture.Id));	// one window, in both frames
			var box = Makeover(room, 6);
			var camera = Field<Camera>(room.m_Room, "m_Camera");	// the box's cells (two lines) within the screen, whole
			Assert.All(box.m_ItemFurniture, i => { var at = camera.WorldToScreenPoint(i.transform.position); Assert.InRange(at.x, 60, 580); Assert.InRange(at.y, 60, 568); });
			DragFromBox(room, box, 11, 300, -900);	// a table onto the floor
			DragFromBox(room, box, 21, 300, -200);	// the clock onto the wall
			DragFromBox(room, box, 71, -300, -900);	// the rug onto the floor
			DragFromBox(room, box, 62, 0, -200);	// window B over the wall: in the window's place
			var layers = room.m_Room.m_FurnitureParent;
			Func<Solnelix.Models.FurniturePanelType, int[]> on = layer => layers[(int)layer].GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true).Select(f => f.m_MyFurniture.Id).OrderBy(i => i).ToArray();
			Assert.Equal(new[] { 11, 12 }, on(Solnelix.Models.FurniturePanelType.FLOOR_FURNITURE));
			Assert.Equal(new[] { 21 }, on(Solnelix.Models.FurniturePanelType.WALL_FURNITURE));
			Assert.Equal(new[] { 71 }, on(Solnelix.Models.FurniturePanelType.MAT));	// under the floor's furniture
			Assert.Equal(new[] { 62, 62 }, on(Solnelix.Models.FurniturePanelType.WINDOW));
			Assert.Equal("4/100", Field<UILabel>(room, "m_Residue").text);	// the room's parts take none of the 100 places
			var data = Data(room);
			Assert.Equal(new[] { 11, 21, 61, 62, 71 }, data.Save().Select(s => s.id).OrderBy(i => i));	// what the save sends: the pieces moved, window A back in the box

			Tap(Button(room, "m_MakeoverUI/OKButton"));
			Browsing(room);
			Assert.Equal(1, Calls("api/room/fix_over"));
			Assert.Empty(data.Save());
			var clock = data.Get_MyFurnitureData(21);
			Assert.Equal(new[] { 3, 1 }, new[] { clock.Placed_Id, clock.Depth });	// the room's third piece, the wall's first
			Assert.InRange(clock.Pos_Y, -MyRoomSceneController.ROOM_BOUNDARY_Y, -MyRoomSceneController.ROOM_CEILING_Y);	// on the wall
			Assert.InRange(data.Get_MyFurnitureData(71).Pos_Y, -MyRoomSceneController.ROOM_BOTTOM_Y, -MyRoomSceneController.ROOM_BOUNDARY_Y);	// on the floor
			Assert.Equal(0, data.Get_MyFurnitureData(61).Placed_Id);
			Assert.Equal(114, data.Get_MyFurnitureData(62).Placed_Id);
			Assert.Equal(new[] { -350f, 0f }, layers[(int)Solnelix.Models.FurniturePanelType.WINDOW].GetComponentsInChildren<MyRoomAllOnFurnitureBase>(true).Select(w => w.transform.localPosition.x));
		}

		[Fact]
		public void TheOptionPopupSavesThePrivacyChosenToTheServerOnlyWhenDone()
		{
			var room = MyRoom();
			Browsing(room);
			var option = Field<MyRoomOptionPopup>(room, "m_OptionPopup");
			var toggles = Field<List<UIToggle>>(option, "m_SecurityToggle");
			var roomData = Field<Solnelix.Models.MyRoomData>(room, "m_RoomData");
			Action choose = () =>
			{
				Tap(Button(room.m_BrowseUI, "m_MyBrowseUI/OptionButton"));
				Until(() => Field<UIButton>(option, "m_DoButton").enabled);
				Assert.True(toggles[roomData.Security].value);	// the room's privacy as saved
				Tap(toggles[(int)Solnelix.Models.MyRoomSecurityType.FriendOnly]);	// a tap on "friends only"
				Assert.Equal(new[] { false, true, false }, toggles.Select(t => t.value));
			};

			choose();
			Tap(Field<UIButton>(option, "m_BackButton"));	// backed out: nothing changes, nothing sent
			Browsing(room);
			Assert.Equal((int)Solnelix.Models.MyRoomSecurityType.Public, roomData.Security);
			Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.value));
			Assert.Equal(0, Calls("api/room/set_option"));

			choose();
			Tap(Field<UIButton>(option, "m_DoButton"));
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg && !option.gameObject.activeSelf);
			Assert.Equal((int)Solnelix.Models.MyRoomSecurityType.FriendOnly, roomData.Security);
			Assert.Equal(1, Calls("api/room/set_option"));
			Assert.Contains("ルームデータ設定True", Printed);	// the server's answer
		}

		[Fact]
		public void ANiceHistoryRowOpensThePlayersProfileFromWhichTheirRoomIsVisited()
		{
			var room = MyRoom();
			Browsing(room);
			Tap(Button(room.m_BrowseUI, "m_MyBrowseUI/NiceUserButton"));	// my room's nice totals
			var info = Field<MyRoomNiceInfoPopup>(room.m_BrowseUI, "m_NiceInfoButton");
			Until(() => info.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(new[] { "3", "1", "4" }, new[] { "m_RecvTotalLike", "m_SendTotalLike", "m_CanSendDayLike" }.Select(n => Field<UILabel>(info, n).text));
			Tap(Field<UIButton>(info, "m_History"));
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);
			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<MyRoomNiceHistoryCellController>(true));
			Assert.Equal("ともだち", Field<UILabel>(row, "_nameLabel").text);
			Assert.Equal("よろしく！", Field<UILabel>(row, "_message").text);
			Assert.True(Field<GameObject>(row, "_notice").activeSelf);	// not yet received

			Tap(row);	// the player's profile: their room open to me
			Until(() => Find<ZendeTra.AvatarInforPopupController>() != null && Calls("api/room/receive_visitor") == 1);
			var profile = Find<ZendeTra.AvatarInforPopupController>();
			Until(() => Field<UISprite>(profile, "m_MyRoomButtonIcon").spriteName == "crt_btn_myroom");
			Tap(Field<UIButton>(profile, "m_MyRoomButton"));
			MyRoomSceneController theirs = null;
			Until(() => (theirs = Find<MyRoomSceneController>()) != room && theirs != null && theirs.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && theirs.m_BottonFlg);
			Assert.False(theirs.m_IsMyRoom);
			Assert.Equal("ともだちさんの部屋", Field<UILabel>(theirs.m_BrowseUI, "m_RoomMasterNameLabel").text);
		}

		[Fact]
		public void AFullRoomTakesNoMorePiecesFromTheBox()
		{
			var dir = DataCopy();	// 100 pieces on the floor (the room's limit) and one in the box
			Items(dir, Enumerable.Range(1, 100).Select(i => Piece(100 + i, 1, i, 0, -700)).Concat(new[] { Piece(11, 1) }).ToArray());
			var room = MyRoom(dir);
			var box = Makeover(room, 101);
			DragFromBox(room, box, 11, 300, -900);
			Assert.Equal(0, Data(room).Get_MyFurnitureData(11).Placed_Id);	// stays in the box
			Assert.Equal(100, room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true).Length);
		}

		[Fact]
		public void APlacedPieceTappedInMakeoverIsTurnedThenPutBackInTheBox()
		{
			var room = MyRoom();
			Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();	// the placed table (it can turn)
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			TapFloor(room, table.transform.localPosition.x - 45, table.transform.localPosition.y - 45);	// the finger on its corner
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			Tap(Field<UIButton>(menu, "m_RotationButton"));
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(1, table.m_MyFurniture.Rot);
			Assert.True(table.transform.localScale.x < 0);	// drawn mirrored

			Tap(table);
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			Tap(Button(menu, "DeleteButton"));
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Empty(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
			Tap(Button(room, "m_MakeoverUI/OKButton"));
			Browsing(room);
			var saved = Data(room).Get_MyFurnitureData(12);
			Assert.Equal(new[] { 0, 1 }, new[] { saved.Placed_Id, saved.Rot });	// in the box, turned
			Assert.Empty(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true));
		}

		[Fact]
		public void ABoxedPieceSoldThroughTheSoldBoxLeavesForItsPrice()
		{
			var room = MyRoom();
			var box = Makeover(room, 2);
			Assert.Equal("2/50", Field<UILabel>(box, "m_HaveNum").text);	// pieces owned of the player's capacity
			Tap(Button(room, "m_MakeoverUI/SoldButton"));
			var sold = Field<MyRoomSoldBox>(room, "m_SoldBox");
			Run(0.5f);	// the sold box slides in
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && sold.IsShow && room.m_BottonFlg);
			Tap(box.m_ItemFurniture.Single(i => i.m_MyData.Id == 12));	// the placed table: not for sale
			Tap(box.m_ItemFurniture.Single(i => i.m_MyData.Id == 11));
			Assert.Equal(1, sold.NumberOfSoldItem);
			Assert.Equal(10, sold.SoldCoinController.Coin);

			Tap(Field<UIButton>(sold, "_soldButton"));
			var popup = Field<MyRoomSoldPopup>(sold, "m_SoldPopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal("1個のアイテムを\n売却してもよろしいですか？", Field<UILabel>(popup, "_msgLabel").text);
			Tap(Button(popup, "SoldButton"));
			var data = Data(room);
			Until(() => data.Get_MyFurnitureData(11) == null && box.m_ItemFurniture.Count == 1 && room.m_BottonFlg);
			Assert.Equal(12, box.m_ItemFurniture.Single().m_MyData.Id);
			Assert.Equal(1010, SystemManager.Instance.CurrentProfile.BasicInfo.Coin);
			Assert.Equal(0, sold.NumberOfSoldItem);
			Assert.Equal("1/50", Field<UILabel>(box, "m_HaveNum").text);
		}

		[Fact]
		public void ARandomVisitShowsAnotherPlayersRoomWhereANiceIsGiven()
		{
			var mine = MyRoom();
			Browsing(mine);
			var room = VisitRandomRoom(mine);
			Assert.False(room.m_IsMyRoom);
			var ui = room.m_BrowseUI;
			Assert.Equal("検索Dさんの部屋", Field<UILabel>(ui, "m_RoomMasterNameLabel").text);
			Assert.Equal(51, Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true)).m_MyFurniture.Id);	// the visited player's table
			Assert.Equal(52, Assert.Single(room.GetComponentsInChildren<MyRoomOnWallFurniture>(true)).m_MyFurniture.Id);	// and clock
			Assert.Equal("7", Field<UILabel>(ui, "m_TotalNiceLabel").text);
			var nice = Field<UIButton>(ui, "m_NiceButton");
			Assert.True(nice.gameObject.activeSelf);	// not yet given today

			Tap(nice);
			var popup = Field<MyRoomNicePopup>(ui, "m_NicePopup");
			Until(() => popup.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(Solnelix.SR.MyRoomLikeSendTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.MyRoomLikeSendMsg("検索D", 10, 5, 3), Field<UILabel>(popup, "m_Messeage").text);	// 10 friend points; 3 more today
			Assert.Equal("8", Field<UILabel>(ui, "m_TotalNiceLabel").text);
			Tap(Button(popup, "OKButton"));
			Until(() => !popup.gameObject.activeSelf && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE);
			Assert.Equal(MYROOM_ACTION.IMPORTANT_ACTION, room.m_Chara.m_Mode);	// my avatar's present motion
			Until(() => !nice.gameObject.activeSelf, 2f);	// one nice a room
			Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT, 3f);	// and free to walk again
			Assert.Equal("検索Dさんの部屋です。いいね！を贈ろう！", Field<UILabel>(GlobalUIController.Instance, "m_Marquee").text);	// the others' room footer
			Assert.True(GlobalUIController.Instance.EnableBackKey);
			Assert.Equal(10, SystemManager.Instance.CurrentProfile.BasicInfo.FriendPoint);
		}

		[Fact]
		public void TappingTheFloorWalksTheAvatarThereStepByStep()
		{
			var room = MyRoom();
			Browsing(room);
			var chara = room.m_Chara;
			var start = chara.transform.localPosition;
			TapFloor(room, 300, -800);	// a tap on the floor
			Assert.Equal(MYROOM_ACTION.MOVE, chara.m_Mode);
			Assert.False(room.m_BottonFlg);	// the buttons wait for the walk
			Run(0.1f);
			var step = chara.transform.localPosition;
			Assert.InRange(Vector3.Distance(start, step), 1f, 6 * MyRoomCharaController.SPEED + 1);	// a few steps a frame's worth
			Until(() => chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			Assert.Equal(new Vector3(300, -800 + 150, 0), chara.transform.localPosition);	// its feet on the tapped spot

			TapFloor(room, -740, -100);	// a tap up on the wall: as far as the floor goes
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
			var room = MyRoom(dir);
			var popup = Field<MyRoomNicePopup>(room.m_BrowseUI, "m_NicePopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal(Solnelix.SR.MyRoomLikeReceiveTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.MyRoomLikeReceiveMsg(2, 10, 5, 4), Field<UILabel>(popup, "m_Messeage").text);	// 2 nices gave 10 friend points; 4 to give today
			Assert.True(Field<UISprite>(popup, "m_Icon").gameObject.activeSelf);
			Assert.Equal(10, SystemManager.Instance.CurrentProfile.BasicInfo.FriendPoint);

			Tap(Button(popup, "OKButton"));	// then the one beyond the reward
			Until(() => popup.gameObject.activeSelf && Field<UILabel>(popup, "m_Messeage").text == Solnelix.SR.MyRoomLikeReceiveMsgButItem(1));
			Tap(Button(popup, "OKButton"));
			Until(() => !popup.gameObject.activeSelf && room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg);
		}

		[Fact]
		public void APlacedPieceDraggedOntoTheWallLandsAtTheFloorsEdgeAndOntoTheBoxGoesBack()
		{
			var room = MyRoom();
			Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();
			var puter = room.m_Room.m_IsPuter;
			var at = OnScreen(room, table.transform.localPosition.x + 45, table.transform.localPosition.y + 45);	// the finger on the table's corner
			Press(at);
			Move(at + new Vector3(0, 10, 0));	// lifted
			Assert.Same(room.m_Room.m_MoveoverPanel.transform, table.transform.parent);
			Move(OnScreen(room, 345, -855));	// the table over (300, -900)
			Assert.Equal(OnFurnitureState.MOVE_OKAREA, puter.m_Mode);	// over the floor
			Assert.Equal("set_mark_ok", Field<UISprite>(puter, "m_Sprite").spriteName);
			Move(OnScreen(room, 345, -155));
			Assert.Equal(OnFurnitureState.MOVE_BUTAREA, puter.m_Mode);	// over the wall: no place for a table
			Assert.Equal("set_mark_no", Field<UISprite>(puter, "m_Sprite").spriteName);

			Release();	// let go
			Until(() => puter.m_Mode == OnFurnitureState.WAIT && room.m_BottonFlg);
			Assert.Same(room.m_Room.m_FurnitureParent[1].transform, table.transform.parent);
			Assert.True(Vector3.Distance(new Vector3(300, -MyRoomSceneController.ROOM_BOUNDARY_Y + 50, 0), table.transform.localPosition) < 0.01f);	// the nearest place on the floor: its feet (50 below) on the floor's edge
			Tap(Button(room, "m_MakeoverUI/OKButton"));
			Browsing(room);
			var saved = Data(room).Get_MyFurnitureData(12);
			Assert.Equal(new[] { 300, -350 }, new[] { saved.Pos_X, saved.Pos_Y });

			var box = Makeover(room, 2);	// lifted again and let go over the item box below the room: back in the box
			table = Find<MyRoomOnFloorFurniture>();
			at = OnScreen(room, 255, -395);	// its other corner
			Press(at);
			Move(at - new Vector3(0, 10, 0));
			Move(OnScreen(room, 300, -1150));
			Run(0.1f);
			Assert.Equal("set_mark_return", Field<UISprite>(puter, "m_Sprite").spriteName);
			Release();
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
			var room = MyRoom(dir);
			var box = Makeover(room, 3);
			var residue = Field<UILabel>(room, "m_Residue");
			Assert.Equal("1/100", residue.text);
			foreach (var id in new[] { 21, 22 })
			{
				DragFromBox(room, box, id, id == 21 ? -300 : 300, -200);
			}
			Assert.Equal(2, room.GetComponentsInChildren<MyRoomOnWallFurniture>(true).Length);	// not one of a kind: both hang
			Assert.Equal("3/100", residue.text);
			Func<int, MyRoomOnWallFurniture> clock = id => room.GetComponentsInChildren<MyRoomOnWallFurniture>(true).Single(c => c.m_MyFurniture.Id == id);
			Assert.True(clock(22).GetComponent<UISprite>().depth > clock(21).GetComponent<UISprite>().depth);	// the last hung in front
			Assert.Equal(new[] { 2, 1 }, new[] { clock(21).m_MyFurniture.Depth, clock(22).m_MyFurniture.Depth });

			var first = clock(21);
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			Tap(first);
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.False(Field<UIButton>(menu, "m_RotationButton").enabled);	// a clock does not turn
			Tap(Button(menu, "DeleteButton"));
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);
			Assert.Equal(22, Assert.Single(room.GetComponentsInChildren<MyRoomOnWallFurniture>(true)).m_MyFurniture.Id);
			Assert.Equal("2/100", residue.text);
			Assert.Equal(0, Data(room).Get_MyFurnitureData(21).Placed_Id);
		}

		[Fact]
		public void TheAvatarWalksToAChairSitsOnItAndGetsOffAtATap()
		{
			var dir = DataCopy();
			Items(dir, Piece(31, 3, 1, -300, -700));	// a chair on the floor (its seat reached from 50 below it)
			var room = MyRoom(dir);
			Browsing(room);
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

			TapFloor(room, 200, -800);	// a tap elsewhere: off the chair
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
			var room = MyRoom(dir);
			Browsing(room);
			Tap(Field<UIButton>(room.m_BrowseUI, "m_FriendRandomRoomButton"));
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
			var room = MyRoom(dir);
			var box = Makeover(room, 3);
			var tabs = Field<GameObject>(Field<MyRoomMainCateGory>(box, "m_Select"), "m_ScrollView").GetComponentsInChildren<UIToggle>(true);
			Assert.Equal(4, tabs.Length);
			Tap(tabs[2]);	// a tap on "wall furniture"
			Until(() => box.m_ItemFurniture.Count == 1 && room.m_BottonFlg);
			Assert.Equal(21, box.m_ItemFurniture.Single().m_MyData.Id);
			Tap(tabs[3]);	// "floor furniture"
			Until(() => box.m_ItemFurniture.Count == 2 && room.m_BottonFlg);
			Assert.Equal(new[] { 12, 31 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id).OrderBy(i => i));
			Tap(tabs[1]);	// the room's parts: none in the box
			Until(() => box.m_ItemFurniture.Count == 0 && room.m_BottonFlg);
			Tap(tabs[0]);	// all again
			Until(() => box.m_ItemFurniture.Count == 3 && room.m_BottonFlg);
		}

		[Fact]
		public void SellingAfterAMoveSavesFirstAndARarePieceIsConfirmedTwice()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(41, 4));	// a table on the floor, a piano (rarity 3) in the box
			var room = MyRoom(dir);
			var box = Makeover(room, 2);
			var table = Find<MyRoomOnFloorFurniture>();
			var menu = room.m_Room.m_MakeoverFurnitureUI;
			Tap(table);
			Until(() => menu.gameObject.activeSelf && room.m_BottonFlg);
			Tap(Field<UIButton>(menu, "m_RotationButton"));	// a change not yet saved
			Until(() => !menu.gameObject.activeSelf && room.m_BottonFlg);

			Tap(Button(room, "m_MakeoverUI/SoldButton"));
			var save = Field<MyRoomSoldBoxOpenPopup>(room, "m_SoldBoxOpenPopup");
			Assert.True(save.gameObject.activeSelf);	// save first?
			Assert.NotEqual(MyRoomSceneController.MyRoomMode.SOLD, room.m_Mode);
			Tap(Button(save, "OkButton"));
			var sold = Field<MyRoomSoldBox>(room, "m_SoldBox");
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && sold.IsShow);
			Run(0.5f);
			Until(() => room.m_BottonFlg);
			var data = Data(room);
			Assert.Empty(data.Save());	// the turn was saved
			Assert.Equal(1, data.Get_MyFurnitureData(12).Rot);

			box = Field<MyRoomItemBoxController>(room, "m_ItemBox");
			Until(() => box.m_ItemFurniture.Count == 2);
			Tap(box.m_ItemFurniture.Single(i => i.m_MyData.Id == 41));
			Tap(Field<UIButton>(sold, "_soldButton"));
			var rare = Field<MyRoomSold3RarePopup>(sold, "m_Sold3RarePopup");
			Assert.True(rare.gameObject.activeSelf);	// a rare piece: shown once more
			Assert.Single(Field<UIGrid>(rare, "m_ItemGrid").GetComponentsInChildren<MyRoomFurnitureIcon>(true));
			Tap(Button(rare, "SoldButton"));
			var popup = Field<MyRoomSoldPopup>(sold, "m_SoldPopup");
			Until(() => popup.gameObject.activeSelf);
			Assert.Equal("300", Field<UILabel>(Field<SoldMoneyController>(popup, "_soldMonyController"), "_moneyLabel").text);
			Tap(Button(popup, "SoldButton"));
			Until(() => data.Get_MyFurnitureData(41) == null && room.m_BottonFlg);
		}

		[Fact]
		public void TheRoomZoomedInMakeoverIsPannedByItsArrowsUpToItsEdge()
		{
			var room = MyRoom();
			Makeover(room, 2);
			var set = room.m_Room;
			var arrows = Field<MyRoomScaleArrow[]>(set, "m_MoveButton");
			Assert.Equal(0.42f, set.transform.localScale.x, 3);	// the whole room in view
			Assert.All(arrows, a => Assert.False(a.gameObject.activeSelf));
			set.m_ScaleSlider.value = 0;	// the zoom slider dragged to its start (the stand-in's slider ran its change while hidden) and its end
			set.m_ScaleSlider.value = 1;
			Assert.Equal(1f, set.transform.localScale.x, 3);
			Assert.All(arrows, a => Assert.True(a.gameObject.activeSelf));

			Press(Field<Camera>(set, "m_Camera").WorldToScreenPoint(arrows[1].transform.position));	// held on the right arrow
			Run(0.2f);
			var x = set.transform.localPosition.x;
			Assert.True(x > 0);
			Run(3);
			Assert.Equal(430f, set.transform.localPosition.x, 3);	// as far as the room goes
			Assert.False(arrows[1].GetComponent<BoxCollider>().enabled);
			Release();
			Assert.True(room.m_BottonFlg);

			set.m_ScaleSlider.value = 0;
			Assert.All(arrows, a => Assert.False(a.gameObject.activeSelf));
		}

		[Fact]
		public void InAnotherPlayersRoomItsOwnerFollowsMyAvatar()
		{
			var mine = MyRoom();
			Browsing(mine);
			Assert.False(mine.m_Caretaker.gameObject.activeSelf);	// nobody else in my own room
			var room = VisitRandomRoom(mine);
			var owner = room.m_Caretaker;
			Assert.True(owner.gameObject.activeInHierarchy);
			Assert.False(Player.Program.Tap(Field<UIButton>(room.m_BrowseUI, "m_MakeoverButton").gameObject));	// no makeover in another's room
			Assert.Equal("検索D", Field<UILabel>(Field<CharaInfo>(owner, "m_Info"), "_name").text);

			TapFloor(room, 600, -900);	// my avatar walks off to a corner
			Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
			var beside = room.m_Chara.transform.localPosition + new Vector3(-160, 0, 0);	// on its left, the side it came from
			Until(() => Vector3.Distance(owner.transform.localPosition, beside) < 10, 10);
		}

		[Fact]
		public void TheBoxSortedByPriceDescendingStaysSoOnTheNextVisit()
		{
			var dir = DataCopy();
			Items(dir, Piece(12, 1, 1, 0, -700), Piece(21, 2), Piece(31, 3), Piece(41, 4));	// prices 10, 20, 15, 300
			var room = MyRoom(dir);
			var box = Makeover(room, 4);
			var sort = box.m_SortPopup;
			Assert.Equal(new[] { 12, 21, 31, 41 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id));	// by id at first
			Tap(Button(box, "SortButton"));
			Until(() => Field<UIButton>(sort, "m_DoButton").enabled);
			var by = Field<List<UIToggle>>(sort, "m_SortToggle");
			var way = Field<List<UIToggle>>(sort, "m_AscDesToggle");
			Assert.True(by[0].value && way[0].value);	// id, ascending
			Tap(by[3]);	// price
			Tap(way[1]);	// descending
			Tap(Field<UIButton>(sort, "m_DoButton"));
			Until(() => box.m_ItemFurniture.Count == 4 && room.m_BottonFlg && !sort.gameObject.activeSelf);
			Assert.Equal(new[] { 41, 21, 31, 12 }, box.m_ItemFurniture.Select(i => i.m_MyData.Id));

			Tap(Button(room, "m_MakeoverUI/CloseButton"));	// out of makeover and back into my room
			Browsing(room);
			Tap(Button(room.m_BrowseUI, "MyRoomButton"));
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
			var mine = MyRoom(dir);
			Browsing(mine);
			var room = VisitRandomRoom(mine);
			var ui = room.m_BrowseUI;
			Until(() => Field<UILabel>(ui, "m_TotalNiceLabel").text == "8");
			Assert.False(Field<UIButton>(ui, "m_NiceButton").gameObject.activeSelf);
		}

		[Fact]
		public void MakeoverClosedWithoutSavingPutsTheRoomBackAsSaved()
		{
			var room = MyRoom();
			var box = Makeover(room, 2);
			DragFromBox(room, box, 11, 300, -900);	// the boxed table into the room
			Assert.Equal(2, room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true).Length);
			Assert.True(room.m_IsMoveover);
			Tap(Button(room, "m_MakeoverUI/CloseButton"));
			Browsing(room);
			Assert.Equal(12, Assert.Single(room.GetComponentsInChildren<MyRoomOnFloorFurniture>(true)).m_MyFurniture.Id);
			var data = Data(room);
			Assert.Equal(0, data.Get_MyFurnitureData(11).Placed_Id);
			Assert.Empty(data.Save());
			Assert.Equal("1/100", Field<UILabel>(room, "m_Residue").text);
		}

		[Fact]
		public void TheAvatarIsDrawnOverAPieceItStandsBeforeAndUnderOneItStandsBehind()
		{
			var dir = DataCopy();
			Items(dir, Piece(31, 3, 1, -300, -700));	// a chair, its feet at -750
			var room = MyRoom(dir);
			Browsing(room);
			var chair = Find<MyRoomOnFloorFurniture>().GetComponent<UISprite>();
			var avatar = room.m_Chara.GetComponent<UIWidget>();
			foreach (var feet in new[] { -900, -600 })
			{
				TapFloor(room, -250, feet);
				Until(() => room.m_Chara.m_Mode == MYROOM_ACTION.WAIT && room.m_BottonFlg);
				Run(0.1f);
				Assert.Equal(feet < -750, avatar.depth > chair.depth);	// nearer the front: drawn over it
			}
		}
	}
}
