// The events area's jobs, reached from the home screen as a player reaches them: coupons (line-up, mine, history and
// log; one got for points, one of mine used and one deleted), campaigns (line-up, a won prize claimed, the log, code
// entry, tweeted entries, the results announced at the login bonus), the museum, the catalogue quest list and a
// completed quest's reward on the home, the appeal mark, the daily bonus square on the home, the daily board (the day's
// missions from the daily button).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventsTests : Play
	{
		// the home screen of a new player, the popups it opens with closed (the completed beginners' quest, the review request)
		static ZendeTra.TopSceneController Home(string dataDir = null)
		{
			BootToHome("Tester", dataDir);
			CloseHomePopups();
			return Find<ZendeTra.TopSceneController>();
		}

		// a data folder whose player holds 100 friend points
		string WithPoints()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"friend_point\": 0", "\"friend_point\": 100"));
			return dir;
		}

		// a button of the header's shortcut popup (coupons, the museum: the home's own spots stay hidden until the home
		// is opened again after the beginners' tutorial)
		static void Shortcut(string name)
		{
			Tap(GlobalUIController.Instance.transform.Find("m_UIGroup/m_BottomGroup/m_FooterGroup/Shortcut"));
			Until(() => Find<GlobalUIShortcutPopupController>() != null && Find<GlobalUIShortcutPopupController>().gameObject.activeInHierarchy);
			Tap(Find<GlobalUIShortcutPopupController>().transform.Find(name));
		}

		// a common popup's first button (OK), its second (cancel)
		static void Button1(Component popup, string name = "Button1")
		{
			Tap(popup.GetComponentsInChildren<UIButton>().First(b => b.name == name));
		}

		// a coupon's or a campaign's OK button, in its detail
		static void Ok(Component cell)
		{
			Tap(Field<UIButton>(Field<Component>(cell, "m_Detail"), "m_OKButton"));
		}

		// from the home's shortcut to the coupon screen, its lists built
		static CouponSceneController Coupons(ZendeTra.TopSceneController home)
		{
			Shortcut("Coupon");
			Until(() => CurrentPage == typeof(CouponSceneController) && Find<CouponSceneController>() != null && Field<object>(Find<CouponSceneController>(), "m_List") != null && !LoadingController.Instance.IsShow);
			return Find<CouponSceneController>();
		}

		// a list's tab tapped: the list shown with its cells
		static T[] Tab<T>(Component page, string tab, Component list) where T : Component
		{
			Tap(Field<UIToggle>(page, tab));
			Until(() => list.gameObject.activeInHierarchy && list.GetComponentsInChildren<T>().Length > 0, 5f);
			Run(1);	// the tab's refresh from the server
			return list.GetComponentsInChildren<T>();
		}

		static NewCommonPopupController Prompt(NewCommonPopupController not = null)
		{
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != not, 5f);
			return Find<NewCommonPopupController>();
		}

		static string Title(NewCommonPopupController popup)
		{
			return Field<UILabel>(popup, "m_Title").text;
		}

		// the lines the game's HTTP client printed for a route so far
		int Calls(string route)
		{
			return Printed.Split('\n').Count(l => l.TrimEnd().EndsWith("/" + route));
		}

		[Fact]
		public void TheCouponScreenFromTheHomeShowsTheLineupMineAndTheHistoryLog()
		{
			var page = Coupons(Home());
			var lineup = Tab<CouponCell>(page, "m_NormalToggle", Field<CouponDisplayList>(page, "m_NormalList"));
			Assert.Equal(new[] { "10%オフクーポン", "100コインクーポン" }, lineup.Select(c => Field<UILabel>(c, "m_Title").text));
			Assert.Equal(new[] { "state_ok", "state_ok" }, lineup.Select(c => Field<UISprite>(c, "m_State").spriteName));
			Ok(lineup[1]);	// 10 points, none held: refused
			Assert.Equal(CouponPopups.GetTitle(CouponPopups.TitleType.Error), Title(Prompt()));
			Button1(Prompt());
			Until(() => Find<NewCommonPopupController>() == null, 5f);

			var mine = Tab<CouponCell>(page, "m_MyToggle", Field<CouponList>(page, "m_MyList"));
			Assert.Equal(2, mine.Length);
			Assert.Equal("100コインクーポン", Field<UILabel>(mine[0], "m_Title").text);

			Tap(page.transform.Find("HistoryButton"));
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);
			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<CouponLogCellController>(true));
			Assert.Equal("10%オフクーポン", Field<UILabel>(row, "m_Title").text);
			Assert.Equal(Solnelix.ServerTime.FromUnixTime(1500000000).ToString("yyyy/MM/dd HH:mm"), Field<UILabel>(Field<DateTimeLabel>(row, "m_Date"), "m_Label").text);
		}

		[Fact]
		public void ACouponIsGotFromTheLineupForItsPoints()
		{
			var page = Coupons(Home(WithPoints()));
			Assert.Equal(100, page.MyPoint);
			var lineup = Tab<CouponCell>(page, "m_NormalToggle", Field<CouponDisplayList>(page, "m_NormalList"));
			Ok(lineup[1]);	// the coin coupon
			var confirm = Prompt();
			Button1(confirm);
			Button1(Prompt(confirm));	// the got popup
			Until(() => page.MyPoint == 90, 5f);
			Assert.Equal(1, Calls("api/coupon/get"));
			var got = Field<List<CouponData>>(page, "m_NormalCoupon")[1];
			Assert.Equal(CouponData.CouponState.possession, got.State);
			Assert.Equal(3, Field<List<CouponData>>(page, "m_MyCoupon").Count);
		}

		[Fact]
		public void ACouponOfMineIsUsedAndAnotherIsDeleted()
		{
			var page = Coupons(Home());
			var list = Field<CouponList>(page, "m_MyList");
			var mine = Tab<CouponCell>(page, "m_MyToggle", list);
			var coupons = Field<List<CouponData>>(page, "m_MyCoupon");
			Ok(mine[0]);	// used: its popup's button
			Assert.Equal(CouponPopups.GetTitle(CouponPopups.TitleType.CouponUse), Title(Prompt()));
			Button1(Prompt());
			Until(() => Calls("api/coupon/use") == 1 && coupons.Count == 1 && !list.IsPopup, 5f);
			Assert.Equal(22, coupons.Single().No);

			Assert.Single(list.GetComponentsInChildren<CouponCell>());
			Tap(Field<UIToggle>(page, "m_editButton"));
			Tap(Field<UIToggle>(list.GetComponentInChildren<CouponCell>(), "m_checkBoxToggle"));	// chosen for deletion
			Tap(Field<UIButton>(page, "m_deleteBtn"));
			var confirm = Prompt();
			Button1(confirm);
			var done = Prompt(confirm);	// deleted
			Assert.Equal(1, Calls("api/coupon/delete"));
			Button1(done);
			Until(() => coupons.Count == 0, 5f);
		}

		static CouponData Lineup(long endAt, int stock, int have)
		{
			var c = new Solnelix.Models.CouponContentLineup { Id = 1, name = "c", item_type = 19, item_amount = stock, have = have, start_at = 1500000000, end_at = endAt };
			return new CouponData(CouponData.CouponType.Display, 1, c);
		}

		[Fact]
		public void ALineupCouponsStateFollowsItsSpanStockAndOwnership()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 20f);
			Assert.Equal(CouponData.CouponState.ok, Lineup(4000000000, 5, 0).State);	// open today and later
			Assert.Equal(CouponData.CouponState.expire, Lineup(1400000000, 5, 0).State);
			Assert.Equal(CouponData.CouponState.stockout, Lineup(4000000000, 0, 0).State);
			Assert.Equal(CouponData.CouponState.possession, Lineup(4000000000, 5, 1).State);
		}

		// from the coupon screen's campaign button to the campaign screen, its lists built
		static CampaignSceneController Campaign(ZendeTra.TopSceneController home)
		{
			Tap(Field<UIButton>(Coupons(home), "m_sceneBtn"));
			Until(() => CurrentPage == typeof(CampaignSceneController) && Find<CampaignSceneController>() != null && Field<List<CampaignData>>(Find<CampaignSceneController>(), "m_EventCoupon") != null && !LoadingController.Instance.IsShow);
			Run(0.5f);
			return Find<CampaignSceneController>();
		}

		static string[] Titles(CampaignList list)
		{
			return list.GetComponentsInChildren<CampaignCell>().Select(c => Field<UILabel>(c, "m_Title").text).ToArray();
		}

		[Fact]
		public void CampaignScreenListsTheLineupAndAWonPrizeIsClaimedAndLogged()
		{
			var page = Campaign(Home());
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");
			Assert.Equal(new[] { "ぬいぐるみプレゼント", "ステッカープレゼント" }, Titles(lineup));

			var mine = Field<CampaignList>(page, "m_MyList");
			Tap(page.transform.Find("MyTab"));	// the results tab: the won prize, its details not yet sent
			Until(() => mine.GetComponentsInChildren<CampaignCell>().Length == 1, 5f);
			Run(1);	// the tab's refresh of the results
			Assert.Equal(new[] { "図書カードプレゼント" }, Titles(mine));
			var won = Assert.Single(Field<List<CampaignData>>(page, "m_MyCoupon"));
			Assert.Equal(CouponData.CouponState.notproceeding, won.State);
			Ok(mine.GetComponentInChildren<CampaignCell>());
			Button1(Prompt());
			Until(() => won.State == CouponData.CouponState.proceduresalready, 5f);

			Tap(page.transform.Find("HistoryButton"));
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);
			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<CouponLogCellController>(true));
			Assert.Equal("図書カードプレゼント", Field<UILabel>(row, "m_Title").text);
		}

		// the line-up's campaign `no` tapped; its code typed into the code popup when it asks for one, and its OK button tapped
		static void Enter(CampaignList lineup, int no, string code = null)
		{
			Ok(lineup.GetComponentsInChildren<CampaignCell>()[no]);
			if (code == null) return;
			Until(() => Find<CodeInputPopupController>() != null, 5f);
			var popup = Find<CodeInputPopupController>();
			Run(0.5f);
			Field<UIInput>(popup, "m_CodeInput").value = code;
			Run(0.1f);
			Tap(Field<UIButton>(popup, "m_OKButton"));
		}

		[Fact]
		public void CampaignEntryRefusesAnEmptyCodeAShortCodeAndTooFewPoints()
		{
			var page = Campaign(Home());
			Assert.Equal(0, page.MyPoint);
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");

			Enter(lineup, 0, "");	// nothing typed: the OK button takes no tap
			Run(1);
			Assert.NotNull(Find<CodeInputPopupController>());
			Assert.False(Field<UIButton>(Find<CodeInputPopupController>(), "m_OKButton").isEnabled);
			Field<UIInput>(Find<CodeInputPopupController>(), "m_CodeInput").value = "1";	// one letter
			Run(0.1f);
			Tap(Field<UIButton>(Find<CodeInputPopupController>(), "m_OKButton"));
			var refused = Prompt();
			Assert.Equal(CampaignPopups.GetTitle(CampaignPopups.TitleType.InputCode), Title(refused));
			Button1(refused);
			Until(() => Find<NewCommonPopupController>() == null && !lineup.IsPopup, 5f);

			Enter(lineup, 1);	// no code asked; 5 points, none held
			Assert.Equal(CampaignPopups.GetTitle(CampaignPopups.TitleType.Error), Title(Prompt()));
			Assert.Equal(CouponData.CouponState.apply, Field<List<CampaignData>>(page, "m_EventCoupon")[1].State);
			Assert.Equal(0, Calls("api/campaign/entry"));
		}

		[Fact]
		public void CampaignEntryWithItsCodeSpendsPointsAndMovesToMyEntries()
		{
			var page = Campaign(Home(WithPoints()));
			Assert.Equal(100, page.MyPoint);
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];
			Assert.Equal(CouponData.CouponState.apply, plush.State);

			Enter(lineup, 0, "WAI2017");
			var confirm = Prompt();	// the entry's confirmation with its cost
			Button1(confirm);
			var got = Prompt(confirm);	// entered
			Assert.Equal(90, page.MyPoint);
			Button1(got);
			Until(() => plush.State == CouponData.CouponState.finished, 5f);
			Assert.Equal(1, plush.AppDone);
			Assert.Equal(new[] { "ぬいぐるみプレゼント", "図書カードプレゼント" }, Field<List<CampaignData>>(page, "m_MyCoupon").Select(c => c.Title));
		}

		public override void Dispose()
		{
			Prime31.TwitterCombo.LoggedIn = false;
			base.Dispose();
		}

		// a data folder with 100 points, the campaigns tweeted when entered
		string TweetedCampaigns()
		{
			var dir = WithPoints();
			var lineupData = System.IO.Path.Combine(dir, "api", "campaign", "lineup.json");
			System.IO.File.WriteAllText(lineupData, System.IO.File.ReadAllText(lineupData).Replace("\"twitter_flg\": 0", "\"twitter_flg\": 1"));
			return dir;
		}

		[Fact]
		public void CampaignEntryIsTweetedThroughTheTweetPopupWhenSignedInToTwitter()
		{
			var home = Home(TweetedCampaigns());
			Prime31.TwitterCombo.LoggedIn = true;	// the player signed in to Twitter before, the account kept
			PlayerPrefs.SetString("TwitterAccount", "waiwai_fan");
			var page = Campaign(home);
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];

			Enter(Field<CampaignDisplayList>(page, "m_EventList"), 0, "WAI2017");
			Button1(Prompt());
			Until(() => Find<TweetPopupController>() != null, 5f);
			var tweet = Find<TweetPopupController>();
			Assert.Equal("ぬいぐるみに応募しました #わいわい", Field<UIInput>(tweet, "m_Input").value);
			Run(0.5f);
			Tap(tweet.transform.Find("OkButton"));
			var got = Prompt();	// entered
			Assert.Equal(90, page.MyPoint);
			Button1(got);
			Until(() => plush.State == CouponData.CouponState.finished, 5f);
		}

		[Fact]
		public void CampaignEntryIsNotMadeWhenTheTwitterAccountCannotBeRead()
		{
			var home = Home(TweetedCampaigns());
			Prime31.TwitterCombo.LoggedIn = true;	// signed in, but no account kept: the game asks Twitter for it
			var page = Campaign(home);
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];

			Enter(Field<CampaignDisplayList>(page, "m_EventList"), 0, "WAI2017");
			var confirm = Prompt();
			Button1(confirm);
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != confirm, 2f);	// told at once, not after the 10 s wait
			Assert.Equal("エラー", Title(Find<NewCommonPopupController>()));
			Assert.Null(Find<TweetPopupController>());
			Assert.Equal(100, page.MyPoint);
			Assert.Equal(CouponData.CouponState.apply, plush.State);
		}

		[Fact]
		public void AReturningPlayerIsToldOfAWonCampaignAtTheLoginBonus()
		{
			var dir = DataCopy();
			var result = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "api", "campaign", "result.json"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api", "campaign", "notice.json"), result);	// the won prize not yet told
			BootToHome("Tester", dir);
			Restart();	// signed up before, the app started again
			TapStart();
			Until(() => Find<CampaignAnnouncePopupController>() != null, 60f);
			var popup = Find<CampaignAnnouncePopupController>();
			Assert.Equal(typeof(LoginBonusSceneController), CurrentPage);
			Assert.Equal("announce_winning", Field<UISprite>(popup, "m_Result").spriteName);
			var table = Field<CampaignAnnouncePopupTable>(popup, "m_Table");
			Assert.Equal(Solnelix.SR.CampaignPopupResultSuccess, Field<UILabel>(table, "m_Message").text);
			var prize = Assert.Single(table.GetComponentsInChildren<AnnounceCell>());
			Assert.Equal("図書カードプレゼント", Field<UILabel>(prize, "m_Title").text);

			Tap(Field<GameObject>(popup, "m_Base").transform.Find("Button1"));
			Until(() => Find<CampaignAnnouncePopupController>() == null, 5f);
		}

		// from the home's museum to the museum, the player's painting pieces (the first `set` set, the rest held once) and
		// the painting's completion as the server keeps them
		void Museum(int set, bool complete = false)
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			var pieces = string.Join(", ", Enumerable.Range(1, 6).Select(i => "{\"id\": " + i + ", \"user_id\": 1, \"paint_piece_id\": " + i + (i <= set ? ", \"is_set\": 1, \"having_amount\": 0}" : ", \"is_set\": 0, \"having_amount\": 1}")));
			var text = System.IO.File.ReadAllText(userinfo).Replace("\"user_paint_piece\": []", "\"user_paint_piece\": [" + pieces + "]");
			if (complete) text = text.Replace("\"user_paint\": []", "\"user_paint\": [{\"id\": 1, \"user_id\": 1, \"paint_id\": 1, \"count\": 1, \"is_complete\": 1}]");
			System.IO.File.WriteAllText(userinfo, text);
			Home(dir);
			Shortcut("Museum");
			Until(() => CurrentPage == typeof(ZendeTra.MuseumSceneController) && Find<MuseumPieceBoardItemController>() != null && Find<MuseumPictureItemController>() != null);
			Run(0.5f);
		}

		[Fact]
		public void MuseumSetsTheLastPieceOfAPaintingAndGivesItsReward()
		{
			Museum(5);	// 5 of 6 set, the last one held
			var picture = Find<MuseumPictureItemController>();
			var board = Find<MuseumPieceBoardController>();
			Assert.Equal("ひまわり", Field<UILabel>(board, "m_PictureName").text);
			Assert.Equal("6/6", Field<UILabel>(board, "m_PieceCountLabel").text);
			Assert.True(picture.PieceIsOpen(0));
			Assert.False(picture.PieceIsOpen(5));
			var items = board.GetComponentsInChildren<MuseumPieceBoardItemController>();
			Assert.Equal(6, items.Length);
			Assert.Equal("×1", Field<UILabel>(items[5], "m_Count").text);
			Assert.True(Field<GameObject>(items[0], "m_SetMark").activeSelf);
			var fit = Field<UIButton>(board, "m_FitPieceBtn");
			Assert.True(fit.isEnabled);

			Tap(fit);
			Until(() => picture.PieceIsOpen(5), 5f);
			Assert.True(Field<GameObject>(items[5], "m_SetMark").activeSelf);
			Assert.False(Field<UILabel>(items[5], "m_Count").gameObject.activeSelf);
			Until(() => Find<GetItemPopupController>() != null, 10f);
			Assert.Equal("PaintBonusMessage ぼうし", Field<UILabel>(Find<GetItemPopupController>(), "m_Message").text);
			Until(() => Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf, 5f);
			Assert.False(fit.gameObject.activeSelf);
		}

		[Fact]
		public void ACompletedPaintingIsViewedLargeAndCollectedAgainFromScratch()
		{
			Museum(6, complete: true);
			var picture = Find<MuseumPictureItemController>();
			var board = Find<MuseumPieceBoardController>();
			var view = Find<MuseumPictureViewController>();
			Assert.True(Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf);
			Assert.False(Field<UIButton>(board, "m_FitPieceBtn").gameObject.activeSelf);
			Assert.False(Field<GameObject>(view, "m_PictureZoom").activeSelf);
			Tap(view.transform.Find("ZoomButton"));
			Assert.True(Field<GameObject>(view, "m_PictureZoom").activeSelf);
			Assert.Equal("ひまわり", Field<UILabel>(view, "m_PictureZoomName").text);
			Tap(Field<GameObject>(view, "m_PictureZoom"));
			Run(0.5f);

			Tap(Field<UIButton>(board, "m_ReFitBtn"));	// the re-collect button
			Until(() => Find<CommonPopupController>() != null, 5f);
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			Until(() => Field<UIButton>(board, "m_FitPieceBtn").gameObject.activeSelf, 5f);
			Assert.True(Enumerable.Range(0, 6).All(i => !picture.PieceIsOpen(i)));
			Assert.False(Field<UIButton>(board, "m_FitPieceBtn").isEnabled);	// no pieces held
			Assert.False(Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf);
			Assert.Equal("0/6", Field<UILabel>(board, "m_PieceCountLabel").text);
		}

		[Fact]
		public void CatalogueQuestListShowsTheBeginnersQuestsAndLeadsToTheirScreen()
		{
			Tap(Home().transform.Find("Catalogue"));
			Until(() => CurrentPage == typeof(CatalogQuestSceneController) && Find<CatalogQuestCellController>() != null && !LoadingController.Instance.IsShow && !NavigationHelper.Instance.IsNavigating);
			var page = Find<CatalogQuestSceneController>();
			var lists = Field<List<CatalogQuestList>>(page, "m_List");
			var cells = lists[0].GetComponentsInChildren<CatalogQuestCellController>();
			Assert.Equal(new[] { "フレンドを3人つくろう", "ミッションを3回遊ぼう" }, cells.Select(c => Field<UILabel>(c, "m_Title").text));
			Assert.Equal(new[] { "1", "0" }, cells.Select(c => Field<UILabel>(c, "m_Cleared").text));
			Assert.Equal("/3", Field<UILabel>(cells[0], "m_Total").text);
			Assert.Equal("300", Field<UILabel>(cells[0], "m_Number").text);
			Assert.Equal(new[] { false, true }, cells.Select(c => Field<GameObject>(c, "m_Notice").activeSelf));	// not yet started
			Assert.True(Field<List<UIToggle>>(page, "m_Tabs")[0].value);

			Tap(Field<UIButton>(cells[0], "m_Navigate"));	// the quest's way to its screen
			Until(() => CurrentPage == typeof(ZendeTra.FriendListPage), 5f);
		}

		[Fact]
		public void ACompletedBeginnersQuestShowsItsRewardOnTheHomeAndEndsTheTutorial()
		{
			BootToHome();	// the server tells of the fifth beginners' quest cleared
			Until(() => Find<CatalogQuestCompletedPopupController>() != null, 10f);
			var popup = Find<CatalogQuestCompletedPopupController>();
			Assert.Equal(typeof(ZendeTra.TopSceneController), CurrentPage);
			Assert.Equal("No.3", Field<UILabel>(popup, "m_No").text);
			Assert.Equal("ミッションを3回遊ぼう", Field<UILabel>(popup, "m_Description").text);
			Assert.Equal(Solnelix.SR.CatalogQuestPopupCompletedMsgCoin(500), Field<UILabel>(popup, "m_Message").text);
			Assert.Equal(CatalogueComp.Level.NO_TUTORIAL, CatalogueComp.QuestLevel);	// 5 of 5 beginners' quests cleared

			Button1(popup);
			Until(() => Find<CatalogQuestCompletedPopupController>() == null, 5f);
		}

		[Fact]
		public void ANewAppealMarkIsAnnouncedOnTheHomeScreenOnce()
		{
			var dir = DataCopy();
			var mypage = System.IO.Path.Combine(dir, "api", "mypage.json");
			System.IO.File.WriteAllText(mypage, System.IO.File.ReadAllText(mypage).Replace("\"appeal_mark_list\": []", "\"appeal_mark_list\": [{\"appeal_mark_id\": 2, \"is_new\": 1, \"story_id\": 0}]"));
			BootToHome("Tester", dir);
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() != null, 10f);
			var popup = Find<ZendeTra.SimpleGetItemPopup>();
			Run(0.5f);
			Assert.Equal(Solnelix.SR.AppealMarkGetTitle, Field<UILabel>(popup, "m_Title").text);
			Assert.Equal(Solnelix.SR.AppealMarkGet("いっしょにがんばろう！"), Field<UILabel>(popup, "m_Content").text);
			Assert.Equal("appeal_2", Field<UISprite>(popup, "m_AppealIcon").spriteName);
			Assert.Equal(0, MarkData.GetAvailableMarks().Single(m => m.MarkID == 2).is_new);	// seen now

			Tap(popup.transform.Find("OkButton"));
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() == null, 5f);
			Run(2);
			Assert.Null(Find<ZendeTra.SimpleGetItemPopup>());
		}

		[Fact]
		public void TheDailyBonusSquareOnTheHomeGivesItsBonusWhenTapped()
		{
			var square = Assert.Single(Home().GetComponentsInChildren<DailyBonusItem>());	// location 1, not yet cleared
			Assert.Equal("Location1", square.transform.parent.name);
			Tap(square);
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() != null, 5f);
			Assert.Equal(Solnelix.SR.DailyMiniEventPopupMsg(Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, "50コイン"), Field<UILabel>(Find<ZendeTra.SimpleGetItemPopup>(), "m_Content").text);
			Assert.True(Beltelio.Data.GameDb.From<Solnelix.Models.MonthlyQuestLocation>().Single().IsCleared);
			Assert.False(square.GetComponent<BoxCollider>().enabled);
		}

		[Fact]
		public void TheDailyButtonOpensTheMonthlyBoardWithTheDaysMissions()
		{
			Home();
			Tap(Find<DailyButtonController>());
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() != null, 5f);
			var shown = Find<ZendeTra.MonthlyBonusPopupController>();
			Until(() => shown.GetComponentsInChildren<TaskCellController>().Length == 3, 5f);
			Assert.Equal("4", Field<UILabel>(shown, "m_ClearCountLabel").text);
			var tasks = shown.GetComponentsInChildren<TaskCellController>();
			Assert.Equal(new[] { "2", "3", "0" }, tasks.Select(c => Field<UILabel>(c, "_numeratorLabel").text));
			Assert.Equal(new[] { true, false, true }, tasks.Select(c => Field<Transform>(c, "_rewardTransform").gameObject.activeSelf));	// the reward of a mission not yet cleared

			Tap(shown.transform.Find("CloseButton"));
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() == null, 5f);
		}
	}
}
