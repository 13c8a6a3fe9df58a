// The social area's jobs: chat, friends, the profile popup, gifts, ranking, circles and the hub, each reached from the
// home screen as a player reaches it.
using System.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTests : Play
	{
		// from the program's start to the home screen as a new player, its first popups (the quest done, the review) closed
		static void Home(string dataDir = null)
		{
			BootToHome("Tester", dataDir);
			Until(() => Find<NewCommonPopupController>() != null, 20f);
			CloseHomePopups();
		}

		static T Part<T>(Component owner, string field) where T : Component
		{
			return owner.transform.Find(field).GetComponent<T>();
		}

		// a tap on a scene part found by its path below the owner, the game's answer let in
		static void Tap(Component owner, string path)
		{
			Tap(owner.transform.Find(path));
			Run(0.1f);
		}

		// the open common popup (not the title's agreement), its message once set
		static CommonPopupController Popup()
		{
			return Object.FindObjectsOfType<CommonPopupController>().FirstOrDefault(p => !(p is ZendeTra.AgreementPopup) && !string.IsNullOrEmpty(Part<UILabel>(p, "m_Content").text));
		}

		static void Yes()
		{
			Until(() => Popup() != null, 5f);
			Tap(Popup(), "m_ButtonGroup/m_YesButton");
			Until(() => Popup() == null, 5f);
		}

		// the chat opened by its button on the home screen
		static void OpenChat()
		{
			Tap(Field<ChatButtonController>(ChatController.Instance, "m_ChatButton"));
			Assert.True(ChatController.Instance.IsOpen);
		}

		// a line typed into the chat's text box and submitted
		static void Say(string text)
		{
			var input = Field<UIInput>(ChatController.Instance, "m_Input");
			input.value = text;
			input.Submit();
			Run(0.5f);
		}

		// the chat log's text lines, as shown
		static ChatTextLine[] Lines()
		{
			return Field<UITable>(ChatLogController.Instance, "m_Table").GetComponentsInChildren<ChatTextLine>();
		}

		static string[] Shown()
		{
			return Lines().Select(l => Field<UILabel>(l, "m_Text").text).ToArray();
		}

		// the other player of the lobby (ライバル, player 6), come to the home screen
		static void UntilRivalIsThere()
		{
			Until(() => Object.FindObjectsOfType<NPC>().Any(n => n.Profile != null && n.Profile.PlayerInfo.Id == 6), 10f);
		}

		[Fact]
		public void ChatSendsALineToTheLobbyAndShowsTheReplyOfAnotherPlayer()
		{
			Home();
			UntilRivalIsThere();
			OpenChat();
			Say("   ");
			Say("きみはばかだ");
			Until(() => Popup() != null, 5f);
			Assert.Equal("きみはばかだ", Field<UIInput>(ChatController.Instance, "m_Input").value);
			Yes();
			Say("こんにちは");
			Until(() => Shown().Length == 2, 5f);

			Assert.Equal(new[] { "こんにちは", "やあ" }, Shown());
			Assert.Equal("ライバル", Field<UILabel>(Lines()[1], "m_PlayerName").text);
			Assert.Contains("SendChat(message=こんにちは)", Printed);
			Assert.DoesNotContain("SendChat(message=   )", Printed);
			Assert.DoesNotContain("SendChat(message=きみはばかだ)", Printed);
		}

		// a stamp of the chat's stamp popup (opened by its button on the chat panel), tapped
		static void SendStamp<T>(string button, int stamp) where T : PopupBase
		{
			OpenChat();
			Tap(Field<GameObject>(ChatController.Instance, "m_ChatPanel").transform.Find(button));
			Until(() => Find<T>() != null && Find<T>().GetComponentsInChildren<StampController>().Length > stamp, 5f);
			Tap(Find<T>().GetComponentsInChildren<StampController>()[stamp]);
			Until(() => Find<T>() == null, 5f);
		}

		[Fact]
		public void StampPopupsSendATextAndAnImageStampToTheLobby()
		{
			Home();
			SendStamp<TextStampPopupController>("TextStampButton", 1);
			SendStamp<ImageStampPopupController>("ImageStampButton", 2);
			Until(() => Printed.Contains("SendChat(message=[stamp_smn_03])"), 5f);
			Assert.Contains("SendChat(message=ううん)", Printed);	// the fourth tab's second phrase, where the text popup opens
			Assert.False(ChatController.Instance.IsOpen);
		}

		// the profile popup of a player, opened by a tap on their avatar (a chat line's, a list row's), once its status is in
		static ZendeTra.AvatarInforPopupController Profile(Component avatar)
		{
			Tap(avatar);
			Until(() => Find<ZendeTra.AvatarInforPopupController>() != null && Field<bool>(Find<ZendeTra.AvatarInforPopupController>(), "m_IsReady"), 5f);
			Run(0.5f);
			return Find<ZendeTra.AvatarInforPopupController>();
		}

		// the profile of the other player of the lobby, from their reply in the chat
		static ZendeTra.AvatarInforPopupController RivalsProfile()
		{
			UntilRivalIsThere();
			OpenChat();
			Say("こんにちは");
			Until(() => Lines().Length == 2, 5f);
			return Profile(Field<UITexture>(Lines()[1], "m_Avatar"));
		}

		[Fact]
		public void ProfilePopupFromAChatLineSendsAFriendRequestAndBlocksThePlayer()
		{
			Home();
			var popup = RivalsProfile();
			Assert.Equal("ライバル", Part<UILabel>(popup.transform.Find("m_DisplayController"), "m_AvatarName").text);
			Tap(popup, "m_RequestButton");
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.FriendRequestSuccessMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Assert.False(Part<UIButton>(popup, "m_RequestButton").enabled);
			Yes();

			Tap(popup, "m_NGButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.NGRegistConfirm, Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Assert.True(ChatController.Instance.IsNGMember(6));
			Assert.Equal("crt_btn_ng_registered", Part<UISprite>(popup, "m_NGButtonIcon").spriteName);
		}

		[Fact]
		public void TheMenusNGListUnblocksAPlayer()
		{
			Home();
			Tap(Field<GameObject[]>(GlobalUIController.Instance, "m_Buttons").First(b => b.name == "Menu"));
			Until(() => Find<MainMenuTableViewController>() != null && !NavigationHelper.Instance.IsNavigating, 5f);
			Run(0.1f);
			Tap(Object.FindObjectsOfType<MainMenuCellController>().First(c => Field<UISprite>(c, "_iconSprite").spriteName == "icon_ng"));
			Until(() => Find<NGListCellController>() != null, 5f);
			Assert.True(ChatController.Instance.IsNGMember(9));	// the list's players, blocked in the chat
			Tap(Find<NGListCellController>(), "UnlockButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal("NG解除しました。", Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Assert.False(ChatController.Instance.IsNGMember(9));
		}

		[Fact]
		public void ANewFriendMessageIsToldOnTheHomeScreenByTheMiniChat()
		{
			var dir = DataCopy();
			Home(dir);	// the home's first poll keeps the last message as seen
			var mini = MiniChatController.Instance;
			Assert.Null(mini.ContentRoot.GetComponentInChildren<ChatTextLine>());

			var last = System.IO.Path.Combine(dir, "api", "message", "last.json");
			System.IO.File.WriteAllText(last, System.IO.File.ReadAllText(last).Replace("\"message_body\": \"こんにちは\"", "\"message_body\": \"あとでね\"").Replace("\"updated_at\": 1500000000\n   },", "\"updated_at\": 1500000100\n   },"));
			Tap(Field<UIButton>(Find<GiftBoxPresentBtnController>(), "_presentButton"));	// away and back home: its next poll
			Until(() => CurrentPage == typeof(ZendeTra.GiftBoxPage) && !NavigationHelper.Instance.IsNavigating, 5f);
			Tap(GlobalUIController.Instance, "m_UIGroup/m_TopGroup/m_HomeBtn");
			Until(() => Find<NewCommonPopupController>() != null, 30f);
			CloseHomePopups();
			Until(() => mini.ContentRoot.GetComponentInChildren<ChatTextLine>() != null, 10f);
			Assert.Equal("あとでね", Field<UILabel>(mini.ContentRoot.GetComponentInChildren<ChatTextLine>(), "m_Text").text);
			Until(() => mini.ContentRoot.GetComponentInChildren<ChatTextLine>() == null, 10f);	// the toast slides away
		}

		// a button of the footer's shortcut popup
		static void Shortcut(string button)
		{
			Tap(GlobalUIController.Instance, "m_UIGroup/m_BottomGroup/m_FooterGroup/Shortcut");
			Tap(Find<GlobalUIShortcutPopupController>(), button);
		}

		// the friends page, opened from the footer's shortcut popup, its list shown
		static ZendeTra.FriendListPage Friends()
		{
			Shortcut("Friend");
			Until(() => ZendeTra.FriendListPage.Instance != null && !ZendeTra.FriendListPage.Instance.IsMask && !NavigationHelper.Instance.IsNavigating, 10f);
			Until(() => ZendeTra.FriendListPage.Instance.GetComponentInChildren<FriendCellController>() != null, 20f);
			Run(1);
			return ZendeTra.FriendListPage.Instance;
		}

		[Fact]
		public void FriendsPageListsAcceptsARequestFindsAPlayerAndDeletesInEditMode()
		{
			Home();
			var page = Friends();
			Assert.Equal(new[] { "フレンドA", "フレンドB" }, page.FriendDataList.Select(f => f.UserName));
			Until(() => page.GetComponentsInChildren<FriendCellController>().Length == 2, 5f);
			Assert.Equal("1", Part<UILabel>(page, "m_BadgeLabel").text);

			Tap(page, "RequestTab");
			Until(() => page.GetComponentInChildren<RequestCellController>() != null, 5f);
			Run(0.5f);
			Tap(Part<UIButton>(page.GetComponentInChildren<RequestCellController>(), "_confirmButton"));
			Yes();
			Until(() => page.FriendDataList.Count == 3 && !page.IsMask, 5f);
			Assert.Empty(page.RequestDataList);
			Assert.False(Part<Transform>(page, "m_Badge").gameObject.activeSelf);

			Tap(page, "SearchTab");
			var id = Part<UIInput>(page, "m_SearchInput");
			id.value = "abc";
			Tap(page, "SearchButton");
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.FriendPopupErrorInvalidMsg, Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			id.value = "100005";
			Tap(page, "SearchButton");
			Until(() => page.GetComponentInChildren<SearchCellController>() != null && !page.IsMask, 5f);
			Run(0.5f);
			var request = Part<UIButton>(page.GetComponentInChildren<SearchCellController>(), "_requestButton");
			Assert.True(request.isEnabled);
			Tap(request);
			Yes();
			Until(() => !request.isEnabled && !page.IsMask, 5f);

			Tap(page, "FriendTab");
			Run(1);
			Tap(page, "EditButton");
			Tap(Part<UIToggle>(page.GetComponentsInChildren<FriendCellController>()[0], "_checkBoxToggle"));
			Tap(page, "m_DeleteButton");
			Until(() => Find<ZendeTra.FriendDeletePopup>() != null, 5f);
			Tap(Find<ZendeTra.FriendDeletePopup>(), "m_ButtonGroup/m_YesButton");
			Until(() => page.FriendDataList.Count == 2 && !page.IsEditMode, 5f);
			Assert.DoesNotContain(page.FriendDataList, f => f.UserName == "フレンドA");
		}

		[Fact]
		public void PrivateChatPicksAFriendOnTheChatTabAndShowsTheirMessages()
		{
			Home();
			OpenChat();
			var tabs = Field<GameObject>(Field<ChatTabController>(ChatController.Instance, "m_ChatTab"), "m_ContentParent").GetComponent<LogTabController>();
			Tap(Field<BaseTabHeaderController[]>(tabs, "m_TabHeaders")[1]);	// the private tab: its partner popup
			System.Func<PartnerCellController[]> partners = () => Object.FindObjectsOfType<PartnerCellController>().OrderBy(p => p.transform.GetSiblingIndex()).ToArray();
			Until(() => partners().Length == 2, 5f);
			Assert.Equal(new[] { "フレンドA", "フレンドB" }, partners().Select(p => Part<UILabel>(p, "_nameLabel").text));
			Tap(partners()[0]);
			Until(() => Find<CommonScrollListPopupSceneController>() == null && Shown().Length == 2, 10f);
			Assert.Equal(MessageModel.TYPE.PRIVATE, ChatController.Instance.MessageType);
			Assert.Equal("フレンドA", Part<UILabel>(tabs, "m_Target").text);
			Assert.Equal(new[] { "こんにちは", "やあ" }, Shown());
			Assert.Equal(new[] { "フレンドA", "プレイヤー" }, Lines().Select(l => Field<UILabel>(l, "m_PlayerName").text));
		}

		[Fact]
		public void FriendDeleteSelectionStopsAtItsLimit()
		{
			var dir = DataCopy();	// eleven friends
			var list = System.IO.Path.Combine(dir, "api", "friend", "list.json");
			var json = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(list));
			var friends = (Newtonsoft.Json.Linq.JArray)json["result"]["friends"];
			for (int i = 0; i < 9; i++)
			{
				var friend = friends[1].DeepClone();
				friend["user"]["id"] = 200 + i;
				friends.Add(friend);
			}
			System.IO.File.WriteAllText(list, json.ToString());
			Home(dir);
			var page = Friends();
			Tap(page, "EditButton");
			var boxes = page.GetComponentsInChildren<FriendCellController>().Select(c => Part<UIToggle>(c, "_checkBoxToggle")).ToArray();
			Assert.Equal(11, boxes.Length);
			foreach (var box in boxes.Take(ZendeTra.FriendListPage.MAX_DELETE_NUMBER)) Tap(box);
			Assert.Equal(Solnelix.SR.FriendDeleteButtonTitle(ZendeTra.FriendListPage.MAX_DELETE_NUMBER), Part<UILabel>(page, "m_DeleteButtonLabel").text);
			Assert.False(Player.Program.Tap(boxes[10].gameObject));	// the eleventh is not tapped
			Tap(boxes[0]);
			Tap(boxes[10]);
			Assert.True(boxes[10].value);
			Assert.Equal(Solnelix.SR.FriendDeleteButtonTitle(ZendeTra.FriendListPage.MAX_DELETE_NUMBER), Part<UILabel>(page, "m_DeleteButtonLabel").text);
		}

		[Fact]
		public void GiftBoxReceivesOneGiftThenAll()
		{
			Home();
			Tap(Field<UIButton>(Find<GiftBoxPresentBtnController>(), "_presentButton"));
			Until(() => Find<ZendeTra.GiftBoxPage>() != null && !NavigationHelper.Instance.IsNavigating, 5f);
			var page = Find<ZendeTra.GiftBoxPage>();
			Until(() => page.GiftDataList.Count == 2, 5f);
			Assert.True(Part<UIButton>(page, "m_ReceiveAllButton").isEnabled);
			Assert.Equal(2, page.GetComponentsInChildren<GiftItemCellController>().Length);
			Assert.Equal(new[] { 100, 5 }, page.GiftDataList.Select(g => g.ItemNumber));

			Tap(page.GetComponentsInChildren<GiftItemCellController>()[1]);
			System.Func<ZendeTra.MaintenanceReceiveSinglePopup> popup = () => Find<ZendeTra.MaintenanceReceiveSinglePopup>();
			Until(() => popup() != null && popup().GetComponentsInChildren<GiftItemCellController>().Length == 1, 5f);
			Assert.Equal("x 5", popup().GetComponentInChildren<GiftItemCellController>().transform.Find("_itemNumberLabel").GetComponent<UILabel>().text);
			Tap(popup(), "m_ButtonGroup/m_YesButton");
			Until(() => popup() == null, 5f);

			Tap(page, "m_ReceiveAllButton");
			Until(() => popup() != null && popup().GetComponentsInChildren<GiftItemCellController>().Length == 2, 5f);
		}

		[Fact]
		public void CommunicationPopupTellsOfANewRequestAndLeadsToFriendsAndBackToTheTalk()
		{
			Home();
			Tap(GlobalUIController.Instance, "m_UIGroup/m_BottomGroup/m_FooterGroup/Comu");
			var popup = Find<GlobalUICommuPopupController>();
			Assert.True(Field<GameObject>(popup, "m_FriendNotice").activeSelf);	// 申請者C's request
			Tap(popup, "Friend");
			Until(() => CurrentPage == typeof(ZendeTra.FriendListPage) && !NavigationHelper.Instance.IsNavigating, 5f);

			Tap(GlobalUIController.Instance, "m_UIGroup/m_BottomGroup/m_FooterGroup/Comu");
			Tap(popup, "Talk");
			Until(() => CurrentPage == typeof(ZendeTra.TopSceneController), 5f);
		}

		[Fact]
		public void RankingShowsHighAndTotalByGameAndTheRewards()
		{
			Home();
			Shortcut("MyRoom");	// my room, its nice totals and their ranking button
			Tutorial();
			var room = Find<MyRoomSceneController>();
			Until(() => room.m_Mode == MyRoomSceneController.MyRoomMode.BROWSE && room.m_BottonFlg, 10f);
			Tap(room.m_BrowseUI.transform.Find("m_MyBrowseUI/NiceUserButton"));
			var info = Field<MyRoomNiceInfoPopup>(room.m_BrowseUI, "m_NiceInfoButton");
			Until(() => info.gameObject.activeSelf && room.m_BottonFlg, 5f);
			Tap(info, "m_Rank");
			Until(() => Find<RankingSceneController>() != null, 5f);
			var page = Find<RankingSceneController>();
			var high = Part<RankingList>(page, "m_HighList");
			Until(() => high.GetComponentsInChildren<RankingCellController>().Length == 3, 5f);
			Assert.Equal(new[] { "フレンドA", "プレイヤー", "ライバル" }, high.GetComponentsInChildren<UILabel>().Where(l => l.name == "_nameLabel").Select(l => l.text));
			Assert.Equal(new[] { "900", "800", "700" }, high.GetComponentsInChildren<UILabel>().Where(l => l.name == "_score").Select(l => l.text));

			Tap(page, "TotalTab");
			var total = Part<RankingList>(page, "m_TotalList");
			Until(() => total.GetComponentsInChildren<RankingCellController>().Length == 3, 5f);
			Assert.False(high.gameObject.activeSelf);

			Tap(page, "RewardTab");
			var rewards = Part<RankingList>(page, "m_RewardList");
			Until(() => rewards.GetComponentsInChildren<RankingRewardPage>().Length == 2, 5f);
			Assert.Equal(new[] { 2, 1 }, rewards.GetComponentsInChildren<RankingRewardPage>().Select(r => r.GetComponentsInChildren<GiftItemCellController>().Length));

			Tap(page, "NextGame");
			Assert.Equal((int)RANKING_TYPE.HIGH_TRUCK, page.Game);
			Until(() => rewards.GetComponentsInChildren<RankingRewardPage>().Length == 1, 5f);	// the new game's rewards, the old one's gone

			Tap(page, "HighTab");	// a row's player: their profile
			Until(() => high.GetComponentsInChildren<RankingCellController>().Length == 3, 5f);
			var row = high.GetComponentsInChildren<RankingCellController>().First(c => Part<UILabel>(c, "_nameLabel").text == "ライバル");
			var profile = Profile(Part<AvatarIconController>(row, "_userIcon"));
			Assert.Equal("ライバル", Part<UILabel>(profile.transform.Find("m_DisplayController"), "m_AvatarName").text);

			Tap(profile, "m_Content/CloseButton");	// back to my room: the navigation's callback that raised the shield is not run again
			Until(() => Find<ZendeTra.AvatarInforPopupController>() == null, 5f);
			Tap(Field<Transform>(GlobalUIController.Instance, "m_BackBtn"));
			Until(() => CurrentPage == typeof(MyRoomSceneController) && !NavigationHelper.Instance.IsNavigating, 10f);
			Assert.False(Field<GameObject>(GlobalUIController.Instance, "m_NaviShield").activeSelf);
		}

		[Fact]
		public void ProfilePopupLeadsToTheirRoom()
		{
			Home();
			Tap(RivalsProfile(), "m_MyRoomButton");
			Until(() => CurrentPage == typeof(MyRoomSceneController), 10f);
			var room = Find<MyRoomSceneController>();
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
			var popup = RivalsProfile();
			var button = Part<UIButton>(popup, "m_CircleButton");
			Assert.True(button.isEnabled);
			Assert.Equal("crt_btn_circle_invite", Part<UISprite>(popup, "m_CircleButtonIcon").spriteName);

			Tap(popup, "m_CircleButton");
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
			var popup = RivalsProfile();
			Tap(popup, "m_YellButton");
			Until(() => Popup() != null, 5f);
			Assert.Equal("YellMessage ライバル", Part<UILabel>(Popup(), "m_Content").text);
			Tap(Popup(), "m_ButtonGroup/m_YesButton");
			System.Func<ZendeTra.DailyTaskCompletedPopup> task = () => Find<ZendeTra.DailyTaskCompletedPopup>();
			Until(() => task() != null, 5f);
			Assert.Equal(Solnelix.SR.DailyBoardTaskYell(2), Part<UILabel>(task(), "_taskDescriptionLabel").text);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedFriendPoint(10), Part<UILabel>(task(), "_rewardMsg").text);
			Tap(task(), "m_ButtonGroup/m_YesButton");
			Until(() => Find<GetItemPopupController>() != null, 5f);
			var all = Find<GetItemPopupController>();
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
			Tap(RivalsProfile(), "m_PresentButton");
			Until(() => Object.FindObjectsOfType<PieceController>().Length == 6, 5f);	// the painting's six pieces

			Tap(Find<ZendeTra.SendGiftPage>().GetComponentsInChildren<PieceController>().First());	// the one held twice
			Until(() => Popup() is ZendeTra.SendGiftPopupController, 5f);
			Assert.Equal(Solnelix.SR.GiftPopupSendGiftMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.GiftPopupSendMsg("ライバル"), Part<UILabel>(Popup(), "m_Content").text);
			Assert.Equal(1, Beltelio.Data.GameDb.From<PaintPieceCollectionInfo>().Single(p => p.Data.Id == 1).Amount);
			Tap(Popup(), "m_ButtonGroup/m_YesButton");
			Until(() => Find<ZendeTra.DailyTaskCompletedPopup>() != null, 5f);
			Assert.Equal(Solnelix.SR.DailyBoardTaskCompletedFriendPoint(10), Part<UILabel>(Find<ZendeTra.DailyTaskCompletedPopup>(), "_rewardMsg").text);
		}

		// the circle page, opened from the footer's shortcut popup, past its tutorial; gives the menu (a player without a
		// circle) or the circle's information (a member)
		static void Circle()
		{
			Shortcut("Circle");
			Tutorial();
		}

		// a screen's first tutorial, read to its last page and closed
		static void Tutorial()
		{
			Until(() => Find<TutorialPopupController>() != null, 10f);
			Run(0.5f);
			var story = Find<TutorialPopupController>().GetComponentInChildren<StoryPage>();
			while (Field<UIButton>(story, "m_Next").gameObject.activeSelf) Tap(Field<UIButton>(story, "m_Next"));
			Tap(Field<UIButton>(story, "m_Close"));
			Until(() => Find<TutorialPopupController>() == null && !NavigationHelper.Instance.IsNavigating, 10f);
			Run(0.5f);
		}

		static CircleMenuController CircleMenu()
		{
			Circle();
			return Find<CircleMenuController>();
		}

		static CircleInfoController CircleInfo()
		{
			Circle();
			var info = Find<CircleInfoController>();
			Until(() => Part<UILabel>(info, "m_Name").text == "たのしいサークル", 5f);
			return info;
		}

		static string[] CircleNames()
		{
			return Object.FindObjectsOfType<CircleCellInfo>().Select(c => Part<UILabel>(c, "m_Name").text).OrderBy(n => n).ToArray();
		}

		// the circle's input screen (create, search, edit), once it is up
		static CircleInputController CircleInput()
		{
			Until(() => Find<CircleInputController>() != null, 5f);
			Run(0.5f);
			return Find<CircleInputController>();
		}

		static UIInput Row(CircleInputController input, string row)
		{
			return input.GetComponentsInChildren<UIInput>().First(i => i.name == row);
		}

		[Fact]
		public void CircleIsCreatedFromTheMenuAndAnNGNameIsRefused()
		{
			Home();
			Tap(CircleMenu(), "m_Grid/CircleCreateButton");
			var input = CircleInput();
			var name = Row(input, "CircleName");
			name.value = "ばかサークル";
			Tap(input, "OKButton");
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleErrorCreateNgword, Part<UILabel>(Popup(), "m_Content").text);
			Yes();

			name.value = "たのしいサークル";
			Tap(input, "OKButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleCreateSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}

		[Fact]
		public void CircleIsFoundByItsCodeAndAJoinRequestIsSent()
		{
			Home();
			Tap(CircleMenu(), "m_Grid/SearchButton");
			var input = CircleInput();
			Row(input, "ID").value = "100000032";
			Tap(input, "OKButton");
			Until(() => Find<CircleCellInfo>() != null, 5f);
			var cell = Find<CircleCellInfo>();
			Assert.Equal("まったりクラブ", Part<UILabel>(cell, "m_Name").text);
			Assert.Equal("5/30", Part<UILabel>(cell, "m_Member").text);
			Assert.True(Part<UIButton>(cell, "m_RequestButton").isEnabled);

			Tap(cell, "m_RequestButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleRequestSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}

		[Fact]
		public void CircleSearchByConditionsPicksAPolicyAndListsWhatIsFound()
		{
			Home();
			Tap(CircleMenu(), "m_Grid/SearchButton");
			var input = CircleInput();
			var policy = input.GetComponentInChildren<CirclePolicyEdit>();
			Assert.Equal(eCirclePolicyType.None, policy.PolicyType);
			Tap(policy);
			System.Func<CirclePolicySelectPopupController> picker = () => Find<CirclePolicySelectPopupController>();
			Until(() => picker() != null, 5f);
			Run(0.1f);
			var choices = Field<UIToggle[]>(picker(), "m_PolicyToggles");
			Assert.True(choices[4].value);
			Assert.False(Field<UIToggle[]>(picker(), "m_RequestToggles")[0].transform.parent.gameObject.activeSelf);
			Tap(choices[1]);
			Assert.False(choices[4].value);
			Tap(picker(), "m_OkButton");
			Until(() => picker() == null, 5f);
			Assert.Equal(eCirclePolicyType.Mattari, policy.PolicyType);
			Assert.Equal("policy_mattari", Part<UISprite>(policy, "PolicySprite").spriteName);

			Row(input, "KeyWord").value = "クラブ";
			Tap(input, "OKButton");
			Until(() => Find<CircleCellInfo>() != null, 5f);
			Assert.Equal(new[] { "まったりクラブ" }, CircleNames());
		}

		[Fact]
		public void CircleRecommendListShowsCirclesAndAFullOneTakesNoRequest()
		{
			Home();
			Tap(CircleMenu(), "m_Grid/RecommendButton");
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
			Tap(CircleMenu(), "m_Grid/InviteButton");
			Until(() => Find<CircleCellInfo>() != null, 5f);
			var cell = Assert.Single(Object.FindObjectsOfType<CircleCellInfo>());	// the NG player's invitation is left out
			Assert.Equal("たのしいサークル", Part<UILabel>(cell, "m_Name").text);
			Assert.Equal("フレンドA", Part<UILabel>(cell, "m_InvitationUserName").text);
			Assert.True(Part<Transform>(cell, "m_Invitation").gameObject.activeSelf);

			Tap(cell, "m_Invitation/NgButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CirclePersuadeListRefusalSuccessMsg("たのしいサークル"), Part<UILabel>(Popup(), "m_Content").text);
			Yes();
			Until(() => Find<CircleCellInfo>() == null, 5f);
		}

		// home as a member of circle 31, or as its host
		void HomeInCircle(bool host)
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"circle_id\": 0", "\"circle_id\": 31"));
			var find = System.IO.Path.Combine(dir, "api", "circle", "find.json");
			if (host) System.IO.File.WriteAllText(find, System.IO.File.ReadAllText(find).Replace("\"id\": 2,", "\"id\": 1,"));
			Home(dir);
		}

		[Fact]
		public void CircleMembersAreListedHostFirstAndTheHostRemovesOne()
		{
			HomeInCircle(true);
			Tap(CircleInfo(), "MemberButton");
			System.Func<CircleMemberCellController[]> cells = () => Object.FindObjectsOfType<CircleMemberCellController>().OrderBy(c => c.transform.GetSiblingIndex()).ToArray();
			Until(() => cells().Length == 3, 5f);
			Assert.Equal(new[] { "プレイヤー", "サブC", "メンバーB" }, cells().Select(c => Part<UILabel>(c, "_nameLabel").text));
			Assert.True(Part<UISprite>(cells()[0], "_leader").gameObject.activeSelf);
			var page = Find<CircleMemberController>();
			Assert.True(page.m_EditButton.gameObject.activeSelf);

			Tap(page.m_EditButton);
			Run(0.5f);
			var box = Part<UIToggle>(cells()[2], "_checkBoxToggle");
			Assert.True(box.gameObject.activeSelf);
			Assert.False(Part<UIToggle>(cells()[0], "_checkBoxToggle").gameObject.activeSelf);
			Tap(box);
			Assert.Equal("削除(1/10)", page.DeleteButtonLabel.text);
			Tap(page.m_DeleteButton);
			Yes();
			Until(() => cells().Length == 2, 5f);
			Assert.Equal(new[] { "プレイヤー", "サブC" }, cells().Select(c => Part<UILabel>(c, "_nameLabel").text));
			var profile = Profile(Part<AvatarIconController>(cells()[1], "_userIcon"));	// a member's profile
			Assert.Equal("サブC", Part<UILabel>(profile.transform.Find("m_DisplayController"), "m_AvatarName").text);
		}

		[Fact]
		public void CircleHostEditsItsCommentFromTheSettings()
		{
			HomeInCircle(true);
			Tap(CircleInfo(), "SettingButton");
			Until(() => Find<CircleSettingController>() != null, 5f);
			Run(0.5f);
			Tap(Find<CircleSettingController>().m_CircleOption);
			var input = CircleInput();
			Assert.Equal("たのしいサークル", Row(input, "CircleName").value);
			Row(input, "CircleComment").value = "みんなでわいわい";
			Tap(input, "OKButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleEditSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}

		[Fact]
		public void CircleHostAcceptsAJoinRequest()
		{
			HomeInCircle(true);
			Tap(CircleInfo(), "m_RequestButton");
			Until(() => Find<CircleRequestCellController>() != null, 5f);
			Run(0.5f);
			var request = Find<CircleRequestCellController>();
			Assert.Equal("申請者D", Part<UILabel>(request, "_nameLabel").text);
			Tap(Part<UIButton>(request, "_confirmButton"));
			Yes();
			Until(() => Find<CircleRequestCellController>() == null, 5f);
			Assert.False(Find<CircleMemberController>().m_EditButton.isEnabled);
		}

		[Fact]
		public void CircleMemberSeesTheirCircleWithItsNewsAndLeavesIt()
		{
			HomeInCircle(false);
			var info = CircleInfo();
			Assert.Equal("2/30", Part<UILabel>(info, "m_Member").text);
			Assert.Equal("フレンドA", Part<UILabel>(info, "m_HostName").text);
			var news = Assert.Single(info.GetComponentsInChildren<CircleTopNewsCellController>());
			Assert.Equal("サークルができました", Part<UILabel>(news, "NewsLabel").text);

			Tap(info, "SettingButton");
			Until(() => Find<CircleSettingController>() != null, 5f);
			Run(0.5f);
			Tap(Find<CircleSettingController>(), "LeaveButton");
			Yes();
			Until(() => Popup() != null, 5f);
			Assert.Equal(Solnelix.SR.CircleLeaveSuccessMsg, Part<UILabel>(Popup(), "m_Content").text);
		}
	}
}
