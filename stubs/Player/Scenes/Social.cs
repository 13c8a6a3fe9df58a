// Scene data of the social area: the chat, the mini chat, the profile popup, friends, gifts, ranking and circles. See
// SceneData.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void Social()
		{
			Chat();
			Profile();
			Friends();
			Gifts();
			Ranking();
			Circle();
			NGList();
		}

		// the chat: its log and its object in the boot scene (the log first, as the chat finds it awake), a line's avatar
		// opening the player's profile, the text box sending on submit, the panel's text and image stamp buttons and their
		// popups, the log tabs (a list, a header and a title per message type, the lists in a paged view); the mini chat's
		// text line
		static void Chat()
		{
			var log = new GameObject("ChatLog");
			log.transform.SetParent(scene.transform, false);
			var line = Field<ChatTextLine>(log.AddComponent<ChatLogController>(), "m_TextLinePrefab");
			Tap(Field<UITexture>(line, "m_Avatar").gameObject, line, "OnAvatarIconClick");
			var go = new GameObject("ChatController");
			go.transform.SetParent(scene.transform, false);
			var chat = go.AddComponent<ChatController>();
			var input = Field<UIInput>(chat, "m_Input");
			input.onSubmit.Add(new EventDelegate(chat, "OnSendTap"));
			var panel = Field<GameObject>(chat, "m_ChatPanel");
			Tap(NewChild(panel.transform, "TextStampButton"), chat, "OnTextStampTap");
			Tap(NewChild(panel.transform, "ImageStampButton"), chat, "OnImageStampTap");
			var tabs = Field<GameObject>(Field<ChatTabController>(chat, "m_ChatTab"), "m_ContentParent").AddComponent<LogTabController>();
			var page = Field<UIScrollView>(tabs, "m_TabPage");
			page.gameObject.AddComponent<UICenterOnChild>();
			var lists = new BaseListController[4];
			var headers = new BaseTabHeaderController[4];
			var titles = Field<List<GameObject>>(tabs, "m_Title");
			for (int i = 0; i < 4; i++)
			{
				var list = NewPart(page, "List" + i, typeof(LogListController)) as LogListController;
				var view = Field<GameObject>(list, "m_ScrollView");
				view.AddComponent<UITable>();
				view.AddComponent<UIScrollView>();
				lists[i] = list;
				var header = (LogTabHeaderController)NewPart(tabs, "Tab" + i, typeof(LogTabHeaderController));
				header.gameObject.AddComponent<UIButton>();
				headers[i] = header;
				titles.Add((GameObject)NewPart(tabs, "Title" + i, typeof(GameObject)));
			}
			Set(tabs, "m_Lists", lists);
			Set(tabs, "m_TabHeaders", headers);
			StampTabs(Field<ChatTabController>(Page<TextStampPopupController>(), "m_ChatTab"), true);
			StampTabs(Field<ChatTabController>(Page<ImageStampPopupController>(), "m_ChatTab"), false);
			var mini = SceneObject<MiniChatController>();
			Link(mini, "ChatTextPrefab", Shelved("ChatTextLine", typeof(ChatTextLine)));
			Link(mini, "ChatImagePrefab", Shelved("ChatImageLine", typeof(ChatImageLine)));
		}

		// a stamp popup's tabs (four kinds) and its stamp list: pages of stamp buttons in a grid, centred, with a pager
		static void StampTabs(ChatTabController tabs, bool text)
		{
			tabs.Tabs = Rows<ChatTabHeaderController>(tabs, 4);
			var list = text ? (ListBaseStampController)Child<ListTextStampController>(tabs, "m_TextContent") : Child<ListImageStampController>(tabs, "m_ImageContent");
			list.gameObject.AddComponent<UICenterOnChild>();
			var stamp = Shelved("Stamp", typeof(UIButton), typeof(StampController)).GetComponent<StampController>();
			Object.DestroyImmediate(text ? (Object)stamp.Image.gameObject : stamp.Label.gameObject);
			if (text) stamp.Image = null; else stamp.Label = null;
			var page = Shelved("StampPage", typeof(UIGrid), text ? typeof(TextStampPageController) : typeof(ImageStampPageController));
			Link(page.GetComponent<BaseStampPageController>(), "m_StampPrefab", stamp.gameObject);
			Link(list, "m_PagePrefab", page);
			var pager = Child<StampPagerController>(list, "m_PagerController");
			pager.gameObject.AddComponent<UIScrollBar>();
			pager.gameObject.AddComponent<UIGrid>();
			Link(pager, "m_PagerPrefab", Shelved("Pager", typeof(UISprite)));
		}

		// the profile popup: its buttons, the appeal mark's detail, the avatars' rigs, the three play-time rows and the head,
		// body and foot icons, each with its own widgets
		static void Profile()
		{
			var popup = Page<ZendeTra.AvatarInforPopupController>();
			foreach (var b in new[] { "Yell:OnYellTap", "Request:OnAddFriendTap", "Present:OnPresentTap", "Chat:OnChatTap", "RoomJump:OnRoomJumpTap", "NG:OnNGTap", "MyRoom:OnMyRoomTap", "Group:OnGroupTap", "Circle:CirclePromotion" })
				Tap(Field<UIButton>(popup, "m_" + b.Split(':')[0] + "Button").gameObject, popup, b.Split(':')[1]);
			Tap(NewChild(Field<GameObject>(popup, "m_Content").transform, "CloseButton"), popup, "OnBackTap");
			foreach (var mark in popup.GetComponentsInChildren<MarkInfoController>(true)) Fill(mark.gameObject, 1);
			foreach (var avatar in popup.GetComponentsInChildren<AvatarController>(true)) Rig(avatar);
			var display = popup.GetComponentInChildren<AvatarInforDisplayController>(true);
			Set(display, "m_PlaytimeItems", Rows<PlaytimeItem>(display, 3));
			Set(display, "m_ItemIcons", Rows<EquipmentIconController>(display, 3));
			// the game levels: pages of five plants in a centred grid, the pager's arrows
			var levels = Field<GameLevelPageController>(popup, "m_GameLevel");
			var arrows = Child<ArrowController>(levels, "m_Arrow");
			Child<UIButton>(arrows, "m_PrevArrow");
			Child<UIButton>(arrows, "m_NextArrow");
			var page = Shelved("GameLevelPage", typeof(AvatarInfoGamePlantPage)).GetComponent<AvatarInfoGamePlantPage>();
			Set(page, "m_GameLevel", Rows<AvatarInfoGamePlant>(page, 5));
			Set(Field<Teldanor.UIPrefabReference>(levels, "m_Prefabs"), "m_Prefabs", new[] { page.gameObject });
			var bannerBase = Field<GameObject>(levels, "m_BannerBase");
			bannerBase.AddComponent<UIGrid>();
			bannerBase.AddComponent<UICenterOnChild>();
		}

		// a row of scene parts under a parent, each with its own widgets
		static T[] Rows<T>(Component parent, int count) where T : Component
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				var item = (T)NewPart(parent, typeof(T).Name + i, typeof(T));
				Fill(item.gameObject, 1);
				return item;
			}).ToArray();
		}

		// the friends page: its tabs, search, edit and delete buttons, the friend, request and search tables with their cells
		// and empty lines
		static void Friends()
		{
			var page = Page<ZendeTra.FriendListPage>();
			foreach (var b in new[] { "FriendTab:OnFriendTabClick", "RequestTab:OnRequestTabClick", "SearchTab:OnSearchTabClick", "SearchButton:OnSearchButtonClick", "EditButton:OnEditButtonClick" })
				Tap(NewChild(page.transform, b.Split(':')[0]), page, b.Split(':')[1]);
			Tap(Field<GameObject>(page, "m_DeleteButton"), page, "OnDeleteButtonClick");
			var friends = Field<FriendTableViewController>(page, "m_FriendTable");
			Link(friends, "_prefabTableViewCell", FriendCell<FriendCellController>());
			Link(friends, "_prefabEmptyImgTableViewCell", Prefab("FriendEmptyCell", typeof(FriendEmptyCellController)));
			var requests = Field<RequestTableViewController>(page, "m_RequestTable");
			Link(requests, "_prefabTableViewCell", FriendCell<RequestCellController>());
			Link(requests, "_prefabEmptyImgTableViewCell", Prefab("FriendEmptyCell", typeof(FriendEmptyCellController)));
			var search = FriendCell<SearchCellController>();
			search.transform.Find("_requestButton").gameObject.AddComponent<UISprite>();
			Link(Field<SearchTableViewController>(page, "m_SearchTable"), "_prefabTableViewCell", search);
		}

		// a friend-list cell as its prefab has it: the edit check box carries its collider and button, the avatar icon
		// opens the player's profile
		static GameObject FriendCell<T>() where T : FriendCellBaseController
		{
			var go = Shelved(typeof(T).Name, typeof(T));
			var cell = go.GetComponent<T>();
			var box = Field<UIToggle>(cell, "_checkBoxToggle").gameObject;
			box.AddComponent<BoxCollider>();
			box.AddComponent<UIButton>();
			Tap(Field<AvatarIconController>(cell, "_userIcon").gameObject, cell, "OnAvatarIconClick");
			return go;
		}

		// the gift page a profile opens for a present: its piece list with the header row, the painting's row and the piece,
		// its item list's row and item;
		// the gift box's table (a row tapped to receive it) and its receive-all button, the receive popups' item cells
		static void Gifts()
		{
			var send = Page<ZendeTra.SendGiftPage>();
			send.EnteranceType = BasicGiftData.EnteranceType.FromSendGiftPage;
			var pieces = Field<PieceTableViewController>(send, "_pieceTableViewController");
			Set(pieces, "_isCellTouchable", true);	// a piece tapped to send it
			Link(pieces, "_prefabGiftTypeCell", Prefab("GiftTypeCell", typeof(UITableViewCell)));
			var row = Prefab("PieceRow", typeof(UITableViewCell), typeof(PieceCellController));
			Link(row.GetComponent<PieceCellController>(), "_prefabGift", Shelved("Piece", typeof(BoxCollider), typeof(PieceController)));
			Link(pieces, "_prefabTableViewCell", row);
			var items = Prefab("ItemRow", typeof(UITableViewCell), typeof(MyItemCellController));
			Link(items.GetComponent<MyItemCellController>(), "_prefabGift", Shelved("Item", typeof(BoxCollider), typeof(MyItemController)));
			Link(Field<ViewMyItemTableViewController>(send, "_myItemTableViewController"), "_prefabTableViewCell", items);
			var box = Page<ZendeTra.GiftBoxPage>();
			Link(Field<GiftItemTableView>(box, "m_Table"), "_prefabTableViewCell", Shelved("GiftBoxCell", typeof(BoxCollider), typeof(GiftItemCellController)));
			Tap(Field<UIButton>(box, "m_ReceiveAllButton").gameObject, box, "OnReceiveAllClick");
			var cell = Shelved("GiftItemCell", typeof(GiftItemCellController));
			Link(Page<ZendeTra.MaintenanceReceiveSinglePopup>(), "m_ItemGameObject", cell);
			Link(Field<GiftItemTableView>(Page<ZendeTra.MaintenanceReceiveAllPopup>(), "_giftItemTableViewController"), "_prefabTableViewCell", cell);
		}

		// the ranking page's tabs and next-game button; its three lists, each as the ranking prefab has it: the table it fills
		// and its cell prefabs (a reward page with its rank line and item cells, the top and other rows with the player's
		// icon opening their profile, the three empty lines)
		static void Ranking()
		{
			foreach (var b in new[] { "HighTab:OnHighTabClick", "TotalTab:OnTotalTabClick", "RewardTab:OnRewardTabClick", "NextGame:OnNextGameClick" })
				Tap(NewChild(Page<RankingSceneController>().transform, b.Split(':')[0]), Page<RankingSceneController>(), b.Split(':')[1]);
			foreach (var name in new[] { "m_HighList", "m_TotalList", "m_RewardList" })
			{
				var list = Field<RankingList>(Page<RankingSceneController>(), name);
				var parent = Field<GameObject>(list, "m_Parent");
				parent.AddComponent<UITable>();
				parent.AddComponent<UIScrollView>();
				var reward = Shelved("RewardCell", typeof(RankingRewardPage));
				var page = reward.GetComponent<RankingRewardPage>();
				Field<GameObject>(page, "m_Parent").AddComponent<UITable>();
				var items = new[] { Shelved("RewardRank", typeof(RankingRewardRank)), Shelved("RewardItem", typeof(GiftItemCellController)) };
				Set(Field<Teldanor.UIPrefabReference>(page, "m_Prefabs"), "m_Prefabs", items);
				var rows = new[] { reward, RankCell("HighCell"), RankCell("LowCell"), Shelved("Empty"), Shelved("EmptyList"), Shelved("EmptyFriend") };
				Set(Field<Teldanor.UIPrefabReference>(list, "m_Prefabs"), "m_Prefabs", rows);
			}
		}

		static GameObject RankCell(string name)
		{
			var cell = Shelved(name, typeof(RankingCellController)).GetComponent<RankingCellController>();
			Tap(Field<AvatarIconController>(cell, "_userIcon").gameObject, cell, "OnAvatarIconClick");
			return cell.gameObject;
		}

		// the menu's NG list item: its table, its cells (as the friend cells) with their unlock buttons and empty lines
		static void NGList()
		{
			var list = NavItem("Menu/NGListNavItem", typeof(NGListTableViewController)).GetComponent<NGListTableViewController>();
			var cell = FriendCell<NGListCellController>();
			Tap(NewChild(cell.transform, "UnlockButton"), cell.GetComponent<NGListCellController>(), "OnUnlock");
			Link(list, "_prefabTableViewCell", cell);
			Link(list, "_prefabEmptyImgTableViewCell", Prefab("FriendEmptyCell", typeof(FriendEmptyCellController)));
		}

		// the circle page: its menu and info items with their buttons, the panels it pushes (input, recommend, search,
		// members, settings, invitations) each as its prefab has it with its buttons, the back button; the policy and join
		// pickers
		static void Circle()
		{
			var page = Page<CircleSceneController>();
			foreach (var item in new[] { "CircleMenuNavItem", "CircleInfoNavItem", "CircleInvitationNavItem" }) Field<UINavigationItem>(page, item).gameObject.SetActive(false);
			CircleMenu(Field<UINavigationItem>(page, "CircleMenuNavItem").gameObject.AddComponent<CircleMenuController>());
			var info = Field<UINavigationItem>(page, "CircleInfoNavItem").gameObject.AddComponent<CircleInfoController>();
			Link(info, "m_NewsCellPrefab", Shelved("CircleNewsCell", typeof(CircleTopNewsCellController)));
			Tap(NewChild(info.transform, "MemberButton"), info, "OnMemberClick");
			Tap(Field<GameObject>(info, "m_RequestButton"), info, "OnRequestListClick");
			Tap(NewChild(info.transform, "SettingButton"), info, "OnSettingClick");
			Tap(Field<GameObject>(page, "m_NavigateBackButton"), page, "NavigatePageBack");
			var items = Field<object>(page, "m_NavItems");

			var input = CirclePanel("CircleInputNavItem", typeof(CircleInputController));
			foreach (var row in new[] { "KeyWord", "ID", "CircleName", "CircleComment" })
			{
				var t = Find(input, row);
				var count = t.AddComponent<CircleInputTextCount>();
				Link(count, "m_TextInput", t.AddComponent<UIInput>());
				if (row == "CircleComment") Set(count, "m_MaxCount", 60);
			}
			Tap(Find(input, "PolicyEdit"), Find(input, "PolicyEdit").AddComponent<CirclePolicyEdit>(), "OnChangePolicyButton");
			Tap(Find(input, "RequestEdit"), Find(input, "RequestEdit").AddComponent<CircleRequestEdit>(), "OnChangePolicyButton");
			Tap(Find(input, "OKButton"), input.GetComponent<CircleInputController>(), "OnOKClick").AddComponent<UILabel>();
			Link(items, "CircleInputNavItem", input);

			foreach (var list in new[] { "CircleRecommendNavItem", "CircleSearchNavItem", "CircleInviteNavItem" })
			{
				var type = list == "CircleRecommendNavItem" ? typeof(CircleRecommendController) : list == "CircleSearchNavItem" ? typeof(CircleSearchController) : typeof(CircleInvitationController);
				var go = CirclePanel(list, type);
				var panel = go.GetComponent(type);
				Field<Component>(panel, "m_TableList").gameObject.AddComponent<UIScrollView>();
				var cell = Shelved("CircleCell", typeof(CircleCellInfo)).GetComponent<CircleCellInfo>();
				Tap(Field<UIButton>(cell, "m_RequestButton").gameObject, cell, "OnRequestClick");
				Tap(NewChild(Field<GameObject>(cell, "m_Invitation").transform, "NgButton"), cell, "OnNgClick");
				Link(panel, "m_CircleCell", cell.gameObject);
				if (panel is CircleInvitationController) PageLabel(((CircleInvitationController)panel).m_PageSet);
				Link(items, list, go);
			}

			var members = CirclePanel("CircleMemberNavItem", typeof(CircleMemberController));
			var memberList = members.GetComponent<CircleMemberController>();
			memberList.m_UITable.gameObject.AddComponent<UIScrollView>();
			PageLabel(memberList.m_PageSet);
			memberList.m_DeleteButton.AddComponent<UILabel>();
			Tap(memberList.m_DeleteButton, memberList, "DeleteMemberClick");
			Tap(memberList.m_EditButton.gameObject, memberList, "OnEditButtonClick");
			Link(memberList, "m_CircleMemberCellPrefab", FriendCell<CircleMemberCellController>());
			memberList.m_CircleMemberCellPrefab.AddComponent<UITableViewCell>();
			Link(memberList, "m_CircleReqestCellPrefab", FriendCell<CircleRequestCellController>());
			Link(memberList, "m_EmptyRequestCell", Shelved("EmptyRequest"));
			Link(items, "CircleMemberNavItem", members);
			var setting = CirclePanel("CircleSettingNavItem", typeof(CircleSettingController)).GetComponent<CircleSettingController>();
			Tap(setting.m_CircleOption.gameObject, setting, "OnEditCircleOption");
			Tap(NewChild(setting.transform, "LeaveButton"), setting, "OnCircleLeave");
			Tap(NewChild(setting.transform, "SearchButton"), setting, "OnCircleSearch");
			Link(items, "CircleSettingNavItem", setting.gameObject);
			var menu = CirclePanel("CircleMenuNavItem", typeof(CircleMenuController));
			CircleMenu(menu.GetComponent<CircleMenuController>());
			Link(items, "CircleMenuNavItem", menu);

			// the policy/join picker popup: a toggle under a parent named for each choice, "None" last
			var picker = Page<CirclePolicySelectPopupController>();
			Set(picker, "m_PolicyToggles", Toggles(picker, new[] { "Waiwai", "Mattari", "MyPace", "Gattsuri", "None" }, 1));
			Set(picker, "m_RequestToggles", Toggles(picker, new[] { "Auto", "Judge", "No", "None" }, 2));
			Tap(Field<UIButton>(picker, "m_OkButton").gameObject, picker, "OnBackTap");
		}

		// the circle menu's buttons in its grid: search, recommend, create (hidden for a member), invitations
		static void CircleMenu(CircleMenuController menu)
		{
			var grid = Field<UIGrid>(menu, "m_Grid").transform;
			Tap(NewChild(grid, "SearchButton"), menu, "OnSearchCleck");
			Tap(NewChild(grid, "RecommendButton"), menu, "OnRecommendCleck");
			Tap(Field<GameObject>(menu, "CircleCreateButton"), menu, "OnCreateCleck").transform.SetParent(grid, false);
			Tap(NewChild(grid, "InviteButton"), menu, "OnInviteClick");
		}

		// a circle panel's prefab: a navigation item carrying its controller
		static GameObject CirclePanel(string name, System.Type panel)
		{
			return Shelved(name, typeof(UINavigationItem), typeof(NavigationItemIndentifier), panel);
		}

		// a pager's page label, deeper than the placeholders go
		static void PageLabel(PageSet pages)
		{
			var pager = Field<TextPagerController>(pages, "_Pager");
			Set(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());
		}

		static UIToggle[] Toggles(Component popup, string[] names, int group)
		{
			return names.Select(n =>
			{
				var parent = new GameObject(n);
				parent.transform.SetParent(popup.transform, false);
				var t = (UIToggle)NewPart(parent.transform, "Toggle", typeof(UIToggle));
				t.group = group;
				return t;
			}).ToArray();
		}

		static GameObject Find(GameObject root, string name)
		{
			return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
		}
	}
}
