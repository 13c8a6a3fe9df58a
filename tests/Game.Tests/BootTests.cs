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
			Assert.Equal("Tester", PlayerPrefs.GetString("user_name"));
			Assert.Equal("stand-in-player-token", PlayerPrefs.GetString(TokenKey));
			Assert.True(SystemManager.Instance.Model.IsRegistered);
			Assert.Equal("1000", Field<UILabel>(GlobalUIController.Instance, "m_Coin").text);
			Assert.True(Field<Transform>(GlobalUIController.Instance, "m_FooterGroup").gameObject.activeInHierarchy);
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
			Tap(okButton);
			Assert.True(Field<GameObject>(page, "m_ErrorText").activeSelf);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);

			TypeName(page, "ながいながいながいなまえ");
			Tap(okButton);
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Assert.False(Field<GameObject>(page, "m_ResultContainer").activeSelf);
			Assert.Equal(typeof(ZendeTra.RegistrationScene), CurrentPage);
		}

		[Fact]
		public void ReturningPlayerSignsInToHome()
		{
			BootToHome();
			Restart();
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
			File.WriteAllText(file, File.ReadAllText(file).Replace("\"required_version\": 1.000006", "\"required_version\": 1.001000").Replace("\"lastest_version\": 1.000006", "\"lastest_version\": 1.001000"));
			Boot(data);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
			Tap(Find<ZendeTra.TitleSceneController>().transform.Find("TapArea"));
			Until(() => Find<CommonPopupController>() != null);
			var popup = Find<CommonPopupController>();
			Assert.Equal(Solnelix.SR.BigUpdateMessage, Field<UILabel>(popup, "m_Content").text);
			Run(10f);
			Assert.Equal(typeof(ZendeTra.TitleSceneController), CurrentPage);
			Assert.Null(Find<ZendeTra.AgreementPopup>());
		}

		// a tap on a scene part; until that page is shown
		static void TapTo(Component part, System.Type page)
		{
			Tap(part);
			Until(() => CurrentPage == page && !NavigationHelper.Instance.IsNavigating, 10f);
		}

		// the header's home button (the back button where a page hides the header's top); until the home is shown and its
		// startup popups closed
		static void Home()
		{
			var home = Field<GameObject>(GlobalUIController.Instance, "m_HomeBtn");
			TapTo(home.activeInHierarchy ? home.transform : Field<Transform>(GlobalUIController.Instance, "m_BackBtn"), typeof(ZendeTra.TopSceneController));
			UntilHome();
			CloseHomePopups();
		}

		// a spot on the home's background (a hub button)
		static Transform Spot(string name)
		{
			return Field<GameObject[]>(Field<TopSceneBackgroundController>(Find<ZendeTra.TopSceneController>(), "m_BackgroundCtrl"), "m_Buttons").First(b => b.name == name).transform;
		}

		[Fact]
		public void HomeButtonsOpenTheirScreens()
		{
			BootToHome();
			Restart();	// a returning player's home: its spots are hidden during a new player's first tutorial
			TapStart();
			UntilHome();
			CloseHomePopups();
			var screens = new Dictionary<string, System.Type> { { "Museum", typeof(ZendeTra.MuseumSceneController) }, { "Coupon", typeof(CouponSceneController) }, { "Gacha", typeof(ZendeTra.GachaSceneController) } };
			foreach (var spot in screens)
			{
				TapTo(Spot(spot.Key), spot.Value);
				Home();
			}
			TapTo(Find<MenuButtonController>(), typeof(CatalogQuestSceneController));
			Home();
			Until(() => Find<TopBanner>() != null, 5f);	// the server's banner, transfer 4
			TapTo(Find<TopBanner>(), typeof(ZendeTra.GiftBoxPage));
			Home();
			TapTo(Spot("Team"), typeof(CircleSceneController));
		}

		[Fact]
		public void HeaderAndFooterOpenTheShortcutAndCommunicationPopupsAndTheirScreens()
		{
			BootToHome();
			CloseHomePopups();
			TapTo(Field<UIButton>(GlobalUIController.Instance, "m_CoinPlus"), typeof(ZendeTra.ShopPage));	// shown on the first home
			Home();
			var footer = Field<GameObject[]>(GlobalUIController.Instance, "m_Buttons");
			Tap(footer.First(b => b.name == "Shortcut"));
			Until(() => Find<GlobalUIShortcutPopupController>() != null, 2f);
			TapTo(Find<GlobalUIShortcutPopupController>().transform.Find("Museum"), typeof(ZendeTra.MuseumSceneController));
			Home();
			Tap(footer.First(b => b.name == "Comu"));
			Until(() => Find<GlobalUICommuPopupController>() != null, 2f);
			TapTo(Find<GlobalUICommuPopupController>().transform.Find("Friend"), typeof(ZendeTra.FriendListPage));
			Home();
			TapTo(footer.First(b => b.name == "MyChara").transform, typeof(ZendeTra.MyCharaScene));
		}

		static TitleMenuCellController[] TitleMenu()
		{
			Tap(Find<ZendeTra.TitleSceneController>().transform.Find("Menu"));
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 2f);
			return Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<TitleMenuCellController>();
		}

		[Fact]
		public void TitleMenuRepairsOrTransfersThePlayer()
		{
			Boot();
			UntilTitleReady();
			Tap(TitleMenu()[0]);
			Until(() => Find<NewCommonPopupController>() != null, 3f);
			Assert.Equal(Solnelix.SR.TitlePopupDataRepairTitle, Field<UILabel>(Find<NewCommonPopupController>(), "m_Title").text);
			Until(() => Find<CommonScrollListPopupSceneController>() == null, 2f);
			Tap(Find<NewCommonPopupController>().GetComponentsInChildren<UIButton>().Last());
			Until(() => Find<NewCommonPopupController>() == null, 2f);

			Tap(TitleMenu()[1]);
			Until(() => Find<ZendeTra.DataTransferPopup>() != null, 3f);
			var transfer = Find<ZendeTra.DataTransferPopup>();
			Field<UIInput>(transfer, "_userIDInput").value = "12345";
			Field<UIInput>(transfer, "_pwdInput").value = "PASS1234";
			Run(0.1f);
			Tap(Field<UIButton>(transfer, "_sendButton"));
			Until(() => Only<CommonPopupController>() != null, 5f);
			Assert.Equal(Solnelix.SR.MenuDataTransferPopupSuccessTitle, Field<UILabel>(Only<CommonPopupController>(), "m_Title").text);
			Assert.Contains("/api/transfer/signin -> 200", Printed);
			Assert.Equal("stand-in-player-token", PlayerPrefs.GetString(TokenKey));
		}

		[Fact]
		public void AMaintenanceAnswerStopsTheBootOnTheMaintenanceScreenWithTheServersMessageOrTheDefault()
		{
			var data = DataCopy();
			File.WriteAllText(Path.Combine(data, "api", "ping.json"), "{\"error_code\": 100091, \"error_message\": \"maintenance\"}");
			File.WriteAllText(Path.Combine(data, "api", "maintenance_message.json"), "{\"error_code\": 0, \"result\": {\"message\": \"メンテナンス中です\"}}");
			Boot(data);
			TapStart();
			Until(() => CurrentPage == typeof(MaintenanceSceneController), 10f);
			System.Func<List<FAQWebViewData>> rows = () => Find<MaintenanceSceneController>() == null ? null : Field<List<FAQWebViewData>>(Field<NotificationDetailTableView>(Find<MaintenanceSceneController>(), "m_NotificationMessage"), "_detailDataList");
			Until(() => rows() != null, 5f);
			Until(() => !Field<UIButton>(Find<MaintenanceSceneController>(), "m_Banner").gameObject.activeSelf, 1f);
			Assert.Contains(Find<MaintenanceSceneController>().GetComponentsInChildren<FAQTextCellController>(), c => Field<UILabel>(c, "_textLabel").text == "メンテナンス中です");
			Run(5);
			Assert.Equal(typeof(MaintenanceSceneController), CurrentPage);	// the boot goes no further
			Assert.DoesNotContain("required_version", Printed);

			File.Delete(Path.Combine(data, "api", "maintenance_message.json"));	// no message of the server's: the default
			Restart();
			TapStart();
			Until(() => Find<MaintenanceSceneController>() != null && Field<UILabel>(Find<MaintenanceSceneController>(), "m_DefaultMessageLabel").text != "", 10f);
			Assert.Equal(Solnelix.SR.MaintenaceMessage, Field<UILabel>(Find<MaintenanceSceneController>(), "m_DefaultMessageLabel").text);
		}

		// from the home screen, its startup popups closed, to the menu page by the footer's menu button
		static UITableView Menu()
		{
			CloseHomePopups();
			Tap(Field<GameObject[]>(GlobalUIController.Instance, "m_Buttons").First(b => b.name == "Menu"));
			Until(() => CurrentPage == typeof(ZendeTra.MenuPage) && !NavigationHelper.Instance.IsNavigating, 5f);
			Run(0.1f);
			return Field<UITableView>(Find<MainMenuTableViewController>(), "_tableView");
		}

		// the menu row with that icon tapped; the item it pushes, once shown
		static T Row<T>(UITableView table, string icon) where T : Component
		{
			Tap(table.GetComponentsInChildren<MainMenuCellController>().First(c => Field<UISprite>(c, "_iconSprite").spriteName == icon));
			Until(() => Find<T>() != null && !ZendeTra.MenuPage.Instance.MainNavigation.IsAnimating, 3f);
			return Find<T>();
		}

		[Fact]
		public void MenuPageOpensItsTablesAndPopups()
		{
			BootToHome();
			var table = Menu();
			Row<CommonPopupController>(table, "icon_help");
			Assert.Equal(Solnelix.SR.HelpPopupTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_NoButton"));
			Until(() => Find<CommonPopupController>() == null, 2f);

			var other = Row<OtherMenuTableViewController>(table, "icon_other");
			Assert.Same(ZendeTra.MenuPage.Instance.MainNavigation, other.GetComponentInParent<UINavigation>());
			Tap(Field<UIButton>(ZendeTra.MenuPage.Instance.MainNavigation, "_backButton"));
			Until(() => Find<OtherMenuTableViewController>() == null, 2f);

			var device = Row<ChangeDeviceTableViewController>(table, "icon_device");
			Run(0.5f);
			var rows = Field<UITableView>(device, "_tableView").GetComponentsInChildren<BaseMenuCellController>();
			Tap(rows.Last());
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.YIDRegistTitle, Field<UILabel>(Find<CommonPopupController>(), "m_Title").text);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_NoButton"));
			Until(() => Find<CommonPopupController>() == null, 2f);

			// the password row: its issue button shows the ID and password the server issues, copied by the copy button
			Tap(rows[2]);
			Until(() => Find<PasswordSendCellController>() != null && !ZendeTra.MenuPage.Instance.MainNavigation.IsAnimating, 3f);
			var password = Find<PasswordSendCellController>();
			Tap(password.transform.Find("Issue"));
			Until(() => Field<UIInput>(password, "_pwdInput").value == "PASS1234", 5f);
			Assert.Equal("12345", Field<UIInput>(password, "_userIDInput").value);
			Tap(password.transform.Find("Copy"));
			Assert.Equal(Solnelix.SR.MenuDataTransferPwdPublishMailMsg("12345", "PASS1234"), GUIUtility.systemCopyBuffer);
		}

		[Fact]
		public void OptionTogglesSaveTheirSettings()
		{
			BootToHome();
			var cell = Row<OptionMenuCellController>(Menu(), "icon_option");
			var bgm = Field<UIToggle>(Field<OptionToggleController>(cell, "BGMToggleController"), "_toggle");
			var push = Field<UIToggle>(Field<OptionToggleController>(cell, "PushToggleController"), "_toggle");
			Assert.True(bgm.value);
			Tap(bgm);
			Assert.False(UserSettings.IsBGMOn);
			var pushOn = UserSettings.IsPushOn;
			Tap(Field<UIToggle>(Field<OptionToggleController>(cell, "PushCouponAddToggleController"), "_toggle"));
			Assert.Equal(pushOn, UserSettings.IsPushOn); // a coupon notice's switch keeps its own setting
			Assert.False(UserSettings.IsPushCouponAddOn);
			Tap(push);
			Assert.Equal(!pushOn, UserSettings.IsPushOn);
		}

		[Fact]
		public void RoomSelectListsTheRoomsAndMovesToAnother()
		{
			BootToHome();
			CloseHomePopups();
			var button = Field<UIButton>(Find<ZendeTra.TopSceneController>(), "m_RoomButton");
			Until(() => button.isEnabled, 5f);
			Tap(button);
			Until(() => Find<RoomSelectSceneController>() != null && Find<RoomSelectSceneController>().GetComponentsInChildren<RoomCell>().Length == 2, 5f);
			var page = Find<RoomSelectSceneController>();
			System.Func<string[]> shown = () => page.GetComponentsInChildren<RoomCell>().Select(c => Field<UILabel>(c, "m_RoomName").text).ToArray();
			Assert.Equal(new[] { "ロビー1", "ロビー2" }, shown());

			Until(() => !NavigationHelper.Instance.IsNavigating, 2f);
			Tap(page.GetComponentsInChildren<RoomCell>()[0]);	// the room the player is in: confirmed, the page stays with its back key on
			Until(() => Find<CommonPopupController>() != null, 2f);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			Until(() => Find<CommonPopupController>() == null, 2f);
			Assert.True(GlobalUIController.Instance.EnableBackKey);
			Tap(page.GetComponentsInChildren<WorldButton>().Single(w => w.WorldNo == 2));	// the second world's tab lists its rooms
			Assert.Equal(new[] { "ロビー3" }, shown());
			Tap(page.GetComponentInChildren<RoomCell>());
			Until(() => Find<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.RoomChoiceMsg("ロビー3"), Field<UILabel>(Find<CommonPopupController>(), "m_Content").text);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			UntilHome();
			Assert.Equal(3, Solnelix.Net.NetworkSettings.LobbyRoomNumber);
			Assert.Equal(3, PlayerPrefs.GetInt("RoomNumber"));
		}

		[Fact]
		public void DataMigrationRegistersTheRecordAndShowsItsCode()
		{
			BootToHome();
			CloseHomePopups();
			// the home's data migration button is hidden in this build (TopSceneController hides it once loaded): its handler,
			// as the Player's send reaches it
			Find<ZendeTra.TopSceneController>().OnDataMigTap();
			Until(() => Find<CommonPopupController>() != null, 2f);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			Until(() => CurrentPage == typeof(DataMigrationSceneController) && !NavigationHelper.Instance.IsNavigating, 5f);
			var page = Find<DataMigrationSceneController>();
			Until(() => Field<string>(page, "m_Code") != null, 5f);
			Assert.False(Field<UIButton>(page, "m_CodeButton").isEnabled);

			Tap(page.transform.Find("Regist"));
			Until(() => Find<CommonPopupController>() != null, 2f);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			Until(() => Find<DataMigrationEntryPopupController>() != null, 5f);
			Assert.Equal("TAKEOVER01", Field<UIInput>(Find<DataMigrationEntryPopupController>(), "m_Code").value);
			Assert.True(Field<UIButton>(page, "m_CodeButton").isEnabled);
		}

		// a popup of exactly type T (a prompt is a CommonPopupController, as are the menu popups built on it)
		static T Only<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().FirstOrDefault(p => p.GetType() == typeof(T));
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
			var cell = Row<NicknameCellController>(Menu(), "icon_nickname");
			Tap(cell.transform.Find("Change"));
			Until(() => Find<ZendeTra.MenuChangeNamePopup>() != null, 2f);
			var popup = Find<ZendeTra.MenuChangeNamePopup>();
			var input = Field<UIInput>(popup, "_nameInput");
			Assert.Equal(name, input.value);

			input.value = "  ";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Run(1f);
			Assert.Null(Only<CommonPopupController>());
			input.value = "ながいながいながいなまえ";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Until(() => Only<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, Field<UILabel>(Only<CommonPopupController>(), "m_Title").text);
			Tap(Field<GameObject>(Only<CommonPopupController>(), "m_YesButton"));
			Until(() => Only<CommonPopupController>() == null, 2f);
			Assert.Equal(name, player.Name);

			input.value = "バカ";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Until(() => !Field<bool>(popup, "_isSending"), 5f);
			Assert.NotNull(Find<ZendeTra.MenuChangeNamePopup>());
			Assert.Equal(name, player.Name);
			File.WriteAllText(route, saved);

			input.value = "ハナコ";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Until(() => Find<ZendeTra.MenuChangeNamePopup>() == null, 5f);
			Assert.Equal("ハナコ", player.Name);
			Assert.Equal("ハナコ", Field<UIInput>(cell, "_nicknameInput").defaultText);
		}

		[Fact]
		public void FriendInvitePopupSendsANumberCodeOnly()
		{
			BootToHome();
			var code = Field<UIInput>(Row<FriendInviteCellController>(Menu(), "icon_invite"), "_friendCodeInput");
			code.value = "12345";
			code.Submit();
			Until(() => Find<ZendeTra.MenuFriendInvitePopup>() != null, 2f);
			var popup = Find<ZendeTra.MenuFriendInvitePopup>();
			Assert.Equal(Solnelix.SR.SceneMenuFriendInvite, Field<UILabel>(popup, "m_Title").text);
			Field<UIInput>(popup, "_codeInput").value = "abc";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Until(() => Only<CommonPopupController>() != null, 2f);
			Assert.Equal(Solnelix.SR.MenuDataTransferInputErrorTitle, Field<UILabel>(Only<CommonPopupController>(), "m_Title").text);
			Tap(Field<GameObject>(Only<CommonPopupController>(), "m_YesButton"));
			Until(() => Only<CommonPopupController>() == null, 2f);

			Field<UIInput>(popup, "_codeInput").value = "12345";
			Tap(Field<GameObject>(popup, "m_YesButton"));
			Until(() => Find<ZendeTra.MenuFriendInviteSuccessPopup>() != null, 5f);
			Assert.Equal(Solnelix.SR.MenuFriendInviteReceiveGiftPopupTitle, Field<UILabel>(Find<ZendeTra.MenuFriendInviteSuccessPopup>(), "m_Title").text);
			Until(() => Find<ZendeTra.MenuFriendInvitePopup>() == null, 2f);
		}

		[Fact]
		public void ANewAppealMarkIsShownOnTheHomeAndAnsweredOnOk()
		{
			var data = DataCopy();
			var mypage = Path.Combine(data, "api", "mypage.json");
			File.WriteAllText(mypage, File.ReadAllText(mypage).Replace("\"appeal_mark_list\": []", "\"appeal_mark_list\": [{\"appeal_mark_id\": 2, \"is_new\": 1}]"));
			BootToHome(dataDir: data);
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() != null, 10f);
			var popup = Find<ZendeTra.SimpleGetItemPopup>();
			Assert.False(GlobalUIController.Instance.EnableBackKey);
			Assert.Equal(Solnelix.SR.AppealMarkGetTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal("appeal_2", Field<UISprite>(popup, "m_AppealIcon").spriteName);
			Tap(Field<GameObject>(popup, "m_Base").transform.Find("OK"));
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() == null, 2f);
		}
	}
}
