using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	// The four realtime mini-games, each against its match file (stubs/GameServer/data/realtime/<game>.json)
	public class RealtimeGamesTests : Play
	{
		// the shipped data whose mission/start token names the game's match file, with a mission of that game
		string GameData(string match, MiniGameType type, Action<JArray> steps = null)
		{
			var dataDir = DataCopy();
			if (steps != null)
			{
				// the test's own match: the game's match file with its steps changed
				var file = Path.Combine(dataDir, "realtime", match + ".json");
				var script = JObject.Parse(File.ReadAllText(file));
				steps((JArray)script["steps"]);
				File.WriteAllText(file, script.ToString());
			}
			var master = Path.Combine(dataDir, "product", "Android", "api", "master_data_1_0_6.json");
			var data = JObject.Parse(File.ReadAllText(master));
			var r = (JObject)(data["result"] ?? data);
			int game = (int)type, id = game * 1000 + 101;
			var group = (JObject)r["mission_group"][0].DeepClone();
			group["id"] = game + 10; group["mini_game_id"] = game;
			((JArray)r["mission_group"]).Add(group);
			var mission = (JObject)r["mission"][0].DeepClone();
			mission["id"] = id; mission["mission_group_id"] = game + 10; mission["mini_game_id"] = game;
			((JArray)r["mission"]).Add(mission);
			File.WriteAllText(master, data.ToString());
			// a full team of four
			var entryFile = Path.Combine(dataDir, "api", "mission", "entry.json");
			var entry = JObject.Parse(File.ReadAllText(entryFile));
			var users = (JArray)entry["result"]["user"];
			for (int i = 2; i <= 4; i++)
			{
				var u = (JObject)users[0].DeepClone();
				u["user"]["id"] = i; u["user"]["nickname"] = "Player " + i;
				users.Add(u);
			}
			File.WriteAllText(entryFile, entry.ToString());
			var start = Path.Combine(dataDir, "api", "mission", "start.json");
			File.WriteAllText(start, File.ReadAllText(start).Replace("\"token\": \"daifugo\"", "\"token\": \"" + match + "\""));
			return dataDir;
		}

		// a signed-in player matched for the game's mission, handed to the game's page as TimeWarp hands it
		T ToGame<T>(string match, MiniGameType type, Action<JArray> steps = null) where T : Beltelio.UI.Page
		{
			Boot(GameData(match, type, steps));
			PlayerPrefs.SetString("SolnelixSessionContext_PlayerToken", "token");
			Until(() => CurrentPage == typeof(TitleSceneController), 10f);
			Done(SystemManager.Instance.App.BootAsync());
			Done(SystemManager.Instance.Model.SignInAsync());
			// the avatar atlas packed from the avatar art bundles, which are not shipped: a blank atlas
			var atlas = new GameObject("share");
			atlas.transform.SetParent(ShareTexture.Instance.transform, false);
			typeof(ShareTexture).GetProperty("Atlas").SetValue(ShareTexture.Instance, atlas.AddComponent<UIAtlas>());
			// the mission screen's choice
			var mission = GameDb.From<MissionData>().Get((int)type * 1000 + 101);
			SystemManager.Instance.CurrentMission = mission;
			var team = MissionModel.Instance.StartMission(mission);
			team.ToggleReadyStatus();
			Until(() => team.CanStart, 20f);
			Assert.Equal(typeof(T), TimeWarpSceneController.GetGamePage(team.MissionData.MiniGameType));
			NavigationHelper.Instance.Navigate(typeof(T), team, true);
			Until(() => CurrentPage == typeof(T), 10f);
			return Find<T>();
		}

		static void Done(Operation op)
		{
			Until(() => op.IsCompleted, 10f);
			Assert.True(op.Success, op.Exception == null ? "failed" : op.Exception.ToString());
		}


		// player 1 (me) given a skill (its id is its effect type) with `count` uses, one used from step `usedFrom` on
		static void GiveSkill(JArray steps, int id, int count, int usedFrom)
		{
			steps[0]["send"][0]["json"]["game_info"]["players"][0]["skills"] = new JArray(new JObject { { "id", id }, { "usage", count }, { "effect_type", id }, { "effect_param_a", 1 } });
			for (int i = 0; i < steps.Count; i++)
				foreach (var state in steps[i].SelectTokens("$..game_state.players[0]"))
				{
					state["remain_skill_counts"] = new JArray(i < usedFrom ? count : count - 1);
					state["skill_state"] = new JArray(i < usedFrom ? 0 : 1);
				}
		}

		// a server step sending what follows the client call `after`; a message's null json is the game state of step `stateOf`
		static JObject Step(JArray steps, string after, int stateOf, params JObject[] send)
		{
			foreach (var m in send)
				if (m["json"] != null && m["json"].Type == JTokenType.Null) m["json"] = new JObject { { "game_state", steps[stateOf].SelectToken("$..game_state").DeepClone() } };
			return new JObject { { "after", after }, { "send", new JArray(send) } };
		}

		// the question the game's HUD shows
		static string Question(MiniGameMultiDefine define)
		{
			return Field<UILabel>(Field<MinigameHUD_Question>(define, "m_Question"), "m_QuestionLabel").text;
		}

		// the game's end: the mission's result fetched (the team let go) and the mission screen opened with it
		static void ToResult()
		{
			Until(() => MissionModel.Instance.CurrentTeam == null && typeof(MissionSceneController).IsAssignableFrom(CurrentPage), 60f);
		}

		// my card's cell that holds a number, as the card shows it
		static Bingo.BingoBlockController Cell(int number)
		{
			var card = Find<Bingo.BingoMyBlockController>();
			var blocks = Field<Bingo.BingoBlockController[][]>(card, "m_Blocks");
			return blocks.SelectMany(b => b).Single(b => b.Num() == number);
		}

		[Fact]
		public void ABingoRoundMarksTheCardsThenReachesAndBingosAndTheBattleTakesACastle()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>("bingo", MiniGameType.BINGO);
			// the rule screen: the mission's intro with the bingo's title and teacher
			Until(() => Find<MissionIntroAnim>() != null, 30f);
			Assert.Equal("mgm_title_bingo", Field<UISprite>(Find<MissionIntroAnim>(), "m_Title").spriteName);
			Assert.Equal("正々堂々\n勝負だ！", Field<UILabel>(Find<MissionIntroAnim>(), "m_TeacherLabel").text);
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			// the selection: three balls, each coloured by the card row its number lies in
			Assert.Equal(new[] { 5, 1, 9 }, Bingo.BingoRuleController.Instance.Selections);
			var balls = Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items");
			Until(() => balls.All(b => b.gameObject.activeSelf && Field<UISprite>(b, "m_MainSprite").spriteName != ""), 10f);
			Assert.Equal(new[] { "circleblock_b", "circleblock_a", "circleblock_c" }, balls.Select(b => Field<UISprite>(b, "m_MainSprite").spriteName));
			Assert.Equal(new[] { 4, 5, 6 }, Bingo.BingoRuleController.Instance.Boards[0][1]);
			// my turn: a tap on the first ball (5)
			Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0].SendMessage("OnClick");
			Until(() => Bingo.BingoRuleController.Instance.ReachCount[0] == 2, 30f);
			Assert.Equal("icon_soldier_01", Field<UISprite>(Cell(5), "m_Mark").spriteName);
			// a number lies in row (n-1)/3 of every card, at the column that card holds it
			Assert.Equal(new[] { 1, 1 }, Bingo.BingoRuleController.Instance.CheckCallvalue(0, 5));
			Assert.Equal(new[] { 1, 2 }, Bingo.BingoRuleController.Instance.CheckCallvalue(1, 5));
			Assert.Equal(new[] { 2, 0 }, Bingo.BingoRuleController.Instance.CheckCallvalue(1, 9));
			// the next player's pick (9) makes my bingo: my soldiers march on the three castles and Player 2's falls
			Until(() => Bingo.BingoRuleController.Instance.BingoCount[0] == 1, 30f);
			// every card marks the called 9 where it holds it, with the caller's soldier
			Assert.Equal("icon_soldier_02", Field<UISprite>(Cell(9), "m_Mark").spriteName);
			var card2 = Field<Bingo.BingoCharacterController>(page, "m_CharaCtrl").Opponents.Single(o => o.m_GlobalId == 1);
			Assert.Equal("icon_soldier_02", Field<UISprite>(Field<Bingo.BingoBlockController[][]>(card2, "m_Blocks")[2][0], "m_Mark").spriteName);
			Until(() => Find<LossCutin>() != null, 30f);
			Assert.Equal("Player 2", Field<UILabel>(Find<LossCutin>(), "m_PlayerName").text);
			var castles = Field<Bingo.BingoPlayerCastleController[]>(Field<Bingo.BingoBattleController>(page, "m_BattleCtrl"), "m_Castles");
			Func<int, Bingo.BingoPlayerCastleController> castle = g => castles.Single(c => c.m_Globalid == g);
			Assert.Equal(3, castle(0).m_Platton.Count);
			Assert.Equal(new[] { "bingo_castle_blue_break2", "bingo_castle_purple_break1", "bingo_castle_green" }, new[] { 1, 2, 3 }.Select(g => Field<UISprite>(castle(g), "m_Castle").spriteName));
			Assert.True(page.m_Define.IsGameOver(1) && !page.m_Define.IsGameOver(2));
			// the time-up ends the game
			ToResult();
		}

		[Fact]
		public void InTheBingoBattleMoreBingosBeatFewerAndTheLastCastleStandingWins()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>("bingo", MiniGameType.BINGO, steps =>
			{
				// my two bingos against Player 2's one; the three others' castles fall
				foreach (var gs in steps.SelectTokens("$[7:]..game_state"))
				{
					gs["bingo_count"] = new JArray(2, 1, 0, 0);
					for (int i = 1; i < 4; i++) gs["players"][i]["current_hp"] = 0;
				}
			});
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			Run(1);
			Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0].SendMessage("OnClick");
			Until(() => Bingo.BingoRuleController.Instance.BingoCount[0] == 2, 60f);
			var castles = Field<Bingo.BingoPlayerCastleController[]>(Field<Bingo.BingoBattleController>(page, "m_BattleCtrl"), "m_Castles");
			Func<int, Bingo.BingoPlayerCastleController> castle = g => castles.Single(c => c.m_Globalid == g);
			Until(() => castle(0).m_Platton.Count == 3, 30f);
			Func<int, Bingo.BingoPlattonController.PLATTON_ACTION[]> actions = g => castle(g).m_Platton.Select(p => Field<Bingo.BingoPlattonController.PLATTON_ACTION>(p, "m_Action")).ToArray();
			// my platoon beats Player 2's on the field, the others march on the castles without a bingo
			Assert.Equal(new[] { Bingo.BingoPlattonController.PLATTON_ACTION.PLATTON_WIN, Bingo.BingoPlattonController.PLATTON_ACTION.CASTLE, Bingo.BingoPlattonController.PLATTON_ACTION.CASTLE }, actions(0));
			Assert.Equal(new[] { Bingo.BingoPlattonController.PLATTON_ACTION.PLATTON_LOSS, Bingo.BingoPlattonController.PLATTON_ACTION.CASTLE, Bingo.BingoPlattonController.PLATTON_ACTION.CASTLE }, actions(1));
			Assert.Empty(castle(2).m_Platton);
			Assert.Equal(new[] { 1, 2, 3 }, castle(0).m_Platton.Select(p => p.m_Enemy.m_Globalid));
			Assert.Equal(new[] { 0, 2, 3 }, castle(1).m_Platton.Select(p => p.m_Enemy.m_Globalid));
			Until(() => new[] { 1, 2, 3 }.All(g => page.m_Define.IsGameOver(g)), 30f);
			Assert.False(page.m_Define.IsGameOver(0));
			// my soldiers gather home and cheer
			var soldiers = castle(0).m_Platton.SelectMany(p => Field<System.Collections.Generic.List<Bingo.BingoSoldierController>>(p, "m_Soldiers")).ToArray();
			Assert.NotEmpty(soldiers);
			Until(() => soldiers.All(x => Field<Bingo.BingoSoldierController.SOLDIER_ANIM>(x, "m_Anim") == Bingo.BingoSoldierController.SOLDIER_ANIM.WIN), 30f);
			ToResult();
		}

		[Fact]
		public void BingosXRaySkillUncoversTheOpponentsCards()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>("bingo", MiniGameType.BINGO, steps =>
			{
				// my x-ray on my turn (its broadcast), my turn's balls again, then my pick makes a reach and the time is up
				steps.Insert(3, Step(steps, "UseSkill", 2, new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } }));
				steps.Insert(4, steps[2].DeepClone());
				var timeup = steps.Last;
				while (steps.Count > 7) steps.RemoveAt(7);
				steps.Add(timeup);
				GiveSkill(steps, 501, 1, 3);
			});
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			var opponents = Field<Bingo.BingoCharacterController>(page, "m_CharaCtrl").Opponents;
			Func<Bingo.BingoCardBase, bool> shown = card => Field<Bingo.BingoBlockController[][]>(card, "m_Blocks").SelectMany(b => b).All(b => Field<Component>(b, "m_Number").gameObject.activeSelf);
			Assert.DoesNotContain(opponents, o => shown(o));
			page.SendUseSkill(0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("カンニング", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Until(() => opponents.All(o => o.My_XRay_Count == 1), 10f);
			Assert.All(opponents, o => Assert.True(shown(o)));
			// the skill done, my turn's balls again
			Run(3);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal(0, page.m_RecvData.CurrentPlayer.State.SkillCounts[0]);
			Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0].SendMessage("OnClick");
			Until(() => Bingo.BingoRuleController.Instance.ReachCount[0] == 2, 30f);
			ToResult();
		}

		[Fact]
		public void BingosDefenderSkillKeepsMyCastleWholeInTheBattle()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>("bingo", MiniGameType.BINGO, steps =>
			{
				// my defender on my turn (its broadcast), my turn's balls again; then Player 2's bingo attacks the three other castles
				steps.Insert(3, Step(steps, "UseSkill", 2, new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } }));
				steps.Insert(4, steps[2].DeepClone());
				foreach (var gs in steps.SelectTokens("$[9:]..game_state"))
				{
					gs["bingo_count"] = new JArray(0, 1, 0, 0);
					gs["players"][2]["current_hp"] = 50;
					gs["players"][3]["current_hp"] = 50;
				}
				GiveSkill(steps, 507, 1, 3);
			});
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendUseSkill(0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("ディフェンダー", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			// the skill done, my turn's balls again
			Run(3);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal(1, page.m_RecvData.CurrentPlayer.State.SkillState[0]);
			Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0].SendMessage("OnClick");
			Until(() => Bingo.BingoRuleController.Instance.BingoCount[1] == 1, 60f);
			var castles = Field<Bingo.BingoPlayerCastleController[]>(Field<Bingo.BingoBattleController>(page, "m_BattleCtrl"), "m_Castles");
			Func<int, Bingo.BingoPlayerCastleController> castle = g => castles.Single(c => c.m_Globalid == g);
			Until(() => Field<GameObject>(castle(2), "m_BrokenEffect").activeSelf, 30f);
			// Player 2's soldiers reach my castle too, but its aura holds: no damage shown
			Assert.Equal(new[] { 0, 2, 3 }, castle(1).m_Platton.Select(p => p.m_Enemy.m_Globalid));
			Assert.True(Field<GameObject>(castle(0), "m_DefenderEffect").activeSelf);
			Assert.False(Field<GameObject>(castle(0), "m_BrokenEffect").activeSelf);
			Assert.True(Field<GameObject>(castle(3), "m_BrokenEffect").activeSelf);
			ToResult();
		}

		[Fact]
		public void MagicalFireDealsTheLettersOfTheTappedQuizTypeAndASwapAnswersIt()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord);
			Until(() => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData") != null && Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData").AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			// the first quiz type's tap
			Field<FireQuestionTypeItemController[]>(Field<FireQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_Items")[0].SendMessage("OnTap");
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			// the type's level: 2 letters, 1 change; the task names the word to change
			Assert.Equal("2", Field<UILabel>(Field<FireQuestionTypeItemController[]>(Field<FireQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_Items")[0], "m_LetterNumber").text);
			Until(() => Question(page.m_Define) != "", 10f);
			Assert.Equal("1回チェンジでちがう言葉をつくろう！\nミス→?", Question(page.m_Define));
			Assert.Equal("[ffffff]1[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			// a drag of the hand's ス onto the river's カ (the list swaps them and tells the page), then OK
			letters.ExchangeData(1, 2);
			letters.OnExchanged(1, 2);
			Assert.Equal("ミカ", letters.GetHandString());
			// sent as turn 1's swap of server positions 2 (the hand's second) and 11 (the river's first: the river counts from 10 less the hand)
			Until(() => Printed.Contains("<- ChoseAnswer(index=10211)"), 10f);
			Run(1);
			page.SendMessage("OnOkTap");
			Until(() => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData") != null && Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData").Score == 100, 30f);
			// the right word shown, the answerer marked right
			Until(() => Field<UILabel>(Field<FireAnswerDisplayer>(page, "m_AnswerDisplay"), "m_Label").text == "ミカ", 10f);
			var team = Field<FireTeamController>(page, "m_TeamCtrl");
			var answerer = Field<FireCharacterController[]>(team, "m_Characters")[team.CurrentAnswerer];
			Until(() => Field<UISprite>(Field<FireAnswerMark>(answerer, "m_AnswerMark"), "m_Mark").spriteName == "img_right", 10f);
			ToResult();
		}

		[Fact]
		public void MagicalFireLetterDraggedOntoAnotherHandLetterSwapsThem()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord);
			Until(() => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData") != null && Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData").AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			// the scene's UI camera (NGUI's: orthographic, near plane behind the UI; the root unscaled, so a unit a pixel) and the letters' touch boxes
			var eye = new GameObject("Camera");
			var cam = eye.AddComponent<Camera>();
			cam.orthographic = true; cam.orthographicSize = Screen.height / 2f; cam.nearClipPlane = -10f;
			eye.AddComponent<UICamera>();
			foreach (var box in letters.GetComponentsInChildren<BoxCollider>(true)) box.size = new Vector3(90f, 90f, 1f);
			// ミ pressed and dragged by the finger onto ス, which lights up; let go there
			FireLetterController mi = letters[0], su = letters[1];
			mi.SendMessage("OnPress", true);
			mi.SendMessage("OnDragStart");
			UICamera.lastTouchPosition = cam.WorldToScreenPoint(su.transform.position + new Vector3(20f, -20f));
			mi.SendMessage("OnDrag", Vector2.zero);
			Assert.True(Field<UISprite>(su, "m_Effect").gameObject.activeSelf);
			mi.SendMessage("OnDragEnd");
			mi.SendMessage("OnPress", false);
			Assert.Equal("スミ", letters.GetHandString());
			// the one change used up; sent as turn 1's swap of hand positions 1 and 2
			Assert.Equal("[ff502e]0[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			Until(() => Printed.Contains("<- ChoseAnswer(index=10102)"), 10f);
		}

		[Fact]
		public void MagicalFireResetTakesBackTheSwapAndAWrongWordMarksTheAnswerer()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord, steps =>
			{
				// the server echoes the swap, then the reset (-2) and the submit; it finds the word wrong
				steps.Insert(4, JObject.Parse("{'after': 'ChoseAnswer', 'send': [{'type': 'AnswerChosen', 'index': -2, 'userIndex': 0, 'correct': 0}]}"));
				var result = steps[6]["send"][0];
				result["correct"] = 0;
				result["json"]["comment"] = "";
				result["json"]["game_state"]["team_combo"] = 0;
				result["json"]["game_state"]["score"] = 0;
			});
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			letters.ExchangeData(1, 2);
			letters.OnExchanged(1, 2);
			Run(1);
			Assert.Equal("ミカ", letters.GetHandString());
			// the reset button: the hand as dealt again
			Field<FireDecideButton>(page, "m_ResetButton").SendMessage("OnClick");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Field<FireDecideButton>(page, "m_OKButton").SendMessage("OnClick");
			Until(() => data().LastAnswerResult == Solnelix.Net.Services.AnsweringResult.Wrong && data().TeamTotalQuestion == 1, 30f);
			var team = Field<FireTeamController>(page, "m_TeamCtrl");
			var answerer = Field<FireCharacterController[]>(team, "m_Characters")[team.CurrentAnswerer];
			Until(() => Field<UISprite>(Field<FireAnswerMark>(answerer, "m_AnswerMark"), "m_Mark").spriteName == "img_wrong", 10f);
			Assert.Equal(0, data().Score);
			ToResult();
		}

		[Fact]
		public void MagicalFiresHelpSkillMakesTheWordForMe()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord, steps =>
			{
				// my help: its broadcast, then the helper's (99) swap and submit; the word is right
				var swap = (JObject)steps[3]["send"][0].DeepClone();
				var submit = (JObject)steps[4]["send"][0].DeepClone();
				swap["userIndex"] = 99; submit["userIndex"] = 99;
				steps[3] = Step(steps, "UseSkill", 2, new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } }, swap, submit);
				steps.RemoveAt(4);
				GiveSkill(steps, 102, 1, 3);
			});
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			page.SendUseSkill(0);
			Until(() => Field<FireAutoCorrectEffect>(page, "m_AutoCorrectEffect").gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("ヘルプ", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Assert.Equal(SkillEffectType.WORD_Help, page.LastSkillEffect);
			// the helper's swap shows; my buttons stay off while it works
			Until(() => letters.GetHandString() == "ミカ", 10f);
			Assert.False(Field<BoxCollider>(Field<FireDecideButton>(page, "m_OKButton"), "m_BoxCollider").enabled);
			Until(() => data().Score == 100 && data().LastAnswerResult == Solnelix.Net.Services.AnsweringResult.Right, 30f);
			ToResult();
		}

		[Fact]
		public void MagicalFiresTeamRoundShowsATeammatesSwapAndFourRightWordsArePerfectWithTheCombo()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord, steps =>
			{
				// my word right at once, then the three others' turns on the same quiz type, each right: the team's combo grows to 4
				var quiz = steps[2]["send"][0];
				var submit = steps[4];
				var result = steps[5];
				var timeup = steps[6];
				while (steps.Count > 3) steps.RemoveAt(3);
				for (int k = 0; k < 4; k++)
				{
					if (k > 0)
					{
						var next = (JObject)quiz.DeepClone();
						next["json"]["turn_user_index"] = k; next["json"]["turnCount"] = k + 1;
						steps.Add(new JObject { { "after", "QuizResultResult" }, { "wait", 30 }, { "send", new JArray(next) } });
					}
					var chosen = (JObject)submit.DeepClone();
					chosen["send"][0]["userIndex"] = k;
					if (k > 0) { chosen["after"] = "ShowQuizResult"; chosen["wait"] = 30; }
					if (k == 1)
					{
						// Player 2 swaps the first hand letter with the second river letter (server positions 1 and 12) before submitting
						var swap = (JObject)chosen.DeepClone();
						swap["send"][0]["index"] = 112; swap["send"][0]["correct"] = 0;
						steps.Add(swap);
						chosen["after"] = "AnswerChosenResult";
					}
					steps.Add(chosen);
					var right = (JObject)result.DeepClone();
					right["send"][0]["json"]["game_state"]["team_combo"] = k + 1;
					right["send"][0]["json"]["game_state"]["score"] = 100 * (k + 1);
					steps.Add(right);
				}
				steps.Add(timeup);
			});
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			Field<FireDecideButton>(page, "m_OKButton").SendMessage("OnClick");
			Until(() => data().AnswererIndex == 1 && letters.GetHandString() == "ンス", 30f);
			// the chain so far (my right word) in the task; the teammate's one change used up
			Assert.Equal("1回チェンジでちがう言葉をつくろう！\nミス→ミカ→?", Question(page.m_Define));
			Assert.Equal("[ff502e]0[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			Until(() => data().Score == 400 && data().TeamTotalQuestion == 4, 60f);
			var perfect = Field<FirePerfectEffect>(page, "m_PerfectEffect");
			Until(() => perfect.gameObject.activeSelf && Field<UILabel>(perfect, "m_ComboLabel").text == "4", 10f);
			Assert.Equal(4, data().TeamCombo);
			ToResult();
		}

		[Fact]
		public void MagicalFiresChangeSkillDealsNewLetters()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord, steps =>
			{
				// my change: its broadcast, then the same quiz with other letters; the time is up with them on the table
				var quiz = (JObject)steps[2]["send"][0].DeepClone();
				quiz["json"]["quiz"]["answer_box"] = "ナス:1:1";
				quiz["json"]["quiz"]["options"] = JArray.Parse("[['キ:1', 'ン:2']]");
				var timeup = steps.Last;
				timeup["after"] = "ShowQuizResult";
				while (steps.Count > 3) steps.RemoveAt(3);
				steps.Add(Step(steps, "UseSkill", 2, new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } }, quiz));
				steps.Add(timeup);
				GiveSkill(steps, 105, 1, 3);
			});
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			page.SendUseSkill(0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("チェンジ", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Until(() => letters.GetHandString() == "ナス", 10f);
			Assert.Equal("キ", letters[2].Data.Text);
			Assert.Equal(SkillEffectType.None, page.LastSkillEffect);
			Assert.Equal(0, data().CurrentPlayer.State.SkillCounts[0]);
			ToResult();
		}

		[Fact]
		public void TruckRunnerSpeedsUpOnARightAnswerAndSlowsOnAWrongOne()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner);
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			Until(() => page.GetCurrentActiveSelection() == 4, 30f);
			Run(1);
			// a tap on the second of the one-choice stones (東京)
			var stones = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(Field<TruckOneChoiceController>(page, "m_OneChoice"), "m_Items");
			Assert.Equal("東京", Field<UILabel>(stones[1], "m_Label").text);
			Field<StoneButton>(stones[1], "m_StoneButton").SendMessage("OnClick");
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(2f, page.m_RecvData.Speed);
			Assert.Equal(2f, page.RailSpeed);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			// the next question answered wrong slows the truck down
			Until(() => page.m_RecvData.TurnCount == 2 && !page.m_Define.Get_NowCommunication(), 30f);
			page.SendChooseQuiz(0);
			Until(() => page.m_RecvData.TurnCount == 3 && page.GetCurrentActiveSelection() == 4, 30f);
			page.SendChooseAnswer(0);
			Until(() => page.m_RecvData.Distance == 220f, 30f);
			Assert.Equal(1f, page.m_RecvData.Speed);
			Assert.Equal(1f, page.RailSpeed);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Wrong, page.m_RecvData.LastAnswerResult);
			// the miss shown with the right choice
			Until(() => Field<UILabel>(page.answerDisplayController, "m_CorrectAnswer").text == "静岡", 10f);
			Assert.Equal("img_wrong", Field<UISprite>(Field<AnswerResultDisplayController>(page, "m_AnswerResult"), "m_Result").spriteName);
			// the time-up stops the truck
			Assert.True(page.IsStartGame);
			Until(() => !page.IsStartGame, 60f);
			ToResult();
		}

		[Fact]
		public void TruckRunnersChosenSeveralChoiceQuestionMarksEachRightPick()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner, steps =>
			{
				// the third type (several choices): two of four are right, the second right pick ends the question
				var quiz = steps[2]["send"][0]["json"];
				quiz["quiz_index"] = 2;
				quiz["quiz"] = JObject.Parse("{'text': '戦国大名は？', 'attribute': {'genre_type': 3, 'genre_name': 'れきし', 'reward_count': 1, 'level': 2, 'quiz_form': 1, 'quiz_info': '複数'}, 'options': [['坂本龍馬', '織田信長', '西郷隆盛', '武田信玄']], 'comments': [], 'correct_rate': '30%', 'answer_box': '24'}");
				steps[3]["send"][0]["correct"] = 3;
				steps.Insert(4, JObject.Parse("{'after': 'ChoseAnswer', 'send': [{'type': 'AnswerChosen', 'index': 3, 'userIndex': 0, 'correct': 1}]}"));
				steps[5]["send"][0]["json"]["correct_answers"] = new JArray(1, 3);
				steps[5]["send"][0]["json"]["comment"] = "織田信長と武田信玄";
				while (steps.Count > 7) steps.RemoveAt(6);
			});
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			var types = Field<System.Collections.Generic.List<TruckQuestionTypeItemController>>(Field<TruckQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_TypeItems");
			types[2].SendMessage("OnTap");
			var multi = Field<TruckMultiChoiceController>(page, "m_MultiChoice");
			var shield = Field<GameObject>(page, "m_Shield");
			Until(() => page.GetCurrentActiveSelection() == 4 && !shield.activeSelf, 30f);
			Run(1);
			Assert.True(multi.gameObject.activeSelf);
			Assert.Equal(2, page.m_RecvData.SelectedQuizTypeIndex);
			var remain = Field<UILabel>(multi, "m_CountRemainLabel");
			Assert.Equal("2", remain.text);
			var items = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(multi, "m_Items");
			Assert.Equal("織田信長", Field<UILabel>(items[1], "m_Label").text);
			Field<StoneButton>(items[1], "m_StoneButton").SendMessage("OnClick");
			Until(() => remain.text == "1" && !shield.activeSelf, 30f);
			Assert.Equal("img_right", Field<UISprite>(items[1], "m_AnswerResult").spriteName);
			Assert.Equal(new[] { 1 }, page.m_RecvData.SelectedAnswers);
			Field<StoneButton>(items[3], "m_StoneButton").SendMessage("OnClick");
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			Assert.Equal("織田信長と武田信玄", Field<UILabel>(page.answerDisplayController, "m_DescriptMultiChoice").text);
			ToResult();
		}

		[Fact]
		public void TruckRunnersAutoCorrectSkillAnswersForTheTeam()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner, steps =>
			{
				// my auto-correct: its broadcast, then the helper's (99) right pick
				steps[3] = Step(steps, "UseSkill", 2,
					new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } },
					new JObject { { "type", "AnswerChosen" }, { "index", 1 }, { "userIndex", 99 }, { "correct", 1 } });
				var timeup = steps.Last;
				while (steps.Count > 5) steps.RemoveAt(5);
				steps.Add(timeup);
				GiveSkill(steps, 202, 1, 3);
			});
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			Until(() => page.GetCurrentActiveSelection() == 4, 30f);
			Run(1);
			page.SendUseSkill(0);
			var effect = Field<TruckAutoCorrectEffect>(page, "m_AutoCorrectEffect");
			Until(() => effect.gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("オートコレクト", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var items = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(Field<TruckOneChoiceController>(page, "m_OneChoice"), "m_Items");
			Until(() => Field<UISprite>(items[1], "m_AnswerResult").enabled, 10f);
			Assert.Equal("img_right", Field<UISprite>(items[1], "m_AnswerResult").spriteName);
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			Assert.Equal(0, page.m_RecvData.CurrentPlayer.State.SkillCounts[0]);
			ToResult();
		}

		[Fact]
		public void TruckRunnersEraseSkillBreaksAChoiceStone()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner, steps =>
			{
				// my erase: its broadcast, then the server's erased choice (the third); my pick of the second is right
				steps.Insert(3, Step(steps, "UseSkill", 2,
					new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } },
					new JObject { { "type", "AnswerChosen" }, { "index", 2 }, { "userIndex", 0 }, { "correct", 2 } }));
				var timeup = steps.Last;
				while (steps.Count > 6) steps.RemoveAt(6);
				steps.Add(timeup);
				GiveSkill(steps, 203, 1, 3);
			});
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			Until(() => page.GetCurrentActiveSelection() == 4, 30f);
			Run(1);
			page.SendUseSkill(0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("イレース", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Until(() => page.GetCurrentActiveSelection() == 3, 10f);
			var choice = Field<TruckOneChoiceController>(page, "m_OneChoice");
			var items = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(choice, "m_Items");
			Assert.False(items[2].gameObject.activeSelf);
			Assert.Contains(Field<GameObject[]>(Field<EraseEffectController>(choice, "m_StoneBrokenAnim"), "m_Anims"), a => a.activeSelf);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			page.SendChooseAnswer(1);
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(0, page.m_RecvData.CurrentPlayer.State.SkillCounts[0]);
			ToResult();
		}

		[Fact]
		public void TruckRunnersInputWordQuestionIsTypedLetterByLetter()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner, steps =>
			{
				// the second type (input a word): ふ○さ○, its blanks typed from four letters; each tap answered as it goes on
				var quiz = steps[2]["send"][0]["json"];
				quiz["quiz_index"] = 1;
				quiz["quiz"] = JObject.Parse("{'text': '日本一高い山は？', 'attribute': {'genre_type': 2, 'genre_name': 'ことば', 'reward_count': 1, 'level': 1, 'quiz_form': 3, 'quiz_info': '入力'}, 'options': [['ん', 'じ', 'か', 'い']], 'comments': [], 'correct_rate': '50%', 'answer_box': 'ふ○さ○'}");
				var result = steps[4];
				var timeup = steps.Last;
				while (steps.Count > 3) steps.RemoveAt(3);
				// か, its deletion (-2), じ, ん, then the submit (-1), which is right
				foreach (var pick in new[] { 2, -2, 1, 0, -1 })
					steps.Add(JObject.Parse("{'after': 'ChoseAnswer', 'send': [{'type': 'AnswerChosen', 'index': " + pick + ", 'userIndex': 0, 'correct': " + (pick == -1 ? 1 : 3) + "}]}"));
				result["send"][0]["json"]["correct_answers"] = new JArray(1, 0);
				steps.Add(result);
				steps.Add(timeup);
			});
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(1);
			var word = Field<TruckInputWordController>(page, "m_InputWord");
			var shield = Field<GameObject>(page, "m_Shield");
			Until(() => page.GetCurrentActiveSelection() == 4 && !shield.activeSelf, 30f);
			Run(1);
			var letters = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(word, "m_Items");
			var boxes = Field<System.Collections.Generic.List<WordItemScript>>(word, "m_WordItemList");
			Func<string[]> shown = () => boxes.Select(b => b.m_Label.text).ToArray();
			Assert.Equal(new[] { "ん", "じ", "か", "い" }, letters.Select(l => Field<UILabel>(l, "m_Label").text));
			Assert.Equal(new[] { "ふ", "", "さ", "" }, shown());
			Assert.Equal(new[] { false, true, false, true }, boxes.Select(b => b.isNeedFillText));
			Action<Action> tap = click => { click(); Until(() => !page.m_Define.Get_NowCommunication() && !shield.activeSelf, 10f); Run(1); };
			tap(() => Field<StoneButton>(letters[2], "m_StoneButton").SendMessage("OnClick"));
			Assert.Equal(new[] { "ふ", "[99ff00]か[-]", "さ", "" }, shown());
			tap(() => Field<StoneButton>(word, "m_DeleteBtn").SendMessage("OnClick"));
			Assert.Equal(new[] { "ふ", "", "さ", "" }, shown());
			tap(() => Field<StoneButton>(letters[1], "m_StoneButton").SendMessage("OnClick"));
			tap(() => Field<StoneButton>(letters[0], "m_StoneButton").SendMessage("OnClick"));
			Assert.Equal(new[] { "ふ", "[99ff00]じ[-]", "さ", "[99ff00]ん[-]" }, shown());
			Assert.Equal(new[] { 1, 0 }, page.m_RecvData.SelectedAnswers);
			var ok = Field<StoneButton>(word, "m_OkBtn");
			Assert.True(ok.gameObject.activeSelf);
			ok.SendMessage("OnClick");
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			Assert.Equal("ふじさん", Field<UILabel>(page.answerDisplayController, "m_CorrectAnswer").text);
			var sent = Printed;
			// each tap sent with the turn (1) in its ten-thousands, the delete and the submit negated
			var picks = new[] { 10002, -10002, 10001, 10000, -10001 }.Select(i => sent.IndexOf("<- ChoseAnswer(index=" + i + ")")).ToArray();
			Assert.DoesNotContain(-1, picks);
			Assert.Equal(picks.OrderBy(i => i), picks);
			ToResult();
		}

		[Fact]
		public void ChainSlotsChosenQuizReelsSelectCancelAndScore()
		{
			var page = ToGame<SlotQuizController>("chainslot", MiniGameType.ChainSlot);
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			// the second quiz type's tap
			Field<System.Collections.Generic.List<MinigameQuestionTypeItemBase>>(Field<SlotQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_Items")[1].SendMessage("OnTap");
			var reels = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls");
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			Assert.True(reels[0].IsMyHandle && !reels[1].IsMyHandle);
			// a tap on my first reel's third item stops it there, a second tap on it lets it go
			var items = Field<System.Collections.Generic.List<SlotReelItemController>>(reels[0], "m_Items");
			items[2].SendMessage("OnClick");
			Until(() => data().SelectedAnswers[0] == 2, 10f);
			Run(2);
			items[2].SendMessage("OnClick");
			Until(() => data().SelectedAnswers[0] == -1 && reels[0].GetCurrentSelected() == -1, 10f);
			Run(2);
			page.SendChooseAnswer(0, 1);
			Until(() => data().SelectedAnswers[3] == 3, 10f);
			// the teammates' reels roll to their picks and stop there
			Until(() => reels[1].GetCurrentSelected() == 1 && reels[3].GetCurrentSelected() == 3, 10f);
			Run(2);
			page.SendChooseAnswer(2, 2);
			// 春夏春春 against 春夏秋冬: the last two reels are wrong, marked so, and the answer shown
			Until(() => data().Score == 20, 30f);
			Assert.Equal(new[] { true, true, false, false }, data().ResultPerReel);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Until(() => marks[3].spriteName == "img_wrong", 10f);
			Assert.Equal(new[] { "img_right", "img_right", "img_wrong", "img_wrong" }, marks.Select(m => m.spriteName));
			Until(() => Field<UILabel>(Field<MinigameAnswerDisplayController>(page, "m_AnswerDisplay"), "m_CorrectAnswer").text == "春夏秋冬", 10f);
			ToResult();
		}

		[Fact]
		public void ChainSlotsAutoCorrectSkillStopsAReelOnItsRightItem()
		{
			var page = ToGame<SlotQuizController>("chainslot", MiniGameType.ChainSlot, steps =>
			{
				// my auto-correct: its broadcast, then the helper's (99) stop of reel 4 on its right item (冬, the third)
				steps.Insert(3, Step(steps, "UseSkill", 2,
					new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } },
					new JObject { { "type", "AnswerChosen" }, { "index", 302 }, { "userIndex", 99 }, { "correct", 3 } }));
				var timeup = steps.Last;
				timeup["after"] = "AnswerChosenResult";
				while (steps.Count > 4) steps.RemoveAt(4);
				steps.Add(timeup);
				GiveSkill(steps, 302, 1, 3);
			});
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(1);
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			page.SendUseSkill(0);
			var effect = Field<SlotAutoCorrectEffect>(page, "m_AutoCorrectEffect");
			Until(() => effect.gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("オートコレクト", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var reel = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls")[3];
			Until(() => reel.GetCurrentSelected() == 2, 10f);
			Assert.Equal(2, data().SelectedAnswers[3]);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Until(() => marks[3].spriteName == "img_right", 10f);
			Assert.Equal(0, data().CurrentPlayer.State.SkillCounts[0]);
			ToResult();
		}

		[Fact]
		public void ChainSlotsRightReelsScoreWithTheTeamCombo()
		{
			var page = ToGame<SlotQuizController>("chainslot", MiniGameType.ChainSlot, steps =>
			{
				// my reel 1 and the others' reels 2 and 4 stop right, then my reel 3: all right, the team's second right in a row
				var chosen = (JObject)steps[3]["send"][0];
				Func<int, int, JObject> pick = (index, user) => { var m = (JObject)chosen.DeepClone(); m["index"] = index; m["userIndex"] = user; return m; };
				var result = steps[7];
				var timeup = steps[8];
				while (steps.Count > 3) steps.RemoveAt(3);
				steps.Add(new JObject { { "after", "ChoseAnswer" }, { "send", new JArray(pick(1, 0), pick(101, 1), pick(302, 2)) } });
				steps.Add(new JObject { { "after", "ChoseAnswer" }, { "send", new JArray(pick(200, 0)) } });
				steps.Add(result);
				steps.Add(timeup);
				result["send"][0]["correct"] = 1;
				foreach (var gs in steps.SelectTokens("$[4:]..game_state"))
				{
					gs["team_combo"] = 2; gs["score"] = 40;
					gs["selected_answers"] = new JArray(1, 1, 0, 2);
					gs["result_per_reel"] = new JArray(true, true, true, true);
				}
			});
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(1);
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			page.SendChooseAnswer(0, 1);
			Until(() => data().SelectedAnswers[3] == 2, 10f);
			Run(2);
			page.SendChooseAnswer(2, 0);
			Until(() => data().Score == 40, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, data().LastAnswerResult);
			var result = Field<AnswerResultDisplayController>(page, "m_AnswerResult");
			Until(() => Field<UILabel>(result, "m_ComboLabel").text == "2", 10f);
			Assert.True(Field<GameObject>(result, "m_Combo").activeSelf);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Assert.All(marks, m => Assert.Equal("img_right", m.spriteName));
			Assert.Equal("春夏秋冬", Field<UILabel>(Field<MinigameAnswerDisplayController>(page, "m_AnswerDisplay"), "m_CorrectAnswer").text);
			ToResult();
		}

		[Fact]
		public void ChainSlotsEraseSkillTakesAnItemOffMyReelAndTheReelScrollsPastIt()
		{
			var page = ToGame<SlotQuizController>("chainslot", MiniGameType.ChainSlot, steps =>
			{
				// my erase: the skill's broadcast (one use left), then the server's pick of the item it erases (my reel 1, item 2);
				// then my tap stops reel 1 at item 3
				steps.Insert(3, Step(steps, "UseSkill", 2,
					new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } },
					new JObject { { "type", "AnswerChosen" }, { "index", 1 }, { "userIndex", 0 }, { "correct", 2 } }));
				steps[4]["send"][0]["index"] = 2;
				var timeup = steps.Last;
				timeup["after"] = "AnswerChosenResult";
				while (steps.Count > 5) steps.RemoveAt(5);
				steps.Add(timeup);
				GiveSkill(steps, 303, 2, 3);
			});
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(1);
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			var skill = Field<SkillButton[]>(Field<SkillUIBase>(Field<MinigameHUDBase>(page.m_Define, "m_MinigameHUD"), "m_Skill"), "m_SkillButtons")[0];
			Assert.Equal("2", Field<UILabel>(skill, "m_RemainLabel").text);
			page.SendUseSkill(0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("イレース", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var effect = Field<SlotEraseReelEffect[]>(page, "m_EraseEffects")[0];
			Until(() => effect.gameObject.activeSelf, 10f);
			var reel = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls")[0];
			var items = Field<System.Collections.Generic.List<SlotReelItemController>>(reel, "m_Items");
			Until(() => !items[1].IsUse() && !page.Shield.activeSelf, 10f);
			Assert.Equal("1", Field<UILabel>(skill, "m_RemainLabel").text);
			Assert.Equal(1, data().CurrentPlayer.State.SkillCounts[0]);
			// the reel's down button passes the erased item; the items shrink with their distance from the centre
			reel.OnScrollDown();
			Run(1);
			Assert.Equal(2, Field<int>(reel, "m_Current"));
			Assert.Equal(new[] { 0.65f, 0.8f, 1f, 0.8f }, items.Select(it => it.transform.localScale.x));
			// a tap on the centre item stops the reel there
			items[2].SendMessage("OnClick");
			Assert.Equal(2, reel.GetCurrentSelected());
			Until(() => data().SelectedAnswers[0] == 2, 10f);
			ToResult();
		}
	}
}
