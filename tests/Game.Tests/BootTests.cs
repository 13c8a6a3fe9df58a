using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests : Play
	{
		const string TokenKey = "SolnelixSessionContext_PlayerToken";

		// the title page started: its popups closed, its buttons shown
		static void UntilTitleReady()
		{
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController) && !Find<ZendeTra.TitleSceneController>().ServerSelect.activeSelf, 10f);
		}

		[Fact]
		public void IntroGoesOnToTheTitle()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.IntroSceneController), 1f);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
		}

		[Fact]
		public void NewPlayerRegistersAndReachesHome()
		{
			BootToHome("Tester");
			Assert.True(HeaderShown);
			Assert.Equal("Tester", PlayerPrefs.GetString("user_name"));
			Assert.Equal("stand-in-player-token", PlayerPrefs.GetString(TokenKey));
			Assert.True(SystemManager.Instance.Model.IsRegistered);
		}

		[Fact]
		public void EmptyTooLongOrNgNameIsRefused()
		{
			Boot();
			var page = ToRegistration();
			var okButton = Field<GameObject>(page, "m_OKButton").GetComponent<UIButton>();
			Run(0.1f);
			Assert.False(okButton.isEnabled);

			TypeName(page, "「ナマエ」");
			Run(0.1f);
			Assert.True(okButton.isEnabled);
			page.OnOkTap();
			Assert.True(Field<GameObject>(page, "m_ErrorText").activeSelf);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);

			TypeName(page, "ながいながいながいなまえ");
			page.OnOkTap();
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);
			Assert.Equal(typeof(ZendeTra.RegistrationScene), CurrentPage);
		}

		[Fact]
		public void ReturningPlayerSignsInToHome()
		{
			Boot();
			PlayerPrefs.SetString(TokenKey, "stand-in-player-token");
			var seen = new HashSet<System.Type>();
			TapStart();
			Until(() => { seen.Add(CurrentPage); return CurrentPage == typeof(ZendeTra.TopSceneController); }, 60f);
			UntilHome();
			Assert.Contains(typeof(LoginBonusSceneController), seen);
			Assert.DoesNotContain(typeof(ZendeTra.RegistrationScene), seen);
		}

		[Fact]
		public void RequiredUpdateStopsTheBoot()
		{
			var data = DataCopy();
			var file = Path.Combine(data, "api", "android", "required_version.json");
			File.WriteAllText(file, File.ReadAllText(file).Replace("\"required_version\": 1.000006", "\"required_version\": 1.000007").Replace("\"lastest_version\": 1.000006", "\"lastest_version\": 1.000007"));
			Boot(data);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
			Find<ZendeTra.TitleSceneController>().onClickButton();
			Until(() => Find<CommonPopupController>() != null);
			var popup = Find<CommonPopupController>();
			Assert.Equal(Solnelix.SR.BigUpdateMessage, Field<UILabel>(popup, "m_Content").text);
			Run(10f);
			Assert.Equal(typeof(ZendeTra.TitleSceneController), CurrentPage);
			Assert.Null(Find<ZendeTra.AgreementPopup>());
		}

		[Fact]
		public void TitleMenuOffersRepairTransferAndContact()
		{
			Boot();
			var cell = new GameObject("TitleMenuCell");
			cell.AddComponent<UITableViewCell>();
			cell.AddComponent<TitleMenuCellController>();
			Set(Field<Teldanor.UIPrefabReference>(Prefab<CommonScrollListPopupSceneController>(), "m_ListPrefab"), "m_Prefabs", new GameObject[] { null, null, cell });
			UntilTitleReady();
			Find<ZendeTra.TitleSceneController>().OnMenuTap();
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 2f);
			var rows = Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<TitleMenuCellController>();
			Assert.Equal(new[] { Solnelix.SR.TitlePopupDataRepairTitle, Solnelix.SR.TitlePopupDataTransferTitle, "お問い合わせ", "公式サイト" }, rows.Select(r => Field<UILabel>(r, "m_Title").text));

			rows[0].SendMessage("OnClick");
			Until(() => Find<NewCommonPopupController>() != null, 3f);
			Assert.Equal(Solnelix.SR.TitlePopupDataRepairTitle, Field<UILabel>(Find<NewCommonPopupController>(), "m_Title").text);
			Until(() => Find<CommonScrollListPopupSceneController>() == null, 2f);
			Find<NewCommonPopupController>().OnClickButton2();
			Until(() => Find<NewCommonPopupController>() == null, 2f);

			Find<ZendeTra.TitleSceneController>().OnMenuTap();
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 2f);
			Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<TitleMenuCellController>()[2].SendMessage("OnClick");
			Until(() => Find<CommonPopupController>() != null, 3f);
			Assert.Equal(Solnelix.SR.ContactTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
		}

		[Fact]
		public void MaintenanceScreenShowsTheServersMessageOrTheDefault()
		{
			var data = DataCopy();
			File.WriteAllText(Path.Combine(data, "api", "maintenance_message.json"), "{\"error_code\": 0, \"result\": {\"message\": \"メンテナンス中です\"}}");
			Boot(data);
			var prefab = Prefab<MaintenanceSceneController>();
			Field<GameObject>(Field<NotificationDetailTableView>(prefab, "m_NotificationMessage"), "_prefabTextCell").AddComponent<FAQTextCellController>();
			Field<NPC>(prefab, "m_NPC").gameObject.AddComponent<CharacterAnimeController>().charaObj.AddComponent<Animation>();
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
			NavigationHelper.Instance.Navigate(typeof(MaintenanceSceneController), true);
			System.Func<List<FAQWebViewData>> rows = () => Find<MaintenanceSceneController>() == null ? null : Field<List<FAQWebViewData>>(Field<NotificationDetailTableView>(Find<MaintenanceSceneController>(), "m_NotificationMessage"), "_detailDataList");
			Until(() => rows() != null, 5f);
			Until(() => !Field<UIButton>(Find<MaintenanceSceneController>(), "m_Banner").gameObject.activeSelf, 1f);
			Assert.Contains(Find<MaintenanceSceneController>().GetComponentsInChildren<FAQTextCellController>(), c => Field<UILabel>(c, "_textLabel").text == "メンテナンス中です");

			File.Delete(Path.Combine(data, "api", "maintenance_message.json"));
			Until(() => !NavigationHelper.Instance.IsNavigating, 2f);
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.TitleSceneController));
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController) && !NavigationHelper.Instance.IsNavigating, 5f);
			NavigationHelper.Instance.Navigate(typeof(MaintenanceSceneController), false);
			Until(() => Find<MaintenanceSceneController>() != null && Field<UILabel>(Find<MaintenanceSceneController>(), "m_DefaultMessageLabel").text != "", 5f);
			Assert.Equal(Solnelix.SR.MaintenaceMessage, Field<UILabel>(Find<MaintenanceSceneController>(), "m_DefaultMessageLabel").text);
		}

		[Fact]
		public void CommonPopupsShowTheirTextAndAnswerTheFirstTapOnly()
		{
			Boot();
			UntilTitleReady();
			var answers = new List<string>();
			PopUp.CreateCommonPopup("確認", "よろしいですか", () => answers.Add("yes"), () => answers.Add("no"));
			Until(() => Find<CommonPopupController>() != null, 2f);
			var common = Find<CommonPopupController>();
			Assert.Equal("確認", Field<UILabel>(common, "m_Title").text);
			Assert.Equal("よろしいですか", Field<UILabel>(common, "m_Content").text);
			common.OnNoTap();
			common.OnYesTap();
			Until(() => Find<CommonPopupController>() == null, 2f);
			Assert.Equal(new[] { "no" }, answers);

			PopUp.CreateNewCommonPopup("お知らせ", "本文", i => answers.Add("finished " + i), i => answers.Add("selected " + i));
			Until(() => Find<NewCommonPopupController>() != null, 2f);
			var popup = Find<NewCommonPopupController>();
			Assert.Equal("お知らせ", Field<UILabel>(popup, "m_Title").text);
			popup.OnClickButton2();
			popup.OnClickButton1();
			Until(() => Find<NewCommonPopupController>() == null, 2f);
			Assert.Equal(new[] { "no", "selected 1", "finished 1" }, answers);
		}

		[Fact]
		public void MenuPageListsItsRowsAndOpensTheirTables()
		{
			BootToHome();
			var root = Field<UINavigationItem>(Prefab<ZendeTra.MenuPage>(), "_rootNavigationItem").gameObject;
			root.AddComponent<NavigationItemIndentifier>();
			Field<GameObject>(root.AddComponent<MainMenuTableViewController>(), "_prefabTableViewCell").AddComponent<MainMenuCellController>();
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.MenuPage));
			Until(() => CurrentPage == typeof(ZendeTra.MenuPage) && !NavigationHelper.Instance.IsNavigating, 5f);
			var main = Find<MainMenuTableViewController>();
			var table = Field<UITableView>(main, "_tableView");
			var rows = table.GetComponentsInChildren<MainMenuCellController>().Select(c => Field<UISprite>(c, "_iconSprite").spriteName).ToList();
			Assert.Equal(new[] { "icon_option", "icon_nickname", "icon_invite", "icon_campaign", "icon_device", "icon_qa", "icon_help" }, rows.Take(7));
			Assert.Contains("icon_title", rows);

			Row(table, "icon_help").SendMessage("OnClick");
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.HelpPopupTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Find<CommonPopupController>().OnNoTap();
			Until(() => Find<CommonPopupController>() == null, 2f);

			Row(table, "icon_other").SendMessage("OnClick");
			Until(() => Find<OtherMenuTableViewController>() != null, 2f);
			Assert.Same(ZendeTra.MenuPage.Instance.MainNavigation, Find<OtherMenuTableViewController>().GetComponentInParent<UINavigation>());
		}

		static GameObject Row(UITableView table, string icon)
		{
			return table.GetComponentsInChildren<MainMenuCellController>().First(c => Field<UISprite>(c, "_iconSprite").spriteName == icon).gameObject;
		}

		[Fact]
		public void SchoolNewsOpensInTheDetailPopup()
		{
			var data = DataCopy();
			File.WriteAllText(Path.Combine(data, "api", "news", "list_info.json"), "{\"error_code\": 0, \"result\": {\"event_news\": [], \"player_news\": [], \"admin_news\": [{\"id\": 1, \"npc_id\": 1, \"title\": \"おやすみのお知らせ\", \"explanation\": \"あしたはお休みです\", \"start_at\": 1500000000}]}}");
			Boot(data);
			Field<GameObject>(Field<NotificationDetailTableView>(Prefab<ZendeTra.NotificationDetailPopup>(), "_notiTableViewController"), "_prefabTextCell").AddComponent<FAQTextCellController>();
			UntilTitleReady();
			var news = Solnelix.Models.AppModel.Instance.GetNewsAsync();
			Until(() => news.IsCompleted, 5f);
			PopUp.CreateNotificationDetailPopup(new NotiSchoolData { SchoolItem = news.Result.SchoolNews[0] }, NotificationTableView.NotificationType.FromSchool);
			Until(() => Find<ZendeTra.NotificationDetailPopup>() != null, 2f);
			var popup = Find<ZendeTra.NotificationDetailPopup>();
			Assert.Equal(Solnelix.SR.NotificationSchoolDetailTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal("おやすみのお知らせ", Field<UILabel>(popup, "_titleLabel").text);
			Assert.Equal(Solnelix.SR.DateTimeFormart(2017, 7, 14), Field<UILabel>(popup, "_dateLabel").text);
			Until(() => popup.GetComponentsInChildren<FAQTextCellController>().Any(c => Field<UILabel>(c, "_textLabel").text == "あしたはお休みです"), 2f);
		}

		[Fact]
		public void RoomSelectListsTheRoomsAndMovesToAnother()
		{
			var data = DataCopy();
			var rooms = Path.Combine(data, "api", "lobby", "room_list.json");
			File.WriteAllText(rooms, File.ReadAllText(rooms).Replace("  ]", "  ,{\"id\": 2, \"world_id\": 1, \"room_id\": 2, \"room_name\": \"ロビー2\", \"friend_num\": 0, \"host\": \"127.0.0.1\", \"amenity\": 1}]"));
			BootToHome(dataDir: data);
			var select = Field<WorldSelect>(Prefab<RoomSelectSceneController>(), "m_WorldSelect");
			var button = new GameObject("World").AddComponent<UIToggle>().gameObject.AddComponent<WorldButton>();
			var page = Field<GameObject>(select, "m_Prefab").AddComponent<WorldButtonPage>();
			Set(page, "m_Buttons", new List<WorldButton> { button });
			button.transform.SetParent(page.transform, false);
			Field<GameObject>(select, "m_BannerBase").AddComponent<UIGrid>().gameObject.AddComponent<UICenterOnChild>();
			var table = Field<RoomListTable>(select, "m_RoomListTable");
			table.gameObject.AddComponent<UITable>().gameObject.AddComponent<UIScrollView>();
			var cell = new GameObject("RoomCell").AddComponent<RoomCell>();
			var cells = new GameObject("Rooms");
			cells.transform.SetParent(table.transform, false);
			Set(table, "m_Parent", cells);
			var prefabs = cells.AddComponent<Teldanor.UIPrefabReference>();
			Set(prefabs, "m_Prefabs", new[] { cell.gameObject });
			Set(table, "m_Prefabs", prefabs);

			NavigationHelper.Instance.Navigate(typeof(RoomSelectSceneController));
			Until(() => Find<RoomSelectSceneController>() != null && Find<RoomSelectSceneController>().GetComponentsInChildren<RoomCell>().Length == 2, 5f);
			var shown = Find<RoomSelectSceneController>().GetComponentsInChildren<RoomCell>().Where(c => c.name.StartsWith("room_")).ToList();
			Assert.Equal(new[] { "ロビー1", "ロビー2" }, shown.Select(c => Field<UILabel>(c, "m_RoomName").text));

			Until(() => !NavigationHelper.Instance.IsNavigating, 2f);
			shown[1].SendMessage("OnClick");
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.RoomChoiceMsg("ロビー2"), Field<UILabel>(Find<CommonPopupController>(), "m_Content").text);
			Find<CommonPopupController>().OnYesTap();
			UntilHome();
			Assert.Equal(2, Solnelix.Net.NetworkSettings.LobbyRoomNumber);
			Assert.Equal(2, PlayerPrefs.GetInt("RoomNumber"));
		}

		[Fact]
		public void DataMigrationRegistersTheRecordAndShowsItsCode()
		{
			BootToHome();
			NavigationHelper.Instance.Navigate(typeof(DataMigrationSceneController));
			Until(() => CurrentPage == typeof(DataMigrationSceneController) && !NavigationHelper.Instance.IsNavigating, 5f);
			var page = Find<DataMigrationSceneController>();
			Until(() => Field<string>(page, "m_Code") != null, 5f);
			Assert.False(Field<UIButton>(page, "m_CodeButton").isEnabled);

			page.OnClickRegist();
			Until(() => Find<CommonPopupController>() != null, 2f);
			Find<CommonPopupController>().OnYesTap();
			Until(() => Find<DataMigrationEntryPopupController>() != null, 5f);
			Assert.Equal("TAKEOVER01", Field<UIInput>(Find<DataMigrationEntryPopupController>(), "m_Code").value);
			Assert.True(Field<UIButton>(page, "m_CodeButton").isEnabled);
		}

		[Fact]
		public void ChangeDeviceTableListsItsWaysAndAsksBeforeYahooSignIn()
		{
			BootToHome();
			var root = Field<UINavigationItem>(Prefab<ZendeTra.MenuPage>(), "_rootNavigationItem").gameObject;
			root.AddComponent<NavigationItemIndentifier>();
			Field<GameObject>(root.AddComponent<MainMenuTableViewController>(), "_prefabTableViewCell").AddComponent<MainMenuCellController>();
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.MenuPage));
			Until(() => CurrentPage == typeof(ZendeTra.MenuPage) && !NavigationHelper.Instance.IsNavigating, 5f);
			var main = Find<MainMenuTableViewController>();
			var device = Field<List<MenuListItemData>>(main, "_menuItemList").First(i => i.IconName == "icon_device").NavItemPrefab;
			device.AddComponent<NavigationItemIndentifier>();
			Field<GameObject>(device.GetComponent<ChangeDeviceTableViewController>(), "_prefabTableViewCell").AddComponent<BaseMenuCellController>();

			Row(Field<UITableView>(main, "_tableView"), "icon_device").SendMessage("OnClick");
			Until(() => Find<ChangeDeviceTableViewController>() != null, 2f);
			Run(1f);
			var cells = Field<UITableView>(Find<ChangeDeviceTableViewController>(), "_tableView").GetComponentsInChildren<BaseMenuCellController>();
			Assert.Equal(new[] { "機種変更について", "データ引き継ぎ", "引き継ぎパスワード発行", "Yahoo! IDで引き継ぐ" }, cells.Select(c => Field<UILabel>(c, "_titleLabel").text));
			cells[3].SendMessage("OnClick");
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.YIDRegistTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
		}

		// a popup of exactly type T (a prompt is a CommonPopupController, as are the menu popups built on it)
		static T Only<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().FirstOrDefault(p => p.GetType() == typeof(T));
		}

		[Fact]
		public void OptionTogglesSaveTheirSettings()
		{
			Boot();
			UntilTitleReady();
			var cell = new GameObject("OptionCell").AddComponent<OptionMenuCellController>();
			Run(0.1f);
			var bgm = Field<UIToggle>(Field<OptionToggleController>(cell, "BGMToggleController"), "_toggle");
			var push = Field<UIToggle>(Field<OptionToggleController>(cell, "PushToggleController"), "_toggle");
			Assert.True(bgm.value);
			bgm.value = false;
			Assert.False(UserSettings.IsBGMOn);
			push.value = !UserSettings.IsPushOn;
			Assert.Equal(push.value, UserSettings.IsPushOn);
		}

		[Fact]
		public void ChangeNamePopupSavesANewNameAndKeepsTheOldOnEmptyLongOrRefused()
		{
			var data = DataCopy();
			var route = Path.Combine(data, "api", "update_nickname.json");
			var saved = File.ReadAllText(route);
			File.WriteAllText(route, "{\"error_code\": 1030, \"error_message\": \"NG word\"}");
			BootToHome(dataDir: data);
			var player = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo;
			var name = player.Name;
			var cell = new GameObject("NicknameCell").AddComponent<NicknameCellController>();
			cell.OnChangeClick();
			Until(() => Find<ZendeTra.MenuChangeNamePopup>() != null, 2f);
			var popup = Find<ZendeTra.MenuChangeNamePopup>();
			var input = Field<UIInput>(popup, "_nameInput");
			Assert.Equal(name, input.value);

			input.value = "  ";
			popup.OnChangeClick();
			Run(1f);
			Assert.Null(Only<CommonPopupController>());
			input.value = "ながいながいながいなまえ";
			popup.OnChangeClick();
			Until(() => Only<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Field<UILabel>(Only<CommonPopupController>(), "m_Title").text);
			Only<CommonPopupController>().OnYesTap();
			Until(() => Only<CommonPopupController>() == null, 2f);
			Assert.Equal(name, player.Name);

			input.value = "バカ";
			popup.OnChangeClick();
			Until(() => !Field<bool>(popup, "_isSending"), 5f);
			Assert.NotNull(Find<ZendeTra.MenuChangeNamePopup>());
			Assert.Equal(name, player.Name);
			File.WriteAllText(route, saved);

			input.value = "ハナコ";
			popup.OnChangeClick();
			Until(() => Find<ZendeTra.MenuChangeNamePopup>() == null, 5f);
			Assert.Equal("ハナコ", player.Name);
			Assert.Equal("ハナコ", Field<UIInput>(cell, "_nicknameInput").defaultText);
		}

		[Fact]
		public void FriendInvitePopupSendsANumberCodeOnly()
		{
			BootToHome();
			new GameObject("FriendInviteCell").AddComponent<FriendInviteCellController>().OnInputFinished();
			Until(() => Find<ZendeTra.MenuFriendInvitePopup>() != null, 2f);
			var popup = Find<ZendeTra.MenuFriendInvitePopup>();
			Assert.Equal(Solnelix.SR.SceneMenuFriendInvite, Field<UILabel>(popup, "m_Title").text);
			Field<UIInput>(popup, "_codeInput").value = "abc";
			popup.OnSendClick();
			Until(() => Only<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuDataTransferInputErrorTitle, Field<UILabel>(Only<CommonPopupController>(), "m_Title").text);
			Only<CommonPopupController>().OnYesTap();
			Until(() => Only<CommonPopupController>() == null, 2f);

			Field<UIInput>(popup, "_codeInput").value = "12345";
			popup.OnSendClick();
			Until(() => Find<ZendeTra.MenuFriendInviteSuccessPopup>() != null, 5f);
			Assert.Equal(Solnelix.SR.MenuFriendInviteReceiveGiftPopupTitle, Field<UILabel>(Find<ZendeTra.MenuFriendInviteSuccessPopup>(), "m_Title").text);
			Until(() => Find<ZendeTra.MenuFriendInvitePopup>() == null, 2f);
		}

		[Fact]
		public void AppealMarkPopupShowsTheMarkAndAnswersOnOk()
		{
			BootToHome();
			var done = false;
			PopUp.CreateGetAppealMarkPopup(new MarkData(3, "はなまる", "よくできました"), () => done = true);
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() != null, 2f);
			var popup = Find<ZendeTra.SimpleGetItemPopup>();
			Assert.False(GlobalUIController.Instance.EnableBackKey);
			Assert.Equal(Solnelix.SR.AppealMarkGetTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.AppealMarkGet("よくできました"), Field<UILabel>(popup, "m_Content").text);
			Assert.Equal("appeal_3", Field<UISprite>(popup, "m_AppealIcon").spriteName);
			popup.OnOkTap();
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() == null, 2f);
			Assert.True(done);
			Assert.True(GlobalUIController.Instance.EnableBackKey);
		}
	}
}
