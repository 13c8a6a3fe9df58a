// The events area's jobs: the daily board (monthly bonus popup, the home's bonus squares), coupons, campaigns (line-up,
// entry, tweet, results, announce), the museum, the catalogue quest list, the tutorial story and the appeal mark.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventsTests : Play
	{
		[Fact]
		public void MonthlyBonusPopupListsTheDaysTasksFromTheDailyButton()
		{
			BootToHome();
			// the popup's task table as its prefab holds it: the table view and its cell
			var popup = Prefab<ZendeTra.MonthlyBonusPopupController>();
			var tasks = Field<TaskTableView>(popup, "_taskTableViewController");
			var cell = new GameObject("TaskCell");
			cell.SetActive(false);
			cell.AddComponent<TaskCellController>();
			Set(tasks, "_prefabTableViewCell", cell);

			var button = new GameObject("DailyButton");
			button.AddComponent<BoxCollider>();
			button.AddComponent<DailyButtonController>();
			Run(0.1f);
			button.SendMessage("OnClick");
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() != null, 5f);
			var shown = Find<ZendeTra.MonthlyBonusPopupController>();
			Until(() => shown.GetComponentsInChildren<TaskCellController>().Length == 3, 5f);
			Assert.Equal("4", Field<UILabel>(shown, "m_ClearCountLabel").text);
			Assert.Equal(new[] { "2", "3", "0" }, shown.GetComponentsInChildren<TaskCellController>().Select(c => Field<UILabel>(c, "_numeratorLabel").text));

			shown.OnCloseTap();
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() == null, 5f);
		}

		[Fact]
		public void ACouponIsGotFromTheLineupTabForItsPoints()
		{
			var dir = DataCopy();
			var lineup = System.IO.Path.Combine(dir, "api", "coupon", "lineup.json");
			System.IO.File.WriteAllText(lineup, System.IO.File.ReadAllText(lineup).Replace("\"item_type\": 19", "\"item_type\": 4"));	// a coin coupon
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"friend_point\": 0", "\"friend_point\": 100"));
			BootToHome("Tester", dir);
			// the coupon screen's prefab as the scene holds it: the pager's label, each list's table in its scroll view, the cell
			var prefab = Prefab<CouponSceneController>();
			var pager = Field<TextPagerController>(Field<PageSet>(prefab, "m_PageButton"), "_Pager");
			Set(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var cell = new GameObject("CouponCell");
			cell.transform.SetParent(shelf.transform, false);
			cell.AddComponent<CouponCell>();
			foreach (var list in prefab.GetComponentsInChildren<CouponList>(true))
			{
				var parent = (GameObject)typeof(CouponList).GetField("m_Parent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
				parent.AddComponent<UITable>();
				parent.transform.parent.gameObject.AddComponent<UIScrollView>();
				var prefabs = list.gameObject.AddComponent<Teldanor.UIPrefabReference>();
				Set(prefabs, "m_Prefabs", new[] { cell });
				typeof(CouponList).GetField("m_Prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(list, prefabs);
			}
			NavigationHelper.Instance.Navigate(typeof(CouponSceneController), null);
			Until(() => CurrentPage == typeof(CouponSceneController) && Field<bool>(Find<CouponSceneController>(), "m_IsReadyHistory") && !LoadingController.Instance.IsShow);
			var page = Find<CouponSceneController>();
			Assert.Equal(100, page.MyPoint);

			// the line-up tab switched on: its list builds its cells
			var normal = Field<CouponDisplayList>(page, "m_NormalList");
			normal.gameObject.SetActive(false);
			normal.gameObject.SetActive(true);
			var row = Assert.Single(normal.GetComponentsInChildren<CouponCell>());
			row.SendMessage("OnClickCoupon");
			Until(() => Find<NewCommonPopupController>() != null, 5f);
			var confirm = Find<NewCommonPopupController>();
			confirm.OnClickButton1();
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != confirm, 5f);	// the got popup
			Find<NewCommonPopupController>().OnClickButton1();
			Until(() => page.MyPoint == 90, 5f);
			var got = Assert.Single(Field<System.Collections.Generic.List<CouponData>>(page, "m_NormalCoupon"));
			Assert.Equal(CouponData.CouponState.possession, got.State);
			Assert.Equal("10%オフクーポン", Assert.Single(Field<System.Collections.Generic.List<CouponData>>(page, "m_MyCoupon")).Title);
		}
	
		// the campaign screen's prefab as the scene holds it: each list's table in its scroll view and its cell; the
		// campaign log popup's row
		static void CampaignScene()
		{
			var prefab = Prefab<CampaignSceneController>();
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var cell = new GameObject("CampaignCell");
			cell.transform.SetParent(shelf.transform, false);
			var row = cell.AddComponent<CampaignCell>();
			Set(row, "m_StateColor", new[] { Color.white, Color.gray });	// open, entered
			var text = Field<UIScrollView>(Field<CampaignCellDetail>(row, "m_Detail"), "m_TextScroll");	// the detail's text and its scroll bar
			var bar = new GameObject("ScrollBar");
			bar.transform.SetParent(text.transform, false);
			text.verticalScrollBar = bar.AddComponent<UIScrollBar>();
			foreach (var list in prefab.GetComponentsInChildren<CampaignList>(true))
			{
				var parent = Field<GameObject>(list, "m_Parent");
				parent.AddComponent<UITable>();
				parent.transform.parent.gameObject.AddComponent<UIScrollView>();
				var prefabs = list.gameObject.AddComponent<Teldanor.UIPrefabReference>();
				Set(prefabs, "m_Prefabs", new[] { cell });
				Set(list, "m_Prefabs", prefabs);
			}
			var log = new GameObject("CouponLogCell");
			log.SetActive(false);
			log.AddComponent<CouponLogCellController>();
			Set(Field<Teldanor.UIPrefabReference>(Prefab<CommonScrollListPopupSceneController>(), "m_ListPrefab"), "m_Prefabs", new[] { null, log });
		}

		// from the home screen's campaign entry to the campaign screen, its lists built
		static CampaignSceneController Campaign()
		{
			CampaignScene();
			GlobalUIController.Instance.ToNextScene(15, null);
			Until(() => CurrentPage == typeof(CampaignSceneController) && Find<CampaignSceneController>() != null && Field<List<CampaignData>>(Find<CampaignSceneController>(), "m_EventCoupon") != null && !LoadingController.Instance.IsShow);
			Run(0.5f);
			return Find<CampaignSceneController>();
		}

		static string[] Titles(CampaignList list)
		{
			return list.GetComponentsInChildren<CampaignCell>().Select(c => Field<UILabel>(c, "m_Title").text).ToArray();
		}

		static NewCommonPopupController Prompt(NewCommonPopupController not = null)
		{
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != not, 5f);
			return Find<NewCommonPopupController>();
		}

		[Fact]
		public void CampaignScreenListsTheLineupAndAWonPrizeIsClaimedAndLogged()
		{
			BootToHome();
			var page = Campaign();
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");
			Assert.Equal(new[] { "ぬいぐるみプレゼント", "ステッカープレゼント" }, Titles(lineup));

			// the results tab switched on: the won prize, its details not yet sent
			var mine = Field<CampaignList>(page, "m_MyList");
			mine.gameObject.SetActive(false);
			mine.gameObject.SetActive(true);
			Until(() => mine.GetComponentsInChildren<CampaignCell>().Length == 1, 5f);
			Run(1);	// the tab's refresh of the results
			Assert.Equal(new[] { "図書カードプレゼント" }, Titles(mine));
			var won = Assert.Single(Field<List<CampaignData>>(page, "m_MyCoupon"));
			Assert.Equal(CouponData.CouponState.notproceeding, won.State);
			mine.GetComponentInChildren<CampaignCell>().SendMessage("OnClickCoupon");
			Prompt().OnClickButton1();
			Until(() => won.State == CouponData.CouponState.proceduresalready, 5f);

			page.OnHistoryTap();
			Until(() => Find<CommonScrollListPopupSceneController>() != null, 5f);
			var row = Assert.Single(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<CouponLogCellController>(true));
			Assert.Equal("図書カードプレゼント", Field<UILabel>(row, "m_Title").text);
		}

		// the line-up's campaign `no` tapped; its code typed into the code popup when it asks for one
		static void Enter(CampaignList lineup, int no, string code = null)
		{
			lineup.GetComponentsInChildren<CampaignCell>()[no].SendMessage("OnClickCoupon");
			if (code == null) return;
			Until(() => Find<CodeInputPopupController>() != null, 5f);
			var popup = Find<CodeInputPopupController>();
			Run(0.5f);
			Field<UIInput>(popup, "m_CodeInput").value = code;
			Run(0.1f);
			popup.OnClickOK();
		}

		[Fact]
		public void CampaignEntryWithItsCodeSpendsPointsAndMovesToMyEntries()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"friend_point\": 0", "\"friend_point\": 100"));
			BootToHome("Tester", dir);
			var page = Campaign();
			Assert.Equal(100, page.MyPoint);
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];
			Assert.Equal(CouponData.CouponState.apply, plush.State);

			Enter(lineup, 0, "WAI2017");
			var confirm = Prompt();	// the entry's confirmation with its cost
			confirm.OnClickButton1();
			var got = Prompt(confirm);	// entered
			Assert.Equal(90, page.MyPoint);
			got.OnClickButton1();
			Until(() => plush.State == CouponData.CouponState.finished, 5f);
			Assert.Equal(1, plush.AppDone);
			Assert.Equal(new[] { "ぬいぐるみプレゼント", "図書カードプレゼント" }, Field<List<CampaignData>>(page, "m_MyCoupon").Select(c => c.Title));
		}

		[Fact]
		public void CampaignEntryRefusesAShortCodeAndTooFewPoints()
		{
			BootToHome();
			var page = Campaign();
			Assert.Equal(0, page.MyPoint);
			var lineup = Field<CampaignDisplayList>(page, "m_EventList");

			Enter(lineup, 0, "1");
			var refused = Prompt();
			Assert.Equal(CampaignPopups.GetTitle(CampaignPopups.TitleType.InputCode), Field<UILabel>(refused, "m_Title").text);
			refused.OnClickButton1();
			Until(() => Find<NewCommonPopupController>() == null && !lineup.IsPopup, 5f);

			Enter(lineup, 1);	// no code asked; 5 points, none held
			var poor = Prompt();
			Assert.Equal(CampaignPopups.GetTitle(CampaignPopups.TitleType.Error), Field<UILabel>(poor, "m_Title").text);
			Assert.Equal(CouponData.CouponState.apply, Field<List<CampaignData>>(page, "m_EventCoupon")[1].State);
		}

		public override void Dispose()
		{
			Prime31.TwitterCombo.LoggedIn = false;
			base.Dispose();
		}

		// home with 100 points, the campaigns tweeted when entered
		void HomeWithTweetedCampaigns()
		{
			var dir = DataCopy();
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"friend_point\": 0", "\"friend_point\": 100"));
			var lineupData = System.IO.Path.Combine(dir, "api", "campaign", "lineup.json");
			System.IO.File.WriteAllText(lineupData, System.IO.File.ReadAllText(lineupData).Replace("\"twitter_flg\": 0", "\"twitter_flg\": 1"));
			BootToHome("Tester", dir);
		}

		[Fact]
		public void CampaignEntryIsTweetedThroughTheTweetPopupWhenSignedInToTwitter()
		{
			HomeWithTweetedCampaigns();
			Prime31.TwitterCombo.LoggedIn = true;	// the player signed in to Twitter before, the account kept
			PlayerPrefs.SetString("TwitterAccount", "waiwai_fan");
			var form = Prefab<TweetPopupController>();	// the tweet's input shows its text in the memo label
			Field<UIInput>(form, "m_Input").label = Field<UILabel>(form, "m_MemoLabel");
			var page = Campaign();
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];

			Enter(Field<CampaignDisplayList>(page, "m_EventList"), 0, "WAI2017");
			Prompt().OnClickButton1();
			Until(() => Find<TweetPopupController>() != null, 5f);
			var tweet = Find<TweetPopupController>();
			Assert.Equal("ぬいぐるみに応募しました #わいわい", Field<UIInput>(tweet, "m_Input").value);
			Run(0.5f);
			tweet.OnOkTap();
			var got = Prompt();	// entered
			Assert.Equal(90, page.MyPoint);
			got.OnClickButton1();
			Until(() => plush.State == CouponData.CouponState.finished, 5f);
		}

		// the museum's prefab as the scene holds it: the picture list (its sliding view and the picture with its piece
		// sprites), the piece board with its piece prefab, and the painting's completion popup's camera
		// a scene part's own serialized parts, deeper than the engine's placeholders go: each empty object or component
		// field gets a child of its own
		static void Deep(Component part)
		{
			const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			for (var t = part.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(all))
				{
					if (f.GetValue(part) as Object != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (f.FieldType != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Transform))) continue;
					var go = new GameObject(f.Name);
					go.transform.SetParent(part.transform, false);
					f.SetValue(part, f.FieldType == typeof(GameObject) ? (object)go : go.AddComponent(f.FieldType));
				}
		}

		static void MuseumScene()
		{
			var prefab = Prefab<ZendeTra.MuseumSceneController>();
			var view = Field<MuseumPictureViewController>(prefab, "m_PictureView");
			var shelf = new GameObject("Prefabs");	// the picture prefab, kept out of the scene
			shelf.SetActive(false);
			var picturePrefab = new GameObject("Picture");
			picturePrefab.transform.SetParent(shelf.transform, false);
			Set(view, "m_PicturePrefab", picturePrefab);
			Deep(view);
			var list = Field<FocusListController>(view, "m_View");
			Deep(list);
			list.gameObject.AddComponent<SpringPanelExt>();
			list.gameObject.AddComponent<UIPanel>();
			var picture = Field<GameObject>(view, "m_PicturePrefab").AddComponent<MuseumPictureItemController>();
			Field<GameObject>(picture, "m_PiecePrefab").AddComponent<UISprite>();
			var board = Field<MuseumPieceBoardController>(view, "m_BoardCtrl");
			Deep(board);
			Set(board, "m_PictureView", view);
			var piece = new GameObject("BoardPiece");
			piece.transform.SetParent(board.transform, false);
			piece.SetActive(false);
			Deep(piece.AddComponent<MuseumPieceBoardItemController>());
			Set(board, "m_BoardPiecePrefab", piece);
		}

		// from home to the museum, the player's painting pieces (the first `set` set, the rest held once) and the
		// painting's completion as the server keeps them
		static void Museum(string dir, int set, bool complete = false)
		{
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			var pieces = string.Join(", ", Enumerable.Range(1, 6).Select(i => "{\"id\": " + i + ", \"user_id\": 1, \"paint_piece_id\": " + i + (i <= set ? ", \"is_set\": 1, \"having_amount\": 0}" : ", \"is_set\": 0, \"having_amount\": 1}")));
			var text = System.IO.File.ReadAllText(userinfo).Replace("\"user_paint_piece\": []", "\"user_paint_piece\": [" + pieces + "]");
			if (complete) text = text.Replace("\"user_paint\": []", "\"user_paint\": [{\"id\": 1, \"user_id\": 1, \"paint_id\": 1, \"count\": 1, \"is_complete\": 1}]");
			System.IO.File.WriteAllText(userinfo, text);
			BootToHome("Tester", dir);
			MuseumScene();
			GlobalUIController.Instance.ToNextScene(12, null);
			Until(() => CurrentPage == typeof(ZendeTra.MuseumSceneController) && Find<MuseumPieceBoardItemController>() != null && Find<MuseumPictureItemController>() != null);
			Run(0.5f);
		}

		[Fact]
		public void MuseumSetsTheLastPieceOfAPaintingAndGivesItsReward()
		{
			Museum(DataCopy(), 5);	// 5 of 6 set, the last one held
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

			board.OnFitPieceTap();
			Until(() => picture.PieceIsOpen(5), 5f);
			Assert.True(Field<GameObject>(items[5], "m_SetMark").activeSelf);
			Assert.False(Field<UILabel>(items[5], "m_Count").gameObject.activeSelf);
			Until(() => Find<GetItemPopupController>() != null, 10f);
			Assert.Equal(string.Format(Solnelix.SR.PaintBonusMessage, "ぼうし"), Field<UILabel>(Find<GetItemPopupController>(), "m_Message").text);
			Until(() => Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf, 5f);
			Assert.False(fit.gameObject.activeSelf);
		}

		// the catalogue quest screen's prefab as the scene holds it: a list and a tab for each quest kind (growth, boredom,
		// event), each list with its table and its cell prefabs (quest, empty)
		static void CatalogueScene()
		{
			var prefab = Prefab<CatalogQuestSceneController>();
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var cell = new GameObject("QuestCell");
			cell.transform.SetParent(shelf.transform, false);
			Deep(cell.AddComponent<CatalogQuestCellController>());
			var empty = new GameObject("EmptyCell");
			empty.transform.SetParent(shelf.transform, false);
			var lists = new List<CatalogQuestList>();
			var tabs = new List<UIToggle>();
			for (int i = 0; i < 3; i++)
			{
				var list = new GameObject("List" + i).AddComponent<CatalogQuestList>();
				list.transform.SetParent(prefab.transform, false);
				var prefabs = list.gameObject.AddComponent<Teldanor.UIPrefabReference>();
				Set(prefabs, "m_Prefabs", new[] { cell, empty });
				Set(list, "m_Prefabs", prefabs);
				lists.Add(list);
				var tab = new GameObject("Tab" + i).AddComponent<UIToggle>();
				tab.transform.SetParent(prefab.transform, false);
				tab.group = 3;
				tabs.Add(tab);
			}
			Set(prefab, "m_List", lists);
			Set(prefab, "m_Tabs", tabs);
		}

		[Fact]
		public void CatalogueQuestListShowsTheBeginnersQuestsAndLeadsToTheirScreen()
		{
			BootToHome();
			CatalogueScene();
			GlobalUIController.Instance.ToNextScene(13, null);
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

			cells[0].OnMoved();	// the quest's way to its screen
			Until(() => CurrentPage == typeof(ZendeTra.FriendListPage), 5f);
		}

		// the tutorial popup's story as its prefab holds it: the text and picture panels, each with its page and pager
		static void TutorialPopup()
		{
			var story = Field<StoryController>(Prefab<TutorialPopupController>(), "m_Story");
			Deep(story);
			foreach (var name in new[] { "m_StoryText", "m_StoryImage" })
			{
				var panel = Field<StoryPanel>(story, name);
				Deep(panel);
				var page = Field<StoryPage>(panel, "m_Story");
				Deep(page);
				Deep(Field<TextPagerController>(page, "m_Pager"));
			}
		}

		[Fact]
		public void FirstVisitToTheCircleScreenTellsItsTutorialStoryPageByPage()
		{
			BootToHome();
			TutorialPopup();
			Field<GameObject>(Prefab<CircleSceneController>(), "m_NavigateBackButton").AddComponent<UIButton>();
			GlobalUIController.Instance.ToNextScene(17, null);
			Until(() => Find<TutorialPopupController>() != null, 10f);
			Run(1);
			var story = Field<StoryController>(Find<TutorialPopupController>(), "m_Story");
			var page = Field<StoryPage>(Field<StoryPanel>(story, "m_StoryText"), "m_Story");
			Assert.Equal("サークルではなかまといっしょにあそべるよ。", Field<UILabel>(page, "m_Message").text);
			Assert.True(Field<UIButton>(page, "m_Next").gameObject.activeSelf);
			Assert.False(Field<UIButton>(page, "m_Close").gameObject.activeSelf);

			page.OnClickNext();
			Assert.Equal("サークルをさがすか、自分でつくってみよう！", Field<UILabel>(page, "m_Message").text);
			Assert.False(Field<UIButton>(page, "m_Next").gameObject.activeSelf);
			Assert.True(Field<UIButton>(page, "m_Close").gameObject.activeSelf);
			page.OnClickClose();
			Until(() => Find<TutorialPopupController>() == null, 5f);
			Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_" + Find<CircleSceneController>().name, 0));	// told once
			Assert.True(HeaderShown);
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

			popup.OnOkTap();
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() == null, 5f);
			Run(2);
			Assert.Null(Find<ZendeTra.SimpleGetItemPopup>());
		}

		// the campaign announce popup as its prefab holds it: the table with its message and two lists of prize cells
		static void AnnouncePopup()
		{
			var table = Field<CampaignAnnouncePopupTable>(Prefab<CampaignAnnouncePopupController>(), "m_Table");
			Deep(table);
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var cell = new GameObject("AnnounceCell");
			cell.transform.SetParent(shelf.transform, false);
			Deep(cell.AddComponent<AnnounceCell>());
			foreach (var name in new[] { "m_List1", "m_List2" })
			{
				var list = Field<CampaignAnnouncePopupList>(table, name);
				Deep(list);
				list.gameObject.AddComponent<UIGrid>();
				var prefabs = list.gameObject.AddComponent<Teldanor.UIPrefabReference>();
				Set(prefabs, "m_Prefabs", new[] { cell });
				Set(list, "m_Prefabs", prefabs);
			}
		}

		[Fact]
		public void AReturningPlayerIsToldOfAWonCampaignAtTheLoginBonus()
		{
			var dir = DataCopy();
			var result = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "api", "campaign", "result.json"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "api", "campaign", "notice.json"), result);	// the won prize not yet told
			Boot(dir);
			AnnouncePopup();
			PlayerPrefs.SetString("SolnelixSessionContext_PlayerToken", "stand-in-player-token");	// signed up before
			TapStart();
			Until(() => Find<CampaignAnnouncePopupController>() != null, 60f);
			var popup = Find<CampaignAnnouncePopupController>();
			Assert.Equal(typeof(LoginBonusSceneController), CurrentPage);
			Assert.Equal("announce_winning", Field<UISprite>(popup, "m_Result").spriteName);
			var table = Field<CampaignAnnouncePopupTable>(popup, "m_Table");
			Assert.Equal(Solnelix.SR.CampaignPopupResultSuccess, Field<UILabel>(table, "m_Message").text);
			var prize = Assert.Single(table.GetComponentsInChildren<AnnounceCell>());
			Assert.Equal("図書カードプレゼント", Field<UILabel>(prize, "m_Title").text);

			popup.OnClickButton1();
			Until(() => Find<CampaignAnnouncePopupController>() == null, 5f);
		}

		[Fact]
		public void CampaignEntryIsNotMadeWhenTheTwitterAccountCannotBeRead()
		{
			HomeWithTweetedCampaigns();
			Prime31.TwitterCombo.LoggedIn = true;	// signed in, but no account kept: the game asks Twitter for it
			var page = Campaign();
			var plush = Field<List<CampaignData>>(page, "m_EventCoupon")[0];

			Enter(Field<CampaignDisplayList>(page, "m_EventList"), 0, "WAI2017");
			var confirm = Prompt();
			confirm.OnClickButton1();
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != confirm, 2f);	// told at once, not after the 10 s wait
			Assert.Equal("エラー", Field<UILabel>(Find<NewCommonPopupController>(), "m_Title").text);
			Assert.Null(Find<TweetPopupController>());
			Assert.Equal(100, page.MyPoint);
			Assert.Equal(CouponData.CouponState.apply, plush.State);
		}

		[Fact]
		public void ACompletedPaintingIsViewedLargeAndCollectedAgainFromScratch()
		{
			Museum(DataCopy(), 6, complete: true);
			var picture = Find<MuseumPictureItemController>();
			var board = Find<MuseumPieceBoardController>();
			var view = Find<MuseumPictureViewController>();
			Assert.True(Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf);
			Assert.False(Field<UIButton>(board, "m_FitPieceBtn").gameObject.activeSelf);
			view.OpenZoom();
			Assert.True(Field<GameObject>(view, "m_PictureZoom").activeSelf);
			Assert.Equal("ひまわり", Field<UILabel>(view, "m_PictureZoomName").text);
			view.CloseZoom();
			Run(0.5f);

			board.OnFitPieceTap();	// the re-collect button
			Until(() => Find<CommonPopupController>() != null, 5f);
			Find<CommonPopupController>().OnYesTap();
			Until(() => Field<UIButton>(board, "m_FitPieceBtn").gameObject.activeSelf, 5f);
			Assert.True(Enumerable.Range(0, 6).All(i => !picture.PieceIsOpen(i)));
			Assert.False(Field<UIButton>(board, "m_FitPieceBtn").isEnabled);	// no pieces held
			Assert.False(Field<UIButton>(board, "m_ReFitBtn").gameObject.activeSelf);
			Assert.Equal("0/6", Field<UILabel>(board, "m_PieceCountLabel").text);
		}

		[Fact]
		public void TheHomeDailyBonusSquareGivesItsRewardAndTheBoardsCloverBonus()
		{
			var dir = DataCopy();
			var mypage = System.IO.Path.Combine(dir, "api", "mypage.json");
			System.IO.File.WriteAllText(mypage, System.IO.File.ReadAllText(mypage).Replace("\"location_list\": []", "\"location_list\": [{\"location_id\": 1, \"assetbundle_name\": \"\", \"is_cleared\": false}]"));
			var reward = System.IO.Path.Combine(dir, "api", "monthly_quest", "get_reward.json");
			System.IO.File.WriteAllText(reward, System.IO.File.ReadAllText(reward).Replace("\"user_monthly_quest_reward_gift\": null", "\"user_monthly_quest_reward_gift\": {\"item_type\": 2, \"item_id\": 0, \"amount\": 5}"));	// the board's last square
			Boot(dir);
			// the home's daily board as its scene holds it: the squares' places and the square prefab
			var bonus = Prefab<ZendeTra.TopSceneController>().GetComponent<DailyBonusController>();
			Set(bonus, "m_Parents", Enumerable.Range(1, 2).Select(i =>
			{
				var place = new GameObject("Location" + i);
				place.transform.SetParent(bonus.transform, false);
				place.AddComponent<UIWidget>();
				return place;
			}).ToArray());
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var square = new GameObject("BonusItem");
			square.transform.SetParent(shelf.transform, false);
			square.AddComponent<BoxCollider>();
			square.AddComponent<UIWidget>();
			square.AddComponent<DailyBonusItem>();
			Set(bonus, "m_ItemPrefab", square);
			var page = ToRegistration();
			TypeName(page, "Tester");
			page.OnOkTap();
			page.OnRegTap();
			UntilHome();

			Until(() => Find<DailyBonusItem>() != null, 5f);
			Find<DailyBonusItem>().SendMessage("OnClick");
			Until(() => Find<ZendeTra.SimpleGetItemPopup>() != null, 10f);
			var got = Find<ZendeTra.SimpleGetItemPopup>();
			Assert.Equal(Solnelix.SR.DailyMiniEventPopupMsg(Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, "50コイン"), Field<UILabel>(got, "m_Content").text);
			Assert.True(Solnelix.Models.MyPageModel.Instance.GetMonthlyQuestLocations().Single().IsCleared);
			got.OnOkTap();
			Until(() => Find<GetItemPopupController>() != null, 5f);
			var clover = Find<GetItemPopupController>();
			Assert.Equal(Solnelix.SR.QuotaComplete, Field<UILabel>(clover, "m_Title").text);
			Assert.Equal(string.Format(Solnelix.SR.MonthlyNormaMessage, 5, "ダイヤ"), Field<UILabel>(clover, "m_Message").text);
		}
	}
}
