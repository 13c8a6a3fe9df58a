using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	// The mission screen's jobs, from the home's mission button: the class wheel, the mission list, the stamina rule,
	// matching, the time warp to the game, the frame the games share, the result back on the mission screen
	public class MissionTests : Play
	{
		// from the program's start as a new player: the home's popups closed, the footer's shortcut and its mission button
		// (a new player's home hides its spots), the mission screen ready (its own catalogue quest popup closed)
		internal static MissionSceneController ToMissionScreen(string data = null)
		{
			ToHome(data);
			Tap(Field<Transform>(GlobalUIController.Instance, "m_FooterGroup").Find("Shortcut"));
			var mission = GlobalUIController.Instance.GetComponentInChildren<GlobalUIShortcutPopupController>(true).transform.Find("Mission");
			Until(() => mission.gameObject.activeInHierarchy, 5f);
			Tap(mission);
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 20f);
			Close<CatalogQuestCompletedPopupController>();
			Until(() => MissionSceneController.Instance.IsBackEnable, 20f);
			return MissionSceneController.Instance;
		}

		static void ToHome(string data)
		{
			BootToHome(dataDir: data);
			CloseHomePopups();
		}

		// a popup closed by its last button
		static void Close<T>() where T : PopupBase
		{
			Until(() => Find<T>() != null, 20f);
			Tap(Find<T>().GetComponentsInChildren<UIButton>().Last());
			Until(() => Find<T>() == null, 10f);
		}

		// the class wheel turned by its arrow buttons until the class of `type` is in the middle, and tapped
		internal static MissonItemController[] OpenClass(MissionSceneController scene, MiniGameType type)
		{
			var wheel = TurnTo(scene, type);
			Tap(wheel.transform.GetChild(Field<int>(wheel, "_currPageIndex") - Field<int>(wheel, "_minPageIndex")));
			Run(1);
			return Field<System.Collections.Generic.List<MissonItemController>>(Field<MissionListController>(Classes(scene), "m_MissionList"), "m_Items").ToArray();
		}

		static CircleMissionController TurnTo(MissionSceneController scene, MiniGameType type)
		{
			var wheel = Field<CircleMissionController>(scene, "m_ListMinigameCtrl");
			var page = Field<System.Collections.Generic.List<ClassData>>(scene, "m_ListClassData").FindIndex(c => c.MiniGameType == type) + Field<int>(wheel, "_minPageIndex");
			while (Field<int>(wheel, "_currPageIndex") != page)
			{
				Tap(Field<UIButton>(wheel, Field<int>(wheel, "_currPageIndex") < page ? "_rightArrow" : "_leftArrow"));
				Until(() => !Field<bool>(wheel, "_isLockPrevNextButton"), 10f);
			}
			return wheel;
		}

		static MinigameClassController Classes(MissionSceneController scene)
		{
			return Field<MinigameClassController>(scene, "m_ClassController");
		}

		// a mission of the open class tapped (its detail opens) and started
		internal static void Start(MissionSceneController scene, MissonItemController item)
		{
			Tap(Field<UIButton>(item, "m_Button"));
			Run(1);
			Tap(Detail(scene, "Start"));
		}

		// a button of the mission's detail (start, back)
		static Transform Detail(MissionSceneController scene, string button)
		{
			return Field<GameObject>(Classes(scene), "m_DetailObject").transform.Find(button);
		}

		// the matching's ready button, once the team is in
		internal static void Ready(MissionSceneController scene)
		{
			var matching = Field<MissionMatchingController>(scene, "m_MatchingController");
			Until(() => Field<GameObject>(matching, "m_BackButton").activeSelf, 10f);
			Tap(Field<UISprite>(matching, "m_ReadyBack"));
		}

		// a button tapped once the game shows it with its collider on, as a player waits for it
		internal static void TapShown(Component button)
		{
			var collider = button.GetComponent<Collider>();
			Until(() => button.gameObject.activeInHierarchy && (collider == null || collider.enabled), 30f);
			Tap(button);
		}

		// a skill of the game's HUD used, once it lights: its button, then its description's use button
		internal static void UseSkill(MiniGameDefineBase define, int index)
		{
			var skills = Field<SkillUI>(Field<MinigameHUDBase>(define, "m_MinigameHUD"), "m_Skill");
			var button = Field<SkillButton[]>(skills, "m_SkillButtons")[index];
			Until(() => button.IsActive, 30f);
			Tap(button);
			Tap(Field<UIButton>(Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup"), "m_ActiveBtn"));
		}

		// the shipped data with the player's stamina
		string StaminaData(int stamina)
		{
			var dir = DataCopy();
			var userinfo = Path.Combine(dir, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"stamina\": 50", "\"stamina\": " + stamina));
			return dir;
		}

		[Fact]
		public void TheWheelsArrowsBringTheDaifugoClassWhoseTapListsItsMissionWithItsStamina()
		{
			var scene = ToMissionScreen();
			var level = Field<MissionLevelController>(scene, "m_MissionLevelController");
			Assert.Equal("トラックランナー", Field<UILabel>(level, "m_GameName").text);
			TurnTo(scene, MiniGameType.DAIFUGO);
			Assert.Equal("大富豪", Field<UILabel>(level, "m_GameName").text);
			var items = OpenClass(scene, MiniGameType.DAIFUGO);
			Assert.Equal("大富豪", Field<UILabel>(Classes(scene), "m_ClassName").text);
			Assert.Equal(40101, items.Single().GetData().Id);
			Assert.Equal("10", Field<UILabel>(items[0], "m_StaminaLabel").text);
		}

		[Fact]
		public void TheHomesMatchingButtonShowsAClassBeingMatchedAndOpensTheMissionScreenOnIt()
		{
			ToHome(null);
			var top = Find<TopSceneController>();
			Until(() => Field<UISprite>(Field<TopSceneMatching>(top, "m_MatchingButton"), "m_Icon").spriteName == "msn_icon_daifugomsn", 20f);
			Tap(Field<TopSceneMatching>(top, "m_MatchingButton"));
			Until(() => MissionSceneController.Instance != null && typeof(MissionSceneController).IsAssignableFrom(CurrentPage), 20f);
			Until(() => Field<UILabel>(Field<MissionLevelController>(MissionSceneController.Instance, "m_MissionLevelController"), "m_GameName").text == "大富豪", 20f);
		}

		[Fact]
		public void TheDetailGoesBackToTheListAndTheClassClosesToTheWheel()
		{
			var scene = ToMissionScreen();
			var item = OpenClass(scene, MiniGameType.DAIFUGO)[0];
			var classes = Classes(scene);
			Tap(Field<UIButton>(item, "m_Button"));
			Run(1);
			var detail = Field<GameObject>(classes, "m_DetailObject");
			Assert.True(detail.activeSelf && classes.IsSelected);
			Assert.Equal("はじめての大富豪", Field<UILabel>(classes, "m_DetailName").text);
			Tap(Detail(scene, "Back"));
			Run(1);
			Assert.False(detail.activeSelf || classes.IsSelected);
			// the list takes a tap again
			Tap(Field<UIButton>(item, "m_Button"));
			Run(1);
			Assert.True(detail.activeSelf);
			Tap(Field<GameObject>(classes, "m_Root").transform.Find("Close"));
			Assert.False(Field<GameObject>(classes, "m_Root").activeSelf || detail.activeSelf);
			Assert.True(Field<GameObject>(scene, "m_Cursor").activeSelf);
		}

		[Fact]
		public void TooLittleStaminaOpensTheRecoveryPopupWhoseMedicineRefillsItForTheMission()
		{
			var scene = ToMissionScreen(StaminaData(5));
			Start(scene, OpenClass(scene, MiniGameType.DAIFUGO)[0]);
			Until(() => Find<StaminaRecoveryPopupController>() != null, 5f);
			Assert.Null(MissionModel.Instance.CurrentTeam);
			// the medicine costs five of the player's ten diamonds
			Tap(Field<GameObject>(Find<StaminaRecoveryPopupController>(), "m_BuyButton"));
			Until(() => Find<StaminaRecoveryPopupController>() == null, 10f);
			Assert.Equal(50, ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina);
			Assert.Equal(5, ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);
			Assert.Equal("50/50", Field<UILabel>(Field<StaminaDisplayer>(scene, "m_StaminaObj"), "m_GaugeLabel").text);
			Tap(Detail(scene, "Start"));
			Until(() => MissionModel.Instance.CurrentTeam != null, 5f);
		}

		[Fact]
		public void LeavingMatchingBreaksItOffAndShowsTheStaminaAgain()
		{
			var scene = ToMissionScreen();
			Start(scene, OpenClass(scene, MiniGameType.DAIFUGO)[0]);
			var matching = Field<MissionMatchingController>(scene, "m_MatchingController");
			Until(() => Field<GameObject>(matching, "m_BackButton").activeSelf, 10f);
			Assert.NotNull(MissionModel.Instance.CurrentTeam);
			Tap(Field<GameObject>(matching, "m_BackButton"));
			Until(() => MissionModel.Instance.CurrentTeam == null && !Field<GameObject>(matching, "m_SlotGrp").activeSelf, 10f);
			Assert.Contains("/api/mission/break -> ", Printed);
			Assert.True(Field<GameObject>(matching, "m_Statmina").activeSelf);
			Assert.True(typeof(MissionSceneController).IsAssignableFrom(CurrentPage));
		}

		// from the mission screen's Daifugo class through matching (the player ready) and the time warp to the game
		internal static DaifugoSceneController StartMatch(string data = null)
		{
			var scene = ToMissionScreen(data);
			Start(scene, OpenClass(scene, MiniGameType.DAIFUGO)[0]);
			Ready(scene);
			Until(() => CurrentPage == typeof(TimeWarpSceneController), 20f);
			Until(() => CurrentPage == typeof(DaifugoSceneController), 10f);
			return DaifugoSceneController.Instance;
		}

		// the player's turn: once it comes, the cards at these places of the hand tapped and sent by the decide button
		static void PlayCards(DaifugoSceneController page, params int[] places)
		{
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => page.m_RecvData.IsCurrentPlayersTurn && hand.Any(c => c.m_Card.Player == 0 && c.m_Card.IsUse), 60f);
			foreach (var p in places) Tap(hand[p]);
			Tap(Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn"));
			Until(() => page == null || page.m_RecvData == null || !page.m_RecvData.IsCurrentPlayersTurn, 30f);
		}

		[Fact]
		public void ADaifugoMissionIsPlayedAndItsResultShowsTheRewardsTheNormaAndTheMatesBeforeTheMissionList()
		{
			// the finish: five diamonds and a skill medicine dropped, the norma "1かいクリアする" cleared, the class up to level
			// 2, a friend and another player met in the match
			var data = DataCopy();
			var finishFile = Path.Combine(data, "api", "mission", "finish.json");
			var finish = JObject.Parse(File.ReadAllText(finishFile));
			var r = finish["result"];
			r["drop_bonus"] = new JArray(new JObject { ["item_type"] = 2, ["item_id"] = 0, ["amount"] = 5 }, new JObject { ["item_type"] = 18, ["item_id"] = 0, ["amount"] = 1 });
			r["user_mission_quota"] = new JArray(new JObject { ["mission_quota_id"] = 2, ["id"] = 2, ["value"] = 1, ["is_cleared"] = 1 });
			r["user_mini_game"]["exp"] = 150;
			r["user_mini_game"]["lv"] = 2;
			var others = new JArray();
			foreach (var (id, name, friend) in new[] { (2, "フレンドA", true), (3, "ライバル", false) })
			{
				var member = r["member"]["self"].DeepClone();
				member["user"]["id"] = id;
				member["user"]["nickname"] = name;
				member["user"]["user_code"] = 100000 + id;
				member["rank"] = id;
				member["is_friend"] = friend;
				others.Add(member);
			}
			r["member"]["others"] = others;
			// (the player's level 1 in the Daifugo class before the match)
			var userinfoFile = Path.Combine(data, "api", "userinfo.json");
			var userinfo = JObject.Parse(File.ReadAllText(userinfoFile));
			r["user"] = userinfo["result"]["user"].DeepClone();
			r["user"]["total_complete_mission_quota"] = 1;
			File.WriteAllText(finishFile, finish.ToString());
			((JArray)userinfo["result"]["user_mini_game"]).Add(new JObject { ["mini_game_id"] = 4, ["lv"] = 1, ["exp"] = 4, ["high_score"] = 0, ["monthly_score"] = 0 });
			File.WriteAllText(userinfoFile, userinfo.ToString());
			var page = StartMatch(data);
			var hand = page.m_Desk.m_PlayerCards[0];
			// the deal: the player's three of spades, nines of clubs and hearts and king of hearts; player 2 leads an eight
			Until(() => page.m_Desk.OnDeskCards != null && page.m_Desk.OnDeskCards.Number == CardNumber.C8, 60f);
			Assert.Equal(new[] { CardNumber.C3, CardNumber.C9, CardNumber.C9, CardNumber.CK }, hand.Take(4).Select(c => c.m_Card.Number).ToArray());
			// the player's turn: the three is refused; the king is played, as the server echoes the player's pick
			Until(() => page.m_RecvData.IsCurrentPlayersTurn && hand[3].m_Card.IsUse, 60f);
			Assert.Equal(new[] { false, true, true, true }, hand.Take(4).Select(c => c.m_Card.IsUse).ToArray());
			PlayCards(page, 3);
			Until(() => page.m_Desk.OnDeskCards.GlobalID == 0 && page.m_Desk.OnDeskCards.Number == CardNumber.CK, 30f);
			// the three others pass; the player leads the pair of nines, then the last card
			PlayCards(page, 1, 2);
			Until(() => page.m_Desk.OnDeskCards.Pair == 2 && page.m_Desk.OnDeskCards.Number == CardNumber.C9, 30f);
			Assert.Contains("-> BroadcastChooseCard userIndex=0 work1=1 flg=0", Printed);
			PlayCards(page, 0);
			// the round won, the time up: the finish posted and its result opened on the mission screen
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 120f);
			var mission = MissionSceneController.Instance;
			var result = Field<MissionResultController>(mission, "m_ResultController");
			Assert.Null(MissionModel.Instance.CurrentTeam);
			Assert.Equal(1, Beltelio.Data.GameDb.From<MissionProgress>().Single(p => p.MissionId == 40101).ClearCount);
			// the statistics: the score's coins, the rewards on the item board
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			var statistics = Field<MissionResultStatisticsController>(result, "m_Statistics");
			Assert.Equal(30, Field<int>(statistics, "m_PlayerCoin"));
			var rewards = Field<System.Collections.Generic.List<MissionGetItemController>>(Field<MissionGetItemBoardController>(statistics, "m_GetItemBoard"), "m_GetItems");
			Assert.Equal(new[] { "_icon_item_game_dia", "icon_item_game_02" }, rewards.Select(g => Field<UISprite>(g, "m_IconSprite").spriteName).ToArray());
			Tap(Field<GameObject>(result, "m_NextButton"));
			// the normas in their order, the cleared one stamped; the class's experience up to level 2
			var quota = Field<MissionQuotaController>(result, "m_Quota");
			Until(() => quota.gameObject.activeSelf && !statistics.gameObject.activeSelf, 30f);
			var exp = Field<UILabel>(Field<MissionExpProgressController>(quota, "m_ExpProgressCtrl"), "m_Level");
			Assert.Equal("1", exp.text);
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			var normas = Field<System.Collections.Generic.List<QuotaItemController>>(quota, "m_Items");
			Assert.Equal(new[] { "1かいクリアする", "スコア1000いじょう", "1いになる" }, normas.Select(i => Field<UILabel>(i, "m_Title").text).ToArray());
			Assert.Equal(new[] { true, false, false }, normas.Select(i => i.IsFinish).ToArray());
			Assert.Equal("2", exp.text);
			Tap(Field<GameObject>(result, "m_NextButton"));
			// the mates: the friend marked, the other with the request button; a thanks chosen is sent with the next button
			var addFriend = Field<MissionAddFriendController>(result, "m_AddFriend");
			Until(() => addFriend.gameObject.activeSelf && Field<bool>(result, "m_WaitNext"), 30f);
			var mates = Field<MissionAddFriendItem[]>(addFriend, "m_Friends");
			Assert.Equal(new[] { "フレンドA", "ライバル" }, mates.Take(2).Select(m => Field<UILabel>(m, "m_PlayerName").text).ToArray());
			Assert.Equal(new[] { "icon_friend", "btn_request" }, mates.Take(2).Select(m => Field<UISprite>(m, "m_FriendIcon").spriteName).ToArray());
			Run(1);
			Tap(Field<UIToggle>(mates[1], "m_ThankToggle"));
			Tap(Field<GameObject>(result, "m_NextButton"));
			// the mission list back: the stamina, the wheel's camera
			Until(() => result == null, 30f);
			Assert.Contains("/api/thanks/send -> ", Printed);
			Assert.True(Field<StaminaDisplayer>(mission, "m_StaminaObj").gameObject.activeSelf);
			Until(() => Field<Transform>(mission, "m_BackgroundTrans").localPosition.y == 0f, 5f);
			Assert.True(Field<Camera>(mission, "m_CircleCamera").enabled);
		}

		// the shipped match with the player holding the Daifugo class's x-ray skill (two uses): the server answers each use
		// with its broadcast and plays on only after it: the next play and turn after the skill, the turn's result after the recovery
		string SkillMatchData()
		{
			var dir = DataCopy();
			var file = Path.Combine(dir, "realtime", "daifugo.json");
			var match = JObject.Parse(File.ReadAllText(file));
			var steps = (JArray)match["steps"];
			Step(match, "GameStart")["send"][0]["json"]["game_info"]["players"][0]["skills"] = new JArray(new JObject { ["id"] = 2, ["usage"] = 2, ["effect_type"] = 401, ["effect_param_a"] = 1 });
			var play = Step(match, "BroadcastChooseCard");
			for (int i = 0; i < steps.Count; i++)
				foreach (var player in steps[i].SelectTokens("send[*].json.game_state.players[0]"))
				{
					player["remain_skill_counts"] = new JArray(i < steps.IndexOf(play) ? 2 : 1);
					player["skill_state"] = new JArray(i < steps.IndexOf(play) ? 0 : 1);
				}
			// the player's ten diamonds and no skill medicine
			var userinfoFile = Path.Combine(dir, "api", "userinfo.json");
			var userinfo = JObject.Parse(File.ReadAllText(userinfoFile));
			userinfo["result"]["user"]["free_diamond"] = 10;
			userinfo["result"]["user"]["paid_diamond"] = 0;
			userinfo["result"]["user"]["skill_recovery"] = 0;
			File.WriteAllText(userinfoFile, userinfo.ToString());
			var used = play["send"][0]["json"].DeepClone();
			match["each"] = match["each"] ?? new JObject();
			// (each use answered, and followed by another player's recovery)
			match["each"]["UseSkill"] = new JArray(
				new JObject { ["type"] = "BroadcastSkill", ["skillId"] = "${skillIndex}", ["userIndex"] = 0, ["json"] = used },
				new JObject { ["type"] = "BroadcastSkill", ["skillId"] = -1, ["userIndex"] = 1, ["json"] = used });
			play["after"] = "UseSkill";
			Step(match, "QuizResult")["after"] = "UseSkill";
			// after that play, the next player's turn (where the skills are looked at again)
			var turn = Step(match, "ShowQuiz").DeepClone();
			turn["send"][0]["json"]["turn_user_index"] = 2;
			turn["send"][0]["json"]["turnCount"] = 2;
			turn["send"][0]["json"]["game_state"] = used["game_state"].DeepClone();
			steps.Insert(steps.IndexOf(play) + 1, turn);
			File.WriteAllText(file, match.ToString());
			return dir;
		}

		// the step of a match script that sends a message of this type
		static JToken Step(JObject match, string type)
		{
			return match["steps"].First(s => (string)s["send"][0]["type"] == type);
		}

		[Fact]
		public void ASkillUsedInTheMatchShowsItsCutInAndTheRecoveryPopupRefillsIt()
		{
			var page = StartMatch(SkillMatchData());
			var hud = Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD");
			var skills = Field<SkillUI>(hud, "m_Skill");
			var button = Field<SkillButton[]>(skills, "m_SkillButtons")[0];
			var recover = Field<UIButton>(skills, "m_RecoverButton");
			// the other player's turn lights the x-ray; the recovery stays off while no use is spent
			Until(() => button.IsActive, 60f);
			Assert.Equal("2", Field<UILabel>(button, "m_RemainLabel").text);
			Assert.False(recover.enabled);
			// (not while the game waits for the server)
			page.m_Define.NowCommunicationShow(true);
			Assert.False(button.UseSkill());
			page.m_Define.NowCommunicationShow(false);
			// the button opens its description, whose active button uses it: the server's broadcast shows the cut-in
			Tap(button);
			var description = Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup");
			Assert.Equal("のぞき見", Field<UILabel>(description, "m_SkillName").text);
			Tap(Field<UIButton>(description, "m_ActiveBtn"));
			var cutInBase = Field<GameObject>(skills, "m_CutInBase");
			Until(() => cutInBase.GetComponentInChildren<SkillCutInController>() != null, 10f);
			var cutIn = cutInBase.GetComponentInChildren<SkillCutInController>();
			Assert.Equal("Player 1", Field<UILabel>(cutIn, "m_PlayerName").text);
			Assert.Equal("のぞき見", Field<UILabel>(cutIn, "m_SkillName").text);
			// one use left: the recovery button opens the recovery popup, whose medicine costs five diamonds
			// (another player's recovery costs the player nothing)
			Until(() => recover.enabled, 30f);
			Assert.Equal("1", Field<UILabel>(button, "m_RemainLabel").text);
			Assert.Equal(10, ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);
			Tap(recover);
			Until(() => Find<SkillRecoveryPopupController>() != null, 5f);
			Tap(Field<GameObject>(Find<SkillRecoveryPopupController>(), "m_BuyButton"));
			Until(() => ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond == 5 && Find<SkillRecoveryPopupController>() == null, 10f);
		}

		[Fact]
		public void TheFrameShowsTheIntroTheTurnsTimeAndHPAndTheRetirePopupLeavesTheMatch()
		{
			// the shipped match up to the other player's turn and a state update in it, where the server waits
			var data = DataCopy();
			var file = Path.Combine(data, "realtime", "daifugo.json");
			var match = JObject.Parse(File.ReadAllText(file));
			var steps = (JArray)match["steps"];
			var turn = Step(match, "ShowQuiz");
			while (steps.Last != turn) steps.Last.Remove();
			// (where the server's state update gives the turn's remaining time)
			var state = turn["send"][0]["json"]["game_state"].DeepClone();
			state["phase_countdown"] = 15;
			steps.Add(new JObject { ["after"] = "SendStateReady", ["send"] = new JArray(new JObject { ["type"] = "UpdateGameState", ["json"] = new JObject { ["game_state"] = state } }) });
			// the player comes in with 80 HP of 100
			foreach (var player in match.SelectTokens("steps[*].send[*].json.game_state.players[0]")) player["current_hp"] = 80;
			File.WriteAllText(file, match.ToString());
			var page = StartMatch(data);
			var hud = Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD");
			// the intro: the mission's card with the teacher's words and the game's goal
			Until(() => Find<MissionIntroAnim>() != null, 30f);
			Assert.Equal("正々堂々\n勝負だ！ １位を目指せ！", Field<UILabel>(Find<MissionIntroAnim>(), "m_TeacherLabel").text + " " + Field<UILabel>(Find<MissionIntroAnim>(), "m_TimeLimitLabel").text);
			// the HUD slides in once the intro has played
			Until(() => hud.m_Top.localPosition.y == 568f, 60f);
			// the other player's turn on the HUD's turn plate, its time counting down
			var plate = page.m_TurnManager.m_TurnPlate;
			Until(() => Field<UILabel>(plate, "m_CountdownLabel").text == "残り15秒", 30f);
			Assert.Equal("Player 2さんの番だ！", Field<UILabel>(plate, "m_NameLabel").text);
			// each player's HP gauge
			Assert.Equal(new[] { 80, 100, 100, 100 }, page.m_Define.m_PlayerStatus.Select(p => p.m_HPGauge.GetHp()).ToArray());
			// the retire button asks first; going on closes the popup and gives the buttons back
			Tap(Field<Collider>(hud, "m_RetireButtonColl"));
			Until(() => Find<QuitMiniGamePopupController>() != null, 5f);
			Assert.False(hud.IsBotton());
			Tap(Find<QuitMiniGamePopupController>().btnContinue);
			Until(() => Find<QuitMiniGamePopupController>() == null, 5f);
			Assert.True(hud.IsBotton());
			// giving up leaves the room and the mission, back to the mission screen
			Tap(Field<Collider>(hud, "m_RetireButtonColl"));
			Until(() => Find<QuitMiniGamePopupController>() != null, 5f);
			Tap(Find<QuitMiniGamePopupController>().btnGiveup);
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 30f);
			Assert.Null(MissionModel.Instance.CurrentTeam);
			Assert.Null(Solnelix.MiniGames.MiniGame.Current);
		}

		[Fact]
		public void AServerMessageTheGameCannotReadIsAnsweredAsAFatalErrorAndTheMatchGoesOn()
		{
			// the shipped match with a state update of broken JSON before the deal
			var data = DataCopy();
			var file = Path.Combine(data, "realtime", "daifugo.json");
			var match = JObject.Parse(File.ReadAllText(file));
			match["each"] = match["each"] ?? new JObject();
			match["each"]["ClientReady"] = new JArray(new JObject { ["type"] = "UpdateGameState", ["json"] = "{\"game_state\": " });
			File.WriteAllText(file, match.ToString());
			// what the client answers, as the realtime server logs it
			var page = StartMatch(data);
			Until(() => page.m_Desk.m_PlayerCards[0].Any(c => c.m_Card.Player == 0), 60f);
			// (the server logs the answers as its own thread reads them)
			Until(() => Printed.Contains("<- ShowQuizTypeResult(result=0)"), 10f);
			Assert.Contains("<- UpdateGameStateResult(result=1)", Printed);
		}

		[Fact]
		public void AMemberAlreadyThankedCannotBeThankedAgain()
		{
			BootToHome();
			var json = JObject.Parse(File.ReadAllText(Path.Combine(Player.Boot.DefaultDataDir, "api", "mission", "finish.json")))["result"];
			var self = json["member"]["self"];
			var others = new JArray();
			for (int id = 2; id <= 3; id++)
			{
				var m = self.DeepClone();
				m["user"]["id"] = id;
				others.Add(m);
			}
			json["member"]["others"] = others;
			json["thanks_send_list"] = new JArray(new JObject { ["user_id"] = 3 });
			var result = json.ToObject<MissionResult>();
			result.UpdateData();
			Assert.Equal(new[] { true, false }, result.OtherMembers.Select(m => m.CanSendThanks).ToArray());
		}

		[Fact]
		public void MyCharactersLevelButtonShowsEachClassAndATapOpensItsLevelPopup()
		{
			ToHome(null);
			Tap(Field<Transform>(GlobalUIController.Instance, "m_FooterGroup").Find("MyChara"));
			Until(() => CurrentPage == typeof(MyCharaScene), 20f);
			Run(2);
			Tap(Find<MyCharaScene>().transform.Find("OnLevelButtonTap"));
			Until(() => CurrentPage == typeof(GameLevelSceneController) && Field<bool>(Find<GameLevelSceneController>(), "m_IsReady"), 20f);
			var shown = Find<GameLevelSceneController>();
			var sets = Field<GameObject>(Field<GameLevelPageController>(shown, "m_GameLevel"), "m_BannerBase").GetComponentsInChildren<GamePlantSet>();
			var classes = Field<System.Collections.Generic.List<ClassData>>(shown, "m_data");
			Assert.Equal(classes.Select(c => c.Name), sets.Select(p => Field<UILabel>(p, "m_Title").text));
			// the plant of the class the player has played: its level popup with the player's rank and who thanked the player
			Tap(sets[classes.FindIndex(c => c.Mastery != null)]);
			Until(() => Find<GameLevelPopupController>() != null, 10f);
			var popup = Find<GameLevelPopupController>();
			Assert.Equal("2", Field<UILabel>(Field<GameLevelController>(popup, "m_GameLevelController"), "_rankNum").text);
			var thanks = Field<GameObject>(Field<GameLevelInfoController>(popup, "m_DisplayController"), "_thankBase").GetComponentsInChildren<GameLevelCellController>(true);
			Assert.Equal(new[] { "フレンドB" }, thanks.Select(c => Field<UILabel>(c, "_nameLabel").text).ToArray());
			Tap(popup.transform.Find("Back"));
			Until(() => Find<GameLevelPopupController>() == null, 5f);
		}
	}
}
