// The social area's jobs: chat, friends, the NG list, the profile popup, gifts, ranking, circles and the hub.
using System.Collections.Generic;
using System.Linq;
using Solnelix.MiniGames;
using Solnelix.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTests : Play
	{
		// from the program's start to the home screen as a new player, with the global UI's shortcut popup as the scene
		// holds it (the friends page's header needs it)
		static void Home(string dataDir = null)
		{
			BootToHome("Tester", dataDir);
			var shortcut = new GameObject("ShortcutPopup");
			shortcut.transform.SetParent(GlobalUIController.Instance.transform, false);
			Wire(GlobalUIController.Instance, "m_Popups", new GlobalUIPopupBaseController[] { shortcut.AddComponent<GlobalUIShortcutPopupController>() });
		}

		static T Part<T>(Component owner, string field) where T : Component
		{
			return owner.transform.Find(field).GetComponent<T>();
		}

		// a serialized field that the scene would have set
		static void Wire(object owner, string field, object value)
		{
			var type = owner.GetType();
			System.Reflection.FieldInfo info = null;
			for (; info == null && type != null; type = type.BaseType) info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			info.SetValue(owner, value);
		}

		// a cell prefab as the scene keeps it: an inactive object carrying the cell's controller
		static GameObject CellPrefab<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.AddComponent<T>();
			return go;
		}

		// a friend-list cell as its prefab has it: the edit check box carries its collider and button
		static GameObject FriendCell<T>() where T : FriendCellBaseController
		{
			var go = CellPrefab<T>();
			var box = go.transform.Find("_checkBoxToggle").gameObject;
			box.AddComponent<BoxCollider>();
			box.AddComponent<UIButton>();
			return go;
		}

		// the open common popup (not the title's agreement), its message once set
		static CommonPopupController Popup()
		{
			return Object.FindObjectsOfType<CommonPopupController>().FirstOrDefault(p => !(p is ZendeTra.AgreementPopup) && !string.IsNullOrEmpty(Part<UILabel>(p, "m_Content").text));
		}

		static void Yes()
		{
			Until(() => Popup() != null, 5f);
			Popup().OnYesTap();
			Until(() => Popup() == null, 5f);
		}

		[Fact]
		public void ChatSendsATextAndAStampAndShowsOthersInTheRoomLog()
		{
			Home();
			var chat = ChatController.Instance;
			var sent = new List<string>();
			chat.OnSendChatMessage = (type, text) => sent.Add(text);
			chat.HasLog = true;
			chat.Show(true);
			chat.OnChatTap();
			Assert.True(chat.IsOpen);

			var input = Part<UIInput>(chat, "m_Input");
			input.value = "   ";
			chat.OnSendTap();
			input.value = "こんにちは";
			chat.OnSendTap();
			chat.StampClick(MessageTokenType.Stamp, "stamp_01");
			chat.FromServerShowMessage(MessageTokenType.Freeword, "やあ", new ChatInfo { playerID = 7, playerName = "ゲスト" }, (MyPageProfile)null);
			chat.AddNGList(8);
			chat.FromServerShowMessage(MessageTokenType.Freeword, "NG", new ChatInfo { playerID = 8, playerName = "NG" }, (MyPageProfile)null);
			Run(1);

			Assert.Equal(new[] { "こんにちは", "stamp_01" }, sent);
			Assert.Equal("", input.value);
			var log = ChatLogController.Instance.GetLines(MessageModel.TYPE.ROOM);
			Assert.Equal(new[] { "こんにちは", "stamp_01", "やあ" }, log.Select(l => l.Content));
			Assert.Equal(new[] { true, false, true }, log.Select(l => l.IsText));
			Assert.True(ChatLogController.Instance.IsShow);
		}

		[Fact]
		public void ChatWithAFriendReadsTheirMessagesFromTheServer()
		{
			Home();
			var chat = ChatController.Instance;
			chat.HasLog = true;
			chat.ClearOthers();
			Until(() => chat.SearchTarget(2) != null, 5f);
			chat.SetTarget(chat.SearchTarget(2));
			chat.OnChatTap();
			var log = ChatLogController.Instance.GetLines(MessageModel.TYPE.PRIVATE);
			Until(() => log.Count == 2, 5f);
			Assert.Equal(new[] { "こんにちは", "やあ" }, log.Select(l => l.Content));
			Assert.Equal(new[] { false, true }, log.Select(l => l.IsPlayer));
		}

		[Fact]
		public void ANewFriendMessageIsToldOnTheHomeScreenByTheMiniChat()
		{
			var dir = DataCopy();
			Home(dir);
			var mini = MiniChatController.Instance;	// the home's mini chat: its text line prefab, as its scene holds it
			var line = Shelved("ChatTextLine");
			line.AddComponent<ChatTextLine>();
			mini.ChatTextPrefab = line;
			mini.TakePolling();	// the home's first poll keeps the last message as seen
			Run(1);
			Assert.Null(mini.ContentRoot.GetComponentInChildren<ChatTextLine>());

			var last = System.IO.Path.Combine(dir, "api", "message", "last.json");
			System.IO.File.WriteAllText(last, System.IO.File.ReadAllText(last).Replace("\"message_body\": \"こんにちは\"", "\"message_body\": \"あとでね\"").Replace("\"updated_at\": 1500000000\n   },", "\"updated_at\": 1500000100\n   },"));
			mini.TakePolling();	// the home's next poll
			Until(() => mini.ContentRoot.GetComponentInChildren<ChatTextLine>() != null, 5f);
			var shown = mini.ContentRoot.GetComponentInChildren<ChatTextLine>();
			Assert.Equal("あとでね", Field<UILabel>(shown, "m_Text").text);
			Until(() => mini.ContentRoot.GetComponentInChildren<ChatTextLine>() == null, 10f);	// the toast slides away
		}

		// the text lines the chat log now shows
		static string[] Shown()
		{
			return Field<UITable>(ChatLogController.Instance, "m_Table").GetComponentsInChildren<ChatTextLine>().Select(l => Field<UILabel>(l, "m_Text").text).ToArray();
		}

		[Fact]
		public void ChatLogTabsShowTheLogOfTheirType()
		{
			Home();
			var chat = ChatController.Instance;
			chat.HasLog = true;
			chat.ClearOthers();
			Until(() => chat.SearchTarget(2) != null, 5f);
			chat.TargetData = chat.SearchTarget(2);
			chat.OnChatTap();
			chat.FromServerShowMessage(MessageTokenType.Freeword, "ルームです", new ChatInfo { playerID = 7, playerName = "ゲスト" }, (MyPageProfile)null);

			// the log tabs as the chat prefab has them: a list, a header and a title per message type, the lists in the paged view
			var go = new GameObject("LogTab");
			go.SetActive(false);
			var tabs = go.AddComponent<LogTabController>();
			var page = Part<UIScrollView>(tabs, "m_TabPage");
			page.gameObject.AddComponent<UICenterOnChild>();
			var lists = new BaseListController[4];
			var headers = new BaseTabHeaderController[4];
			var titles = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				var list = new GameObject("List" + i).AddComponent<LogListController>();
				list.transform.SetParent(page.transform, false);
				var view = Field<GameObject>(list, "m_ScrollView") ?? new GameObject("View" + i);
				Wire(list, "m_ScrollView", view);
				view.AddComponent<UITable>();
				view.AddComponent<UIScrollView>();
				lists[i] = list;
				headers[i] = new GameObject("Tab" + i).AddComponent<BaseTabHeaderController>();
				titles.Add(new GameObject("Title" + i));
			}
			Wire(tabs, "m_Lists", lists);
			Wire(tabs, "m_TabHeaders", headers);
			Wire(tabs, "m_Title", titles);
			go.SetActive(true);
			Run(0.1f);
			Assert.Equal(MessageModel.TYPE.ROOM, chat.MessageType);
			Assert.Equal(new[] { "ルームです" }, Shown());

			headers[1].SendMessage("OnClick");
			Until(() => Shown().Length == 2, 5f);
			Assert.Equal(new[] { "こんにちは", "やあ" }, Shown());
			Assert.Equal(new[] { false, true, false, false }, lists.Select(l => l.gameObject.activeSelf));
			Assert.Equal(new[] { false, true, false, false }, titles.Select(t => t.activeSelf));

			headers[0].SendMessage("OnClick");
			Assert.Equal(MessageModel.TYPE.ROOM, chat.MessageType);
			Assert.Equal(new[] { "ルームです" }, Shown());
		}

		[Fact]
		public void FriendsPageListsAcceptsARequestFindsAPlayerAndDeletesInEditMode()
		{
			Home();
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.FriendListPage), 0);
			Until(() => ZendeTra.FriendListPage.Instance != null, 5f);
			var page = ZendeTra.FriendListPage.Instance;
			var friends = Part<FriendTableViewController>(page, "m_FriendTable");
			var requests = Part<RequestTableViewController>(page, "m_RequestTable");
			var search = Part<SearchTableViewController>(page, "m_SearchTable");
			Wire(friends, "_prefabTableViewCell", FriendCell<FriendCellController>());
			Wire(requests, "_prefabTableViewCell", FriendCell<RequestCellController>());
			var searchCell = FriendCell<SearchCellController>();
			searchCell.transform.Find("_requestButton").gameObject.AddComponent<UISprite>();
			Wire(search, "_prefabTableViewCell", searchCell);
			Wire(friends, "_prefabEmptyImgTableViewCell", CellPrefab<FriendEmptyCellController>());
			Wire(requests, "_prefabEmptyImgTableViewCell", CellPrefab<FriendEmptyCellController>());
			Until(() => page.FriendDataList.Count == 2 && !page.IsMask, 5f);
			Run(1);
			Assert.Equal(new[] { "フレンドA", "フレンドB" }, page.FriendDataList.Select(f => f.UserName));
			Assert.Equal("1", Part<UILabel>(page, "m_BadgeLabel").text);

			page.OnRequestTabClick();
			requests.SendMessage("OnConfirmButtonClick", (object)0);
			Yes();
			Until(() => page.FriendDataList.Count == 3 && !page.IsMask, 5f);
			Assert.Empty(page.RequestDataList);
			Assert.False(Part<Transform>(page, "m_Badge").gameObject.activeSelf);

			page.OnSearchTabClick();
			Part<UIInput>(page, "m_SearchInput").value = "100005";
			page.OnSearchButtonClick();
			Until(() => search.GetComponentInChildren<SearchCellController>() != null && !page.IsMask, 5f);
			Run(0.5f);
			var found = search.GetComponentInChildren<SearchCellController>();
			var request = found.transform.Find("_requestButton").GetComponent<UIButton>();
			Assert.True(request.isEnabled);
			request.SendMessage("OnClick");
			Yes();
			Until(() => !request.isEnabled && !page.IsMask, 5f);

			page.OnFriendTabClick();
			page.OnEditButtonClick();
			Assert.True(page.IsEditMode);
			page.ModifyDelteFriendList(true, page.FriendDataList[0]);
			page.OnDeleteButtonClick();
			Yes();
			Until(() => page.FriendDataList.Count == 2 && !page.IsEditMode, 5f);
			Assert.DoesNotContain(page.FriendDataList, f => f.UserName == "フレンドA");
		}

		[Fact]
		public void GiftBoxReceivesOneGiftThenAll()
		{
			Home();
			var single = (Component)Resources.Load("zendetra.maintenancereceivesinglepopup/", typeof(Beltelio.UI.Page));
			Wire(single, "m_ItemGameObject", CellPrefab<GiftItemCellController>());
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.GiftBoxPage), 0);
			Until(() => Object.FindObjectOfType<ZendeTra.GiftBoxPage>() != null, 5f);
			var page = Object.FindObjectOfType<ZendeTra.GiftBoxPage>();
			var table = Part<GiftItemTableView>(page, "m_Table");
			Wire(table, "_prefabTableViewCell", CellPrefab<GiftItemCellController>());
			Until(() => page.GiftDataList.Count == 2 && !NavigationHelper.Instance.IsNavigating, 5f);
			Assert.True(Part<UIButton>(page, "m_ReceiveAllButton").isEnabled);
			Assert.Equal(2, table.GetComponentsInChildren<GiftItemCellController>().Length);
			Assert.Equal(new[] { 100, 5 }, page.GiftDataList.Select(g => g.ItemNumber));

			page.SendMessage("OnReceiveClick", (object)1);
			System.Func<ZendeTra.MaintenanceReceiveSinglePopup> popup = () => Object.FindObjectOfType<ZendeTra.MaintenanceReceiveSinglePopup>();
			Until(() => popup() != null && popup().GetComponentsInChildren<GiftItemCellController>(true).Length == 1, 5f);
			popup().OnYesTap();
			Until(() => popup() == null, 5f);

			page.OnReceiveAllClick();
			Until(() => popup() != null && popup().GetComponentsInChildren<GiftItemCellController>(true).Length == 2, 5f);
		}

		[Fact]
		public void CommunicationHubShowsNewRequestsAndTheLastMessageAndLeadsToFriends()
		{
			Home();
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.ComuSceneController), null);
			Until(() => Object.FindObjectOfType<ZendeTra.ComuSceneController>() != null, 5f);
			var hub = Object.FindObjectOfType<ZendeTra.ComuSceneController>();
			var topics = Part<ComuTopicController>(hub, "m_TopicController");
			Until(() => topics.Topics != null && topics.Topics.Count == 2, 5f);
			Run(0.5f);
			var lines = Part<UITable>(topics, "m_Table").GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
			Assert.Contains("申請者C : " + Solnelix.SR.FriendRequestConfirm, lines);
			Assert.Contains("フレンドA : こんにちは", lines);

			hub.OnFriendListBtnTap();
			Until(() => CurrentPage == typeof(ZendeTra.FriendListPage), 5f);
		}

		// a ranking list as the ranking prefab has it: the table it fills and its cell prefabs (reward page, top, others,
		// the three empty lines)
		static void WireRankingList(Component list)
		{
			var parent = Part<Transform>(list, "m_Parent").gameObject;
			parent.AddComponent<UITable>();
			parent.AddComponent<UIScrollView>();
			var reward = Shelved("RewardCell");
			var rewardPage = reward.AddComponent<RankingRewardPage>();
			Part<Transform>(rewardPage, "m_Parent").gameObject.AddComponent<UITable>();
			var rank = Shelved("RewardRank");
			rank.AddComponent<RankingRewardRank>();
			var item = Shelved("RewardItem");
			item.AddComponent<GiftItemCellController>();
			Wire(Part<Teldanor.UIPrefabReference>(rewardPage, "m_Prefabs"), "m_Prefabs", new[] { rank, item });
			var high = Shelved("HighCell");
			high.AddComponent<RankingCellController>();
			var low = Shelved("LowCell");
			low.AddComponent<RankingCellController>();
			Wire(Part<Teldanor.UIPrefabReference>(list, "m_Prefabs"), "m_Prefabs", new[] { reward, high, low, Shelved("Empty"), Shelved("EmptyList"), Shelved("EmptyFriend") });
		}

		[Fact]
		public void RankingShowsHighAndTotalByGameAndTheRewards()
		{
			Home();
			var prefab = (RankingSceneController)Resources.Load("rankingscenecontroller/", typeof(Beltelio.UI.Page));
			foreach (var name in new[] { "m_HighList", "m_TotalList", "m_RewardList" }) WireRankingList(Part<RankingList>(prefab, name));
			NavigationHelper.Instance.Navigate(typeof(RankingSceneController), null);
			Until(() => Object.FindObjectOfType<RankingSceneController>() != null, 5f);
			var page = Object.FindObjectOfType<RankingSceneController>();
			var high = Part<RankingList>(page, "m_HighList");
			Until(() => high.GetComponentsInChildren<RankingCellController>().Length == 3, 5f);
			Assert.Equal(new[] { "フレンドA", "プレイヤー", "ライバル" }, high.GetComponentsInChildren<UILabel>().Where(l => l.name == "_nameLabel").Select(l => l.text));
			Assert.Equal(new[] { "900", "800", "700" }, high.GetComponentsInChildren<UILabel>().Where(l => l.name == "_score").Select(l => l.text));

			page.OnTotalTabClick();
			var total = Part<RankingList>(page, "m_TotalList");
			Until(() => total.GetComponentsInChildren<RankingCellController>().Length == 3, 5f);
			Assert.False(high.gameObject.activeSelf);

			page.OnRewardTabClick();
			var rewards = Part<RankingList>(page, "m_RewardList");
			Until(() => rewards.GetComponentsInChildren<RankingRewardPage>().Length == 2, 5f);
			Assert.Equal(new[] { 2, 1 }, rewards.GetComponentsInChildren<RankingRewardPage>().Select(r => r.GetComponentsInChildren<GiftItemCellController>().Length));

			page.OnNextGameClick();
			Assert.Equal((int)RANKING_TYPE.HIGH_TRUCK, page.Game);
			Until(() => page.Rewards.Count == 1, 5f);
		}

		[Fact]
		public void NGListShowsTheBlockedPlayerAndUnblocksThem()
		{
			Home();
			Wire(LiveThumbTexture.Instance, "m_Sample", new Texture2D(300, 300));
			Wire(LiveThumbTexture.Instance, "m_SmallSample", new Texture2D(50, 50));
			var go = new GameObject("NGList");
			go.SetActive(false);
			var list = go.AddComponent<NGListTableViewController>();
			Wire(list, "_prefabTableViewCell", FriendCell<NGListCellController>());
			go.SetActive(true);
			Until(() => list.GetComponentInChildren<NGListCellController>() != null, 5f);
			var cell = list.GetComponentInChildren<NGListCellController>();
			Assert.Equal("NGユーザー", Part<UILabel>(cell, "_nameLabel").text);

			cell.OnUnlock();
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal("NG解除しました。", Part<UILabel>(Popup(), "m_Content").text);
		}

		[Fact]
		public void NGWordsAreNotSentInChatAndMarkTheCircleInput()
		{
			Home();
			var chat = ChatController.Instance;
			var sent = new List<string>();
			chat.OnSendChatMessage = (type, text) => sent.Add(text);
			chat.OnChatTap();
			var input = Part<UIInput>(chat, "m_Input");
			input.value = "きみはばかだ";
			chat.OnSendTap();
			Until(() => Popup() != null, 5f);
			Assert.Empty(sent);
			Assert.Equal("きみはばかだ", input.value);

			var go = new GameObject("CircleName");
			go.SetActive(false);
			var check = go.AddComponent<CircleNGWordCheck>();
			var warning = new GameObject("NGWarning");
			Wire(check, "m_TergetObjects", new[] { warning });
			var text = Part<UIInput>(check, "m_TextInput");
			text.value = "たのしいサークル";
			go.SetActive(true);
			Run(0.1f);
			Assert.False(warning.activeSelf);
			text.value = "ばかサークル";
			Run(0.1f);
			Assert.True(warning.activeSelf);
		}

		[Fact]
		public void FriendDeleteSelectionStopsAtItsLimit()
		{
			Home();
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.FriendListPage), 0);
			Until(() => ZendeTra.FriendListPage.Instance != null && !ZendeTra.FriendListPage.Instance.IsMask && !NavigationHelper.Instance.IsNavigating, 5f);
			var page = ZendeTra.FriendListPage.Instance;
			page.OnEditButtonClick();
			var many = Enumerable.Range(100, ZendeTra.FriendListPage.MAX_DELETE_NUMBER + 1).Select(i => new FriendData(i, "F" + i, "", "")).ToList();
			foreach (var f in many) page.ModifyDelteFriendList(true, f);
			Assert.True(page.IsReachLimitDeleteNumber);
			Assert.Equal(Solnelix.SR.FriendDeleteButtonTitle(ZendeTra.FriendListPage.MAX_DELETE_NUMBER), Part<UILabel>(page, "m_DeleteButtonLabel").text);
			page.ModifyDelteFriendList(false, many[0]);
			Assert.False(page.IsReachLimitDeleteNumber);
			page.OnEditButtonClick();
			Assert.Equal(Solnelix.SR.FriendDeleteButtonTitle(0), Part<UILabel>(page, "m_DeleteButtonLabel").text);
		}

		[Fact]
		public void ProfilePopupSendsAFriendRequestAndOpensTheGiftPageWithItsConfirm()
		{
			Home();
			var other = new BasicProfile();
			other.SetBasicProfile(Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerInfoSlim>("{\"id\":6,\"nickname\":\"ライバル\",\"user_code\":100006,\"appeal_mark_id\":1}"), null);
			PopUp.CreateAvatarInforPopup(other);
			System.Func<ZendeTra.AvatarInforPopupController> popup = () => Object.FindObjectOfType<ZendeTra.AvatarInforPopupController>();
			Until(() => popup() != null, 5f);
			var request = Part<UIButton>(popup(), "m_RequestButton");
			popup().OnAddFriendTap();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.FriendRequestSuccessMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Assert.False(request.enabled);
			Yes();

			popup().OnPresentTap();
			Until(() => ZendeTra.SendGiftPage.Instance != null && ZendeTra.SendGiftPage.Instance.OtherProfile != null, 5f);
			var page = ZendeTra.SendGiftPage.Instance;
			Assert.Equal("ライバル", page.OtherProfile.Name);
			bool sent = false;
			PopUp.CreateSendGiftConfirmPopup(new SendGiftInfo(GameItemType.PaintPiece, null, page.OtherProfile, page.OtherAppearance) { OKAction = () => sent = true });
			Until(() => Popup() is ZendeTra.SendGiftPopupController, 5f);
			Assert.Equal(Solnelix.SR.GiftPopupSendGiftMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Assert.True(sent);
		}

		// a scene part's own widgets, deeper than the engine's placeholders go: each empty serialized widget field gets a child
		static void Deep(Component part)
		{
			foreach (var f in part.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
				if (typeof(UIWidget).IsAssignableFrom(f.FieldType) && f.GetValue(part) as Object == null)
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(part.transform, false);
					f.SetValue(part, go.AddComponent(f.FieldType));
				}
		}

		// a scene's row of parts under a parent, each with its own widgets
		static T[] Rows<T>(Component parent, int count) where T : Component
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				var item = new GameObject(typeof(T).Name + i).AddComponent<T>();
				item.transform.SetParent(parent.transform, false);
				Deep(item);
				return item;
			}).ToArray();
		}

		// an avatar's sprites as its prefab has them: each limb drawn on a base sprite
		static void Rig(AvatarController avatar)
		{
			foreach (var f in typeof(AvatarController).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Where(f => f.FieldType == typeof(UISprite)))
			{
				var part = (UISprite)f.GetValue(avatar);
				if (part == null)
				{
					part = new GameObject(f.Name).AddComponent<UISprite>();
					part.transform.SetParent(avatar.transform, false);
					f.SetValue(avatar, part);
				}
				if (part.transform.parent.GetComponent<UISprite>() != null) continue;
				var limb = new GameObject(f.Name + "Base");
				limb.AddComponent<UISprite>();
				limb.transform.SetParent(part.transform.parent, false);
				part.transform.SetParent(limb.transform, false);
			}
		}

		// the profile popup of player 6 ("ライバル"), once its status is in
		static ZendeTra.AvatarInforPopupController Profile()
		{
			var atlas = new GameObject("share");	// the packed avatar atlas is art: a blank one
			atlas.transform.SetParent(ShareTexture.Instance.transform, false);
			typeof(ShareTexture).GetProperty("Atlas").SetValue(ShareTexture.Instance, atlas.AddComponent<UIAtlas>());
			var prefab = Prefab<ZendeTra.AvatarInforPopupController>();
			foreach (var mark in prefab.GetComponentsInChildren<MarkInfoController>(true)) Deep(mark);	// the appeal mark's detail
			foreach (var avatar in prefab.GetComponentsInChildren<AvatarController>(true)) Rig(avatar);
			var display = prefab.GetComponentInChildren<AvatarInforDisplayController>(true);
			Wire(display, "m_PlaytimeItems", Rows<PlaytimeItem>(display, 3));	// the three play-time rows
			Wire(display, "m_ItemIcons", Rows<EquipmentIconController>(display, 3));	// head, body and foot
			var other = new BasicProfile();
			other.SetBasicProfile(Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerInfoSlim>("{\"id\":6,\"nickname\":\"ライバル\",\"user_code\":100006,\"appeal_mark_id\":1}"),
				Newtonsoft.Json.JsonConvert.DeserializeObject<AvatarAppearance>("{\"face_avatar_visual_id\":2,\"hair_avatar_visual_id\":1}"));
			PopUp.CreateAvatarInforPopup(other);
			Until(() => Object.FindObjectOfType<ZendeTra.AvatarInforPopupController>() != null, 5f);
			Run(0.5f);
			return Object.FindObjectOfType<ZendeTra.AvatarInforPopupController>();
		}

		[Fact]
		public void ProfilePopupLeadsToTheirRoom()
		{
			Home();
			Profile().OnMyRoomTap();
			Until(() => CurrentPage == typeof(MyRoomSceneController), 10f);
			var room = Object.FindObjectOfType<MyRoomSceneController>();
			Assert.Equal(6, room.m_MyRoomSceneData.m_PlayerImfoSlim.Id);
			Assert.False(room.m_IsMyRoom);
		}

		[Fact]
		public void ProfilePopupInvitesAPlayerWithoutACircleToMine()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"circle_id\": 0", "\"circle_id\": 31"));
			var profile = System.IO.Path.Combine(dir, "api", "profile.json");
			System.IO.File.WriteAllText(profile, System.IO.File.ReadAllText(profile).Replace("\"can_circle_invitation\": false", "\"can_circle_invitation\": true"));
			Home(dir);
			var popup = Profile();
			var button = Part<UIButton>(popup, "m_CircleButton");
			Assert.True(button.isEnabled);
			Assert.Equal("crt_btn_circle_invite", Part<UISprite>(popup, "m_CircleButtonIcon").spriteName);

			popup.CirclePromotion();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CirclePersuadeMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CirclePersuadeSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
			Assert.False(button.isEnabled);
			Assert.Equal("crt_btn_circle_off", Part<UISprite>(popup, "m_CircleButtonIcon").spriteName);
		}

		[Fact]
		public void ProfilePopupSendsAYellThatClearsTheDayTaskAndAllTasks()
		{
			var dir = DataCopy();
			var yell = System.IO.Path.Combine(dir, "api", "yell", "send.json");
			System.IO.File.WriteAllText(yell, System.IO.File.ReadAllText(yell).Replace("\"complete_all_reward\": null", "\"complete_all_reward\": {\"item_type\": 4, \"item_id\": 0, \"amount\": 300}"));	// the day's last task
			Home(dir);
			var popup = Profile();
			popup.OnYellTap();
			Until(() => Popup() != null, 5f);
			Assert.Equal(string.Format(Solnelix.SR.YellMessage, "ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Popup().OnYesTap();
			System.Func<ZendeTra.DailyTaskCompletedPopup> task = () => Object.FindObjectOfType<ZendeTra.DailyTaskCompletedPopup>();
			Until(() => task() != null, 5f);
			Assert.Equal(Solnelix.SR.DailyBoardTaskYell(2), Part<UILabel>(task(), "_taskDescriptionLabel").text);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedFriendPoint(10), Part<UILabel>(task(), "_rewardMsg").text);
			task().OnYesTap();
			Until(() => Object.FindObjectOfType<GetItemPopupController>() != null, 5f);
			var all = Object.FindObjectOfType<GetItemPopupController>();
			Assert.Equal(Solnelix.SR.QuotaComplete, Part<UILabel>(all, "m_Title").text);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedCoin(300), Part<UILabel>(all, "m_Message").text);
		}

		[Fact]
		public void APieceIsSentAsAGiftFromTheProfilesGiftPage()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"user_paint_piece\": []", "\"user_paint_piece\": [{\"id\": 1, \"user_id\": 1, \"paint_piece_id\": 1, \"is_set\": 0, \"having_amount\": 2}]"));
			Home(dir);
			// the gift page as its prefab has it: opened for a present, its piece list with the header row, the painting's
			// row and the piece prefab
			var gifts = Prefab<ZendeTra.SendGiftPage>();
			gifts.EnteranceType = BasicGiftData.EnteranceType.FromSendGiftPage;
			var list = Field<PieceTableViewController>(gifts, "_pieceTableViewController");
			Wire(list, "_prefabGiftTypeCell", CellPrefab<UITableViewCell>());
			var row = CellPrefab<UITableViewCell>();
			var rowCell = row.AddComponent<PieceCellController>();
			var piece = Shelved("Piece");
			piece.AddComponent<BoxCollider>();
			piece.AddComponent<PieceController>();
			Wire(rowCell, "_prefabGift", piece);
			Wire(list, "_prefabTableViewCell", row);
			Profile().OnPresentTap();
			Until(() => Object.FindObjectsOfType<PieceController>().Length == 6, 5f);	// the painting's six pieces

			Object.FindObjectsOfType<PieceController>().OrderBy(p => p.transform.GetSiblingIndex()).First().SendMessage("OnClick");	// the one held twice
			Until(() => Popup() is ZendeTra.SendGiftPopupController, 5f);
			Assert.Equal(Solnelix.SR.GiftPopupSendGiftMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.GiftPopupSendMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Assert.Equal(1, Beltelio.Data.GameDb.From<PaintPieceCollectionInfo>().Single(p => p.Data.Id == 1).Amount);
			Popup().OnYesTap();
			Until(() => Object.FindObjectOfType<ZendeTra.DailyTaskCompletedPopup>() != null, 5f);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedFriendPoint(10), Part<UILabel>(Object.FindObjectOfType<ZendeTra.DailyTaskCompletedPopup>(), "_rewardMsg").text);
		}

		// the circle input panel as its prefab has it: each row carries its input and counter, the pickers their editors
		static GameObject CircleInputPrefab()
		{
			var go = Shelved("CircleInputNavItem");
			go.AddComponent<UINavigationItem>();
			go.AddComponent<NavigationItemIndentifier>();
			go.AddComponent<CircleInputController>();
			foreach (var row in new[] { "KeyWord", "ID", "CircleName", "CircleComment" })
			{
				var t = Find(go, row);
				var count = t.AddComponent<CircleInputTextCount>();
				Wire(count, "m_TextInput", t.AddComponent<UIInput>());
				if (row == "CircleComment") Wire(count, "m_MaxCount", 60);
			}
			Find(go, "PolicyEdit").AddComponent<CirclePolicyEdit>();
			Find(go, "RequestEdit").AddComponent<CircleRequestEdit>();
			Find(go, "OKButton").AddComponent<UILabel>();
			return go;
		}

		static GameObject Find(GameObject root, string name)
		{
			return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
		}

		// the circle screen from its prefab wired as the scene has it (menu and info items, input, search and settings
		// panels, back button), its tutorial already seen; gives the menu (shown to a player without a circle)
		static CircleMenuController CircleMenu()
		{
			var prefab = (CircleSceneController)Resources.Load("circlescenecontroller/", typeof(Beltelio.UI.Page));
			prefab.GetComponentsInChildren<UINavigationItem>(true).First(i => i.name == "CircleMenuNavItem").gameObject.AddComponent<CircleMenuController>();
			var items = typeof(CircleSceneController).GetField("m_NavItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(prefab);
			Wire(items, "CircleInputNavItem", CircleInputPrefab());
			Wire(items, "CircleSearchNavItem", CircleSearchPrefab());
			var setting = Shelved("CircleSettingNavItem");
			setting.AddComponent<UINavigationItem>();
			setting.AddComponent<NavigationItemIndentifier>();
			setting.AddComponent<CircleSettingController>();
			Wire(items, "CircleSettingNavItem", setting);
			prefab.GetComponentsInChildren<UINavigationItem>(true).First(i => i.name == "CircleInfoNavItem").gameObject.AddComponent<CircleInfoController>();
			Part<Transform>(prefab, "m_NavigateBackButton").gameObject.AddComponent<UIButton>();
			PlayerPrefs.SetInt("Tutorial_CircleSceneController(Clone)", 1);
			NavigationHelper.Instance.Navigate(typeof(CircleSceneController), null);
			Until(() => Object.FindObjectOfType<CircleSceneController>() != null && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(0.5f);
			return Object.FindObjectOfType<CircleMenuController>();
		}

		static GameObject CircleSearchPrefab()
		{
			var go = Shelved("CircleSearchNavItem");
			go.AddComponent<UINavigationItem>();
			go.AddComponent<NavigationItemIndentifier>();
			var search = go.AddComponent<CircleSearchController>();
			Part<Transform>(search, "m_TableList").gameObject.AddComponent<UIScrollView>();
			Wire(search, "m_CircleCell", Shelved("CircleCell").AddComponent<CircleCellInfo>().gameObject);
			return go;
		}

		// the circle scene's prefab with its nav-item block, for a test to add the panels it drives
		static object CircleNavItems()
		{
			var prefab = (CircleSceneController)Resources.Load("circlescenecontroller/", typeof(Beltelio.UI.Page));
			return typeof(CircleSceneController).GetField("m_NavItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(prefab);
		}

		static string[] CircleNames()
		{
			return Object.FindObjectsOfType<CircleCellInfo>().Select(c => Part<UILabel>(c, "m_Name").text).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void CircleRecommendListShowsCirclesAndAFullOneTakesNoRequest()
		{
			Home();
			var go = Shelved("CircleRecommendNavItem");
			go.AddComponent<UINavigationItem>();
			go.AddComponent<NavigationItemIndentifier>();
			var recommend = go.AddComponent<CircleRecommendController>();
			Part<Transform>(recommend, "m_TableList").gameObject.AddComponent<UIScrollView>();
			Wire(recommend, "m_CircleCell", Shelved("CircleCell").AddComponent<CircleCellInfo>().gameObject);
			Wire(CircleNavItems(), "CircleRecommendNavItem", go);
			CircleMenu().OnRecommendCleck();
			Until(() => Object.FindObjectsOfType<CircleCellInfo>().Length == 2, 5f);
			Assert.Equal(new[] { "ガッツリ部", "わいわい広場" }, CircleNames());
			var cells = Object.FindObjectsOfType<CircleCellInfo>().OrderBy(c => Part<UILabel>(c, "m_Name").text).ToArray();
			Assert.Equal("30/30", Part<UILabel>(cells[0], "m_Member").text);
			Assert.False(Part<UIButton>(cells[0], "m_RequestButton").isEnabled);
			Assert.True(Part<UIButton>(cells[1], "m_RequestButton").isEnabled);
		}

		[Fact]
		public void CircleInvitationsLeaveOutNGSendersAndOneIsDeclined()
		{
			Home();
			var go = Shelved("CircleInviteNavItem");
			go.AddComponent<UINavigationItem>();
			go.AddComponent<NavigationItemIndentifier>();
			var invites = go.AddComponent<CircleInvitationController>();
			Part<Transform>(invites, "m_TableList").gameObject.AddComponent<UIScrollView>();
			Wire(invites, "m_CircleCell", Shelved("CircleCell").AddComponent<CircleCellInfo>().gameObject);
			var pager = Field<TextPagerController>(invites.m_PageSet, "_Pager");
			Wire(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());
			Wire(CircleNavItems(), "CircleInviteNavItem", go);
			CircleMenu().OnInviteClick();
			Until(() => Object.FindObjectOfType<CircleCellInfo>() != null, 5f);
			var cell = Assert.Single(Object.FindObjectsOfType<CircleCellInfo>());	// the NG player's invitation is left out
			Assert.Equal("たのしいサークル", Part<UILabel>(cell, "m_Name").text);
			Assert.Equal("フレンドA", Part<UILabel>(cell, "m_InvitationUserName").text);
			Assert.True(Part<Transform>(cell, "m_Invitation").gameObject.activeSelf);

			cell.OnNgClick();
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CirclePersuadeListRefusalSuccessMsg("たのしいサークル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Until(() => Object.FindObjectOfType<CircleCellInfo>() == null, 5f);
		}

		// the policy/join picker popup as its prefab has it: a toggle under a parent named for each choice, "None" last
		static void WirePolicyPopup()
		{
			var popup = Prefab<CirclePolicySelectPopupController>();
			System.Func<string[], int, UIToggle[]> toggles = (names, group) => names.Select(n =>
			{
				var parent = new GameObject(n);
				parent.transform.SetParent(popup.transform, false);
				var t = new GameObject("Toggle").AddComponent<UIToggle>();
				t.transform.SetParent(parent.transform, false);
				t.group = group;
				return t;
			}).ToArray();
			Wire(popup, "m_PolicyToggles", toggles(new[] { "Waiwai", "Mattari", "MyPace", "Gattsuri", "None" }, 1));
			Wire(popup, "m_RequestToggles", toggles(new[] { "Auto", "Judge", "No", "None" }, 2));
		}

		[Fact]
		public void CircleSearchByConditionsPicksAPolicyAndListsWhatIsFound()
		{
			Home();
			WirePolicyPopup();
			CircleMenu().OnSearchCleck();
			var input = CircleInput();
			var policy = Find(input.gameObject, "PolicyEdit").GetComponent<CirclePolicyEdit>();
			Assert.Equal(eCirclePolicyType.None, policy.PolicyType);
			policy.OnChangePolicyButton();
			System.Func<CirclePolicySelectPopupController> picker = () => Object.FindObjectOfType<CirclePolicySelectPopupController>();
			Until(() => picker() != null, 5f);
			Run(0.1f);
			var choices = Field<UIToggle[]>(picker(), "m_PolicyToggles");
			Assert.True(choices[4].value);
			Assert.False(Field<UIToggle[]>(picker(), "m_RequestToggles")[0].transform.parent.gameObject.activeSelf);
			choices[1].SendMessage("OnClick");
			Assert.False(choices[4].value);
			picker().OnBackTap();
			Until(() => picker() == null, 5f);
			Assert.Equal(eCirclePolicyType.Mattari, policy.PolicyType);
			Assert.Equal("policy_mattari", Part<UISprite>(policy, "PolicySprite").spriteName);

			Find(input.gameObject, "KeyWord").GetComponent<UIInput>().value = "クラブ";
			input.OnOKClick();
			Until(() => Object.FindObjectOfType<CircleCellInfo>() != null, 5f);
			Assert.Equal(new[] { "まったりクラブ" }, CircleNames());
		}

		[Fact]
		public void CircleMembersAreListedHostFirstAndTheHostRemovesOne()
		{
			HomeAsCircleHost();
			var members = Shelved("CircleMemberNavItem");
			members.AddComponent<UINavigationItem>();
			members.AddComponent<NavigationItemIndentifier>();
			var list = members.AddComponent<CircleMemberController>();
			list.m_UITable.gameObject.AddComponent<UIScrollView>();
			var pager = Field<TextPagerController>(list.m_PageSet, "_Pager");
			Wire(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());
			list.m_DeleteButton.AddComponent<UILabel>();
			var cell = FriendCell<CircleMemberCellController>();
			cell.AddComponent<UITableViewCell>();
			cell.transform.SetParent(members.transform.parent, false);
			cell.SetActive(true);
			list.m_CircleMemberCellPrefab = cell;
			Wire(CircleNavItems(), "CircleMemberNavItem", members);
			CircleMenu();
			var info = Object.FindObjectOfType<CircleInfoController>();
			Until(() => Part<UILabel>(info, "m_Name").text == "たのしいサークル", 5f);

			info.OnMemberClick();
			System.Func<CircleMemberCellController[]> cells = () => Object.FindObjectsOfType<CircleMemberCellController>().OrderBy(c => c.transform.GetSiblingIndex()).ToArray();
			Until(() => cells().Length == 3, 5f);
			Assert.Equal(new[] { "プレイヤー", "サブC", "メンバーB" }, cells().Select(c => Part<UILabel>(c, "_nameLabel").text));
			Assert.True(Part<UISprite>(cells()[0], "_leader").gameObject.activeSelf);
			var page = Object.FindObjectOfType<CircleMemberController>();
			Assert.True(page.m_EditButton.gameObject.activeSelf);

			page.OnEditButtonClick();
			Run(0.5f);
			var box = Part<UIToggle>(cells()[2], "_checkBoxToggle");
			Assert.True(box.gameObject.activeSelf);
			Assert.False(Part<UIToggle>(cells()[0], "_checkBoxToggle").gameObject.activeSelf);
			box.SendMessage("OnClick");
			Assert.Equal("削除(1/10)", page.DeleteButtonLabel.text);
			page.DeleteMemberClick();
			Yes();
			Until(() => cells().Length == 2, 5f);
			Assert.Equal(new[] { "プレイヤー", "サブC" }, cells().Select(c => Part<UILabel>(c, "_nameLabel").text));
		}

		// a prefab kept out of the scene: active itself, under an inactive shelf
		static GameObject Shelved(string name)
		{
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var go = new GameObject(name);
			go.transform.SetParent(shelf.transform, false);
			return go;
		}

		// the circle's name input screen, once it is up
		static CircleInputController CircleInput()
		{
			Until(() => Object.FindObjectOfType<CircleInputController>() != null, 5f);
			Run(0.5f);
			return Object.FindObjectOfType<CircleInputController>();
		}

		// an NG name is refused with the NG-word error; a clean one is confirmed and saved with the success message
		void NgNameRefusedThenNameSaved(CircleInputController input, UIInput name, string clean, string success)
		{
			name.value = "ばかサークル";
			input.OnOKClick();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleErrorCreateNgword, Part<UILabel>(Popup(), "m_Content").text);
			Popup().OnYesTap();
			Until(() => Popup() == null, 5f);

			name.value = clean;
			input.OnOKClick();
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(success, Part<UILabel>(Popup(), "m_Content").text);
		}

		[Fact]
		public void CircleIsCreatedFromTheMenuAndAnNGNameIsRefused()
		{
			Home();
			CircleMenu().OnCreateCleck();
			var input = CircleInput();
			var name = Find(input.gameObject, "CircleName").GetComponent<UIInput>();

			NgNameRefusedThenNameSaved(input, name, "たのしいサークル", Solnelix.SR.CircleCreateSuccessMsg);
		}

		[Fact]
		public void CircleIsFoundByItsCodeAndAJoinRequestIsSent()
		{
			Home();
			CircleMenu().OnSearchCleck();
			var input = CircleInput();
			Find(input.gameObject, "ID").GetComponent<UIInput>().value = "100000032";
			input.OnOKClick();
			Until(() => Object.FindObjectOfType<CircleCellInfo>() != null, 5f);
			var cell = Object.FindObjectOfType<CircleCellInfo>();
			Assert.Equal("まったりクラブ", Part<UILabel>(cell, "m_Name").text);
			Assert.Equal("5/30", Part<UILabel>(cell, "m_Member").text);
			Assert.True(Part<UIButton>(cell, "m_RequestButton").isEnabled);

			cell.OnRequestClick();
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleRequestSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}
	
		// home as the host of circle 31
		void HomeAsCircleHost()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"circle_id\": 0", "\"circle_id\": 31"));
			var find = System.IO.Path.Combine(dir, "api", "circle", "find.json");
			System.IO.File.WriteAllText(find, System.IO.File.ReadAllText(find).Replace("\"id\": 2,", "\"id\": 1,"));
			Home(dir);
		}

		[Fact]
		public void CircleHostEditsTheSettingsAndAnNGNameIsRefused()
		{
			HomeAsCircleHost();
			CircleMenu();
			var circle = Object.FindObjectOfType<CircleInfoController>();
			Until(() => Part<UILabel>(circle, "m_Name").text == "たのしいサークル", 5f);
			circle.OnSettingClick();
			Until(() => Object.FindObjectOfType<CircleSettingController>() != null, 5f);
			Run(0.5f);
			Object.FindObjectOfType<CircleSettingController>().OnEditCircleOption();
			var input = CircleInput();
			var name = Find(input.gameObject, "CircleName").GetComponent<UIInput>();
			Assert.Equal("たのしいサークル", name.value);
			Assert.Equal(eCirclePolicyType.Waiwai, Find(input.gameObject, "PolicyEdit").GetComponent<CirclePolicyEdit>().PolicyType);

			NgNameRefusedThenNameSaved(input, name, "あたらしいサークル", Solnelix.SR.CircleEditSuccessMsg);
		}

		[Fact]
		public void CircleHostAcceptsAJoinRequest()
		{
			HomeAsCircleHost();
			var prefab = (CircleSceneController)Resources.Load("circlescenecontroller/", typeof(Beltelio.UI.Page));
			var members = Shelved("CircleMemberNavItem");
			members.AddComponent<UINavigationItem>();
			members.AddComponent<NavigationItemIndentifier>();
			var list = members.AddComponent<CircleMemberController>();
			list.m_UITable.gameObject.AddComponent<UIScrollView>();
			var pager = Field<TextPagerController>(list.m_PageSet, "_Pager");
			Wire(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());	// the pager's page label, deeper than the placeholders go
			var cell = FriendCell<CircleRequestCellController>();
			cell.transform.SetParent(members.transform.parent, false);
			cell.SetActive(true);
			list.m_CircleReqestCellPrefab = cell;
			list.m_EmptyRequestCell = Shelved("EmptyRequest");
			var items = typeof(CircleSceneController).GetField("m_NavItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(prefab);
			Wire(items, "CircleMemberNavItem", members);
			CircleMenu();
			var info = Object.FindObjectOfType<CircleInfoController>();
			Until(() => Part<UILabel>(info, "m_Name").text == "たのしいサークル", 5f);

			info.OnRequestListClick();
			Until(() => Object.FindObjectOfType<CircleRequestCellController>() != null, 5f);
			var request = Object.FindObjectOfType<CircleRequestCellController>();
			Assert.Equal("申請者D", Part<UILabel>(request, "_nameLabel").text);
			request.SendMessage("OnConfirmButtonClick", (object)null);
			Yes();
			Until(() => Object.FindObjectOfType<CircleRequestCellController>() == null, 5f);
			Assert.False(Object.FindObjectOfType<CircleMemberController>().m_EditButton.isEnabled);
		}

		[Fact]
		public void CircleMemberSeesTheirCircleAndLeavesIt()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"circle_id\": 0", "\"circle_id\": 31"));
			Home(dir);
			CircleMenu();
			var info = Object.FindObjectOfType<CircleInfoController>();
			Until(() => Part<UILabel>(info, "m_Name").text == "たのしいサークル", 5f);
			Assert.Equal("2/30", Part<UILabel>(info, "m_Member").text);
			Assert.Equal("フレンドA", Part<UILabel>(info, "m_HostName").text);

			info.OnSettingClick();
			Until(() => Object.FindObjectOfType<CircleSettingController>() != null, 5f);
			Run(0.5f);
			Object.FindObjectOfType<CircleSettingController>().OnCircleLeave();
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleLeaveSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}
	}
}
