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
	// The four realtime mini-games, each against its match file (stubs/GameServer/data/realtime/<game>.json)
	public class RealtimeGamesTests : Play
	{
		// the shipped data, the game's match file changed by the test
		string MatchData(string match, Action<JObject> edit)
		{
			var dataDir = DataCopy();
			var file = Path.Combine(dataDir, "realtime", match + ".json");
			var script = JObject.Parse(File.ReadAllText(file));
			edit(script);
			File.WriteAllText(file, script.ToString());
			return dataDir;
		}

		// a new player from the program's start through the home's mission button, the class wheel's arrows and a tap on the
		// game's class, its first mission and Start; matching (the player ready) and the time warp hand the team to the game
		static T ToGame<T>(MiniGameType type, string data = null) where T : Beltelio.UI.Page
		{
			var scene = MissionTests.ToMissionScreen(data);
			MissionTests.Start(scene, MissionTests.OpenClass(scene, type)[0]);
			MissionTests.Ready(scene);
			Until(() => CurrentPage == typeof(T), 60f);
			return Find<T>();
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

		// a letter pressed by the finger, dragged onto another (`over` checked there) and let go, as typed in the Player
		static void Drag(FireLetterController letter, FireLetterController onto, Action over = null)
		{
			Vector3 from = UICamera.currentCamera.WorldToScreenPoint(letter.transform.position);
			Vector3 to = UICamera.currentCamera.WorldToScreenPoint(onto.transform.position) + new Vector3(20f, -20f);
			Type(FormattableString.Invariant($"press {from.x} {from.y}"));
			Run(0.1f);
			Type(FormattableString.Invariant($"move {to.x} {to.y} 0.5"));
			if (over != null) over();
			Type("release");
			Run(0.1f);
		}

		// the match cut after its first `count` steps, then its time up
		static void EndAfter(JArray steps, int count)
		{
			var timeup = steps.Last;
			while (steps.Count > count) steps.RemoveAt(count);
			steps.Add(timeup);
		}

		// my skill's use answered: its broadcast, then `then` (in the state of step `stateOf`)
		static void OnMySkill(JObject match, int stateOf, params JObject[] then)
		{
			var broadcast = new JObject { { "type", "BroadcastSkill" }, { "skillId", "${skillIndex}" }, { "userIndex", 0 }, { "json", null } };
			match["each"]["UseSkill"] = Step((JArray)match["steps"], "UseSkill", stateOf, new[] { broadcast }.Concat(then).ToArray())["send"];
		}

		// a server step sending what follows the client call `after`; a message's null json is the game state of step `stateOf`
		static JObject Step(JArray steps, string after, int stateOf, params JObject[] send)
		{
			foreach (var m in send)
				if (m["json"] != null && m["json"].Type == JTokenType.Null) m["json"] = new JObject { { "game_state", steps[stateOf].SelectToken("$..game_state").DeepClone() } };
			return new JObject { { "after", after }, { "send", new JArray(send) } };
		}

		// my turn's quiz type tapped (the type select's item at that place)
		static void ChooseQuiz(Component page, int index)
		{
			var display = Field<Component>(page, "m_QuestionTypeDisplay");
			MissionTests.TapShown((Component)((System.Collections.IList)Field<object>(display, display is TruckQuestionTypeSelectController ? "m_TypeItems" : "m_Items"))[index]);
		}

		// the question the game's HUD shows
		static string Question(MiniGameMultiDefine define)
		{
			return Field<UILabel>(Field<MinigameHUD_Question>(define, "m_Question"), "m_QuestionLabel").text;
		}

		// the game's end: the mission's result on the mission screen, its statistics with the finish's score, then the
		// mission's normas, closed by its next button back to the mission list
		static void ToResult(int score, params string[] normas)
		{
			Until(() => MissionModel.Instance.CurrentTeam == null && typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 60f);
			var mission = MissionSceneController.Instance;
			var result = Field<MissionResultController>(mission, "m_ResultController");
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			Assert.True(Field<MissionResultStatisticsController>(result, "m_Statistics").gameObject.activeSelf);
			Assert.Equal(score, Field<MissionResult>(result, "m_Result").Score);
			Tap(Field<GameObject>(result, "m_NextButton"));
			var quota = Field<MissionQuotaController>(result, "m_Quota");
			Until(() => quota.gameObject.activeSelf && Field<bool>(result, "m_WaitNext"), 30f);
			Assert.Equal(normas, Field<System.Collections.Generic.List<QuotaItemController>>(quota, "m_Items").Select(i => Field<UILabel>(i, "m_Title").text));
			Tap(Field<GameObject>(result, "m_NextButton"));
			Until(() => result == null, 30f);
			Assert.True(Field<StaminaDisplayer>(mission, "m_StaminaObj").gameObject.activeSelf);
		}

		// my card's cell that holds a number, as the card shows it
		static Bingo.BingoBlockController Cell(int number)
		{
			var card = Find<Bingo.BingoMyBlockController>();
			var blocks = Field<Bingo.BingoBlockController[][]>(card, "m_Blocks");
			return blocks.SelectMany(b => b).Single(b => b.Num() == number);
		}

		[Fact]
		public void ABingoMatchMarksTheCardsWithMyPickThenReachesAndBingosAndTheBattleTakesACastle()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>(MiniGameType.BINGO);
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
			// my turn: a tap on the first ball (5), sent with the turn and echoed by the server without it
			Tap(Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0]);
			Until(() => Bingo.BingoRuleController.Instance.ReachCount[0] == 2, 30f);
			Assert.Contains("<- ChoseAnswer(index=10000)", Printed);
			Assert.Contains("-> AnswerChosen index=0 userIndex=0 correct=1", Printed);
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
			ToResult(1200, "1かいクリアする", "スコア1000いじょう", "1いになる");
		}

		[Fact]
		public void InTheBingoBattleMoreBingosBeatFewerAndTheLastCastleStandingWins()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>(MiniGameType.BINGO, MatchData("bingo", match =>
			{
				var steps = (JArray)match["steps"];
				// my two bingos against Player 2's one; the three others' castles fall
				foreach (var gs in steps.SelectTokens("$[7:]..game_state"))
				{
					gs["bingo_count"] = new JArray(2, 1, 0, 0);
					for (int i = 1; i < 4; i++) gs["players"][i]["current_hp"] = 0;
				}
			}));
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			Run(1);
			Tap(Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0]);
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
			ToResult(1200, "1かいクリアする", "スコア1000いじょう", "1いになる");
		}

		[Fact]
		public void BingosXRaySkillUncoversTheOpponentsCards()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>(MiniGameType.BINGO, MatchData("bingo", match =>
			{
				var steps = (JArray)match["steps"];
				// my x-ray on my turn (its broadcast), my turn's balls again, then my pick makes a reach and the time is up
				steps.Insert(3, Step(steps, "UseSkill", 2, new JObject { { "type", "BroadcastSkill" }, { "skillId", 0 }, { "userIndex", 0 }, { "json", null } }));
				steps.Insert(4, steps[2].DeepClone());
				var timeup = steps.Last;
				while (steps.Count > 7) steps.RemoveAt(7);
				steps.Add(timeup);
				GiveSkill(steps, 501, 1, 3);
			}));
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			var opponents = Field<Bingo.BingoCharacterController>(page, "m_CharaCtrl").Opponents;
			Func<Bingo.BingoCardBase, bool> shown = card => Field<Bingo.BingoBlockController[][]>(card, "m_Blocks").SelectMany(b => b).All(b => Field<Component>(b, "m_Number").gameObject.activeSelf);
			Assert.DoesNotContain(opponents, o => shown(o));
			MissionTests.UseSkill(page.m_Define, 0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("カンニング", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Until(() => opponents.All(o => o.My_XRay_Count == 1), 10f);
			Assert.All(opponents, o => Assert.True(shown(o)));
			// the skill done, my turn's balls again
			Run(3);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal(0, page.m_RecvData.CurrentPlayer.State.SkillCounts[0]);
			Tap(Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0]);
			Until(() => Bingo.BingoRuleController.Instance.ReachCount[0] == 2, 30f);
			ToResult(1200, "1かいクリアする", "スコア1000いじょう", "1いになる");
		}

		[Fact]
		public void BingosDefenderSkillKeepsMyCastleWholeInTheBattle()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>(MiniGameType.BINGO, MatchData("bingo", match =>
			{
				var steps = (JArray)match["steps"];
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
			}));
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			MissionTests.UseSkill(page.m_Define, 0);
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("ディフェンダー", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			// the skill done, my turn's balls again
			Run(3);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal(1, page.m_RecvData.CurrentPlayer.State.SkillState[0]);
			Tap(Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0]);
			Until(() => Bingo.BingoRuleController.Instance.BingoCount[1] == 1, 60f);
			var castles = Field<Bingo.BingoPlayerCastleController[]>(Field<Bingo.BingoBattleController>(page, "m_BattleCtrl"), "m_Castles");
			Func<int, Bingo.BingoPlayerCastleController> castle = g => castles.Single(c => c.m_Globalid == g);
			Until(() => Field<GameObject>(castle(2), "m_BrokenEffect").activeSelf, 30f);
			// Player 2's soldiers reach my castle too, but its aura holds: no damage shown
			Assert.Equal(new[] { 0, 2, 3 }, castle(1).m_Platton.Select(p => p.m_Enemy.m_Globalid));
			Assert.True(Field<GameObject>(castle(0), "m_DefenderEffect").activeSelf);
			Assert.False(Field<GameObject>(castle(0), "m_BrokenEffect").activeSelf);
			Assert.True(Field<GameObject>(castle(3), "m_BrokenEffect").activeSelf);
			ToResult(1200, "1かいクリアする", "スコア1000いじょう", "1いになる");
		}

		[Fact]
		public void MagicalFiresMatchSwapsLettersByDragWithTheChangeSkillShowsATeammatesWordAndAWordThatIsNotOne()
		{
			var page = ToGame<MagicalFireSceneController>(MiniGameType.MagicalWord);
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			// my turn: the first quiz type's tap deals its letters: 2 letters, 1 change; the task names the word to change
			var typeItems = Field<FireQuestionTypeItemController[]>(Field<FireQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_Items");
			MissionTests.TapShown(typeItems[0]);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Assert.Equal("2", Field<UILabel>(typeItems[0], "m_LetterNumber").text);
			Until(() => Question(page.m_Define) != "", 10f);
			Assert.Equal("1回チェンジでちがう言葉をつくろう！\nミス→?", Question(page.m_Define));
			Assert.Equal("[ffffff]1[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			Assert.Equal("カ", letters[2].Data.Text);
			// my change skill: other letters in the river
			var skills = Field<SkillUI>(Field<MinigameHUDBase>(page.m_Define, "m_MinigameHUD"), "m_Skill");
			var skill = Field<SkillButton[]>(skills, "m_SkillButtons")[0];
			Until(() => skill.IsActive, 10f);
			Tap(skill);
			Tap(Field<UIButton>(Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup"), "m_ActiveBtn"));
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("チェンジ", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Until(() => letters[2].Data.Text == "ツ" && !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal(0, data().CurrentPlayer.State.SkillCounts[0]);
			Run(1);
			// ミ pressed by the finger and dragged onto ス, which lights up; let go there: the hand swapped, the change used up
			FireLetterController mi = letters[0], su = letters[1];
			Drag(mi, su, () => Assert.True(Field<UISprite>(su, "m_Effect").gameObject.activeSelf));
			Assert.Equal("スミ", letters.GetHandString());
			Assert.Equal("[ff502e]0[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			// sent as turn 1's swap of hand positions 1 and 2, echoed by the server without the turn
			Until(() => Printed.Contains("-> AnswerChosen index=102 userIndex=0"), 10f);
			Assert.Contains("<- ChoseAnswer(index=10102)", Printed);
			Run(1);
			Tap(Field<FireDecideButton>(page, "m_OKButton"));
			Until(() => data().Score == 100, 30f);
			Until(() => Field<UILabel>(Field<FireAnswerDisplayer>(page, "m_AnswerDisplay"), "m_Label").text == "ミカ", 10f);
			var team = Field<FireTeamController>(page, "m_TeamCtrl");
			Func<string> mark = () => Field<UISprite>(Field<FireAnswerMark>(Field<FireCharacterController[]>(team, "m_Characters")[team.CurrentAnswerer], "m_AnswerMark"), "m_Mark").spriteName;
			Until(() => mark() == "img_right", 10f);
			// Player 2's turn: the chain so far in the task, the teammate's swap and right word: the team's combo
			Until(() => data().AnswererIndex == 1, 30f);
			Until(() => Question(page.m_Define) == "1回チェンジでちがう言葉をつくろう！\nミス→ミカ→?", 10f);
			Until(() => data().Score == 200 && data().TeamCombo == 2, 60f);
			// my turn: the second type's three letters and two changes; OK at once: not a word, the answerer marked wrong
			Until(() => data().AvailableQuizTypes != null && data().AnswererIndex == 0 && !page.m_Define.Get_NowCommunication(), 60f);
			MissionTests.TapShown(typeItems[1]);
			Until(() => letters.GetHandString() == "カメラ" && Field<UILabel>(page, "m_ExchangeCount").text == "[ffffff]2[-]", 30f);
			Run(1);
			Tap(Field<FireDecideButton>(page, "m_OKButton"));
			Until(() => data().LastAnswerResult == Solnelix.Net.Services.AnsweringResult.Wrong && data().TeamTotalQuestion == 3, 30f);
			Until(() => mark() == "img_wrong", 10f);
			Assert.Equal(200, data().Score);
			ToResult(200, "1かいクリアする", "スコア100いじょう", "1いになる");
		}

		[Fact]
		public void MagicalFireResetTakesBackTheSwap()
		{
			var page = ToGame<MagicalFireSceneController>(MiniGameType.MagicalWord, MatchData("magicalfire", match => EndAfter((JArray)match["steps"], 4)));
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && Field<UILabel>(page, "m_ExchangeCount").text == "[ffffff]1[-]", 30f);
			Run(1);
			Drag(letters[0], letters[1]);
			Assert.Equal("スミ", letters.GetHandString());
			Assert.Equal("[ff502e]0[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			// the reset button (its -2 echoed): the hand as dealt and its change again
			Tap(Field<FireDecideButton>(page, "m_ResetButton"));
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Assert.Equal("[ffffff]1[-]", Field<UILabel>(page, "m_ExchangeCount").text);
			Assert.Contains("-> AnswerChosen index=-2 userIndex=0", Printed);
			MissionTests.TapShown(Field<FireDecideButton>(page, "m_OKButton"));
			Until(() => data().Score == 100, 30f);
			ToResult(200, "1かいクリアする", "スコア100いじょう", "1いになる");
		}

		[Fact]
		public void MagicalFiresHelpSkillMakesTheWordForMe()
		{
			var page = ToGame<MagicalFireSceneController>(MiniGameType.MagicalWord, MatchData("magicalfire", match =>
			{
				// my help: its broadcast, then the helper's (99) swap and submit; the word right after them
				var steps = (JArray)match["steps"];
				steps[3]["after"] = "AnswerChosenResult";
				((JObject)steps[3]).Remove("index");
				EndAfter(steps, 4);
				GiveSkill(steps, 102, 1, 3);
				OnMySkill(match, 3, new JObject { { "type", "AnswerChosen" }, { "index", 211 }, { "userIndex", 99 }, { "correct", 0 } },
					new JObject { { "type", "AnswerChosen" }, { "index", -1 }, { "userIndex", 99 }, { "correct", 1 } });
			}));
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			MissionTests.UseSkill(page.m_Define, 0);
			Until(() => Field<FireAutoCorrectEffect>(page, "m_AutoCorrectEffect").gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("ヘルプ", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Assert.Equal(SkillEffectType.WORD_Help, page.LastSkillEffect);
			// the helper's swap shows; my buttons stay off while it works
			Until(() => letters.GetHandString() == "ミカ", 10f);
			Assert.False(Field<BoxCollider>(Field<FireDecideButton>(page, "m_OKButton"), "m_BoxCollider").enabled);
			Until(() => data().Score == 100 && data().LastAnswerResult == Solnelix.Net.Services.AnsweringResult.Right, 30f);
			ToResult(200, "1かいクリアする", "スコア100いじょう", "1いになる");
		}

		[Fact]
		public void MagicalFiresFourRightWordsInARowArePerfectWithTheCombo()
		{
			var page = ToGame<MagicalFireSceneController>(MiniGameType.MagicalWord, MatchData("magicalfire", match =>
			{
				// my word right at once, then the three others' turns on the same quiz type, each right: the team's combo grows to 4
				var steps = (JArray)match["steps"];
				JToken quiz = steps[4], submit = steps[6], result = steps[7];
				EndAfter(steps, 4);
				for (int k = 1; k < 4; k++)
				{
					var next = quiz.DeepClone();
					next["send"][0]["json"]["turn_user_index"] = k;
					next["send"][0]["json"]["turnCount"] = k + 1;
					var chosen = submit.DeepClone();
					chosen["after"] = "ShowQuizResult";
					chosen["send"][0]["userIndex"] = k;
					var right = result.DeepClone();
					right["send"][0]["json"]["game_state"]["team_combo"] = k + 1;
					right["send"][0]["json"]["game_state"]["score"] = 100 * (k + 1);
					foreach (var step in new[] { next, chosen, right }) steps.Insert(steps.Count - 1, step);
				}
			}));
			Func<Solnelix.MiniGames.MagicalFireData> data = () => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			Run(1);
			Tap(Field<FireDecideButton>(page, "m_OKButton"));
			Until(() => data().Score == 400 && data().TeamTotalQuestion == 4, 60f);
			var perfect = Field<FirePerfectEffect>(page, "m_PerfectEffect");
			Until(() => perfect.gameObject.activeSelf && Field<UILabel>(perfect, "m_ComboLabel").text == "4", 10f);
			Assert.Equal(4, data().TeamCombo);
			ToResult(200, "1かいクリアする", "スコア100いじょう", "1いになる");
		}

		[Fact]
		public void TruckRunnersMatchTakesAChoiceATypedWordAndSeveralChoicesWithTheEraseSkill()
		{
			var page = ToGame<TruckQuizController>(MiniGameType.TruckRunner);
			var types = Field<System.Collections.Generic.List<TruckQuestionTypeItemController>>(Field<TruckQuestionTypeSelectController>(page, "m_QuestionTypeDisplay"), "m_TypeItems");
			var shield = Field<GameObject>(page, "m_Shield");
			Func<bool> ready = () => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication() && !shield.activeSelf;
			Action<StoneButton> tap = button => { Tap(button); Until(() => !page.m_Define.Get_NowCommunication() && !shield.activeSelf, 10f); Run(1); };
			// my turn: the first type's one-choice question; my erase skill breaks the third stone, my tap on 東京 is right
			Until(ready, 60f);
			MissionTests.TapShown(types[0]);
			var one = Field<TruckOneChoiceController>(page, "m_OneChoice");
			Until(() => page.GetCurrentActiveSelection() == 4 && !shield.activeSelf, 30f);
			Run(1);
			var stones = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(one, "m_Items");
			var skills = Field<SkillUI>(Field<MinigameHUDBase>(page.m_Define, "m_MinigameHUD"), "m_Skill");
			Tap(Field<SkillButton[]>(skills, "m_SkillButtons")[0]);
			Tap(Field<UIButton>(Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup"), "m_ActiveBtn"));
			Until(() => Find<SkillCutInController>() != null && page.GetCurrentActiveSelection() == 3, 10f);
			Assert.Equal("イレース", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			Assert.False(stones[2].gameObject.activeSelf);
			Until(() => !page.m_Define.Get_NowCommunication(), 10f);
			Assert.Equal("東京", Field<UILabel>(stones[1], "m_Label").text);
			Tap(Field<StoneButton>(stones[1], "m_StoneButton"));
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal("img_right", Field<UISprite>(stones[1], "m_AnswerResult").spriteName);
			Assert.Equal(2f, page.RailSpeed);
			// my turn: the word ふ○さ○ typed from four letters: か, taken back, じ, ん, then OK
			Until(ready, 30f);
			MissionTests.TapShown(types[1]);
			var word = Field<TruckInputWordController>(page, "m_InputWord");
			Until(() => page.GetCurrentActiveSelection() == 4 && !shield.activeSelf, 30f);
			Run(1);
			var letters = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(word, "m_Items");
			var boxes = Field<System.Collections.Generic.List<WordItemScript>>(word, "m_WordItemList");
			Func<string[]> shown = () => boxes.Select(b => b.m_Label.text).ToArray();
			Assert.Equal(new[] { "ん", "じ", "か", "い" }, letters.Select(l => Field<UILabel>(l, "m_Label").text));
			tap(Field<StoneButton>(letters[2], "m_StoneButton"));
			Assert.Equal(new[] { "ふ", "[99ff00]か[-]", "さ", "" }, shown());
			tap(Field<StoneButton>(word, "m_DeleteBtn"));
			Assert.Equal(new[] { "ふ", "", "さ", "" }, shown());
			tap(Field<StoneButton>(letters[1], "m_StoneButton"));
			tap(Field<StoneButton>(letters[0], "m_StoneButton"));
			Assert.Equal(new[] { "ふ", "[99ff00]じ[-]", "さ", "[99ff00]ん[-]" }, shown());
			Tap(Field<StoneButton>(word, "m_OkBtn"));
			Until(() => page.m_RecvData.Distance == 300f, 30f);
			Assert.Equal("ふじさん", Field<UILabel>(page.answerDisplayController, "m_CorrectAnswer").text);
			// each tap sent with its turn (3) in the ten-thousands, the delete and the submit negated
			var picks = new[] { 30002, -30002, 30001, 30000, -30001 }.Select(i => Printed.IndexOf("<- ChoseAnswer(index=" + i + ")")).ToArray();
			Assert.DoesNotContain(-1, picks);
			Assert.Equal(picks.OrderBy(i => i), picks);
			// Player 2's turn: a wrong pick slows the truck, the right choice shown
			Until(() => page.m_RecvData.Distance == 370f, 60f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Wrong, page.m_RecvData.LastAnswerResult);
			Until(() => Field<UILabel>(page.answerDisplayController, "m_CorrectAnswer").text == "静岡", 10f);
			Assert.Equal(1f, page.RailSpeed);
			// my turn: several choices; each right pick marked, the second ends the question
			Until(ready, 60f);
			MissionTests.TapShown(types[2]);
			var multi = Field<TruckMultiChoiceController>(page, "m_MultiChoice");
			Until(() => page.GetCurrentActiveSelection() == 4 && !shield.activeSelf, 30f);
			Run(1);
			var items = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(multi, "m_Items");
			Assert.Equal("2", Field<UILabel>(multi, "m_CountRemainLabel").text);
			tap(Field<StoneButton>(items[1], "m_StoneButton"));
			Assert.Equal("img_right", Field<UISprite>(items[1], "m_AnswerResult").spriteName);
			Tap(Field<StoneButton>(items[3], "m_StoneButton"));
			Until(() => page.m_RecvData.Distance == 520f, 30f);
			Assert.Equal(new[] { 1, 3 }, page.m_RecvData.SelectedAnswers);
			Assert.Equal("織田信長と武田信玄", Field<UILabel>(page.answerDisplayController, "m_DescriptMultiChoice").text);
			ToResult(520, "1かいクリアする", "スコア500いじょう", "1いになる");
		}

		[Fact]
		public void TruckRunnersAutoCorrectSkillAnswersForTheTeam()
		{
			var page = ToGame<TruckQuizController>(MiniGameType.TruckRunner, MatchData("truckrunner", match =>
			{
				// my auto-correct: its broadcast, then the helper's (99) right pick; no pick of mine
				var steps = (JArray)match["steps"];
				steps.RemoveAt(3);
				EndAfter(steps, 4);
				GiveSkill(steps, 202, 1, 3);
				OnMySkill(match, 3, new JObject { { "type", "AnswerChosen" }, { "index", 1 }, { "userIndex", 99 }, { "correct", 1 } });
			}));
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 0);
			Until(() => page.GetCurrentActiveSelection() == 4, 30f);
			Run(1);
			MissionTests.UseSkill(page.m_Define, 0);
			var effect = Field<TruckAutoCorrectEffect>(page, "m_AutoCorrectEffect");
			Until(() => effect.gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("オートコレクト", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var items = Field<System.Collections.Generic.List<TruckBaseChoiceItemController>>(Field<TruckOneChoiceController>(page, "m_OneChoice"), "m_Items");
			Until(() => Field<UISprite>(items[1], "m_AnswerResult").enabled, 10f);
			Assert.Equal("img_right", Field<UISprite>(items[1], "m_AnswerResult").spriteName);
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			Assert.Equal(0, page.m_RecvData.CurrentPlayer.State.SkillCounts[0]);
			ToResult(520, "1かいクリアする", "スコア500いじょう", "1いになる");
		}

		[Fact]
		public void ChainSlotsMatchStopsMyReelsWithTheEraseSkillAndTheTeamsChainsScoreWithTheCombo()
		{
			var page = ToGame<SlotQuizController>(MiniGameType.ChainSlot);
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			// my turn: the second quiz type's tap; I hold the first and third reels
			ChooseQuiz(page, 1);
			var reels = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls");
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			Assert.Equal(new[] { true, false, true, false }, reels.Select(r => r.IsMyHandle));
			// my erase skill takes the fourth item (秋) off my first reel; one use left
			var skills = Field<SkillUI>(Field<MinigameHUDBase>(page.m_Define, "m_MinigameHUD"), "m_Skill");
			var skill = Field<SkillButton[]>(skills, "m_SkillButtons")[0];
			Until(() => skill.IsActive, 10f);
			Assert.Equal("2", Field<UILabel>(skill, "m_RemainLabel").text);
			Tap(skill);
			Tap(Field<UIButton>(Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup"), "m_ActiveBtn"));
			Until(() => Find<SkillCutInController>() != null, 10f);
			Assert.Equal("イレース", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var items = Field<System.Collections.Generic.List<SlotReelItemController>>(reels[0], "m_Items");
			Until(() => !items[3].IsUse() && !page.Shield.activeSelf, 10f);
			Assert.Equal("1", Field<UILabel>(skill, "m_RemainLabel").text);
			// the reel's down button rolls it one item on; the items shrink with their distance from the centre
			Tap(Field<GameObject[]>(reels[0], "m_Buttons")[1]);
			Run(1);
			Assert.Equal(new[] { 0.8f, 1f, 0.8f, 0.65f }, items.Select(it => it.transform.localScale.x));
			// a tap on 春 stops my first reel there (the server echoes it); the others' reels stop on their picks
			Tap(items[1]);
			Until(() => data().SelectedAnswers[0] == 1 && reels[0].GetCurrentSelected() == 1, 10f);
			Assert.Contains("-> AnswerChosen index=1 userIndex=0 correct=3", Printed);
			Until(() => reels[1].GetCurrentSelected() == 1 && reels[3].GetCurrentSelected() == 2, 10f);
			Run(2);
			// my third reel stopped on 秋: 春夏秋冬, every reel right, the team's chain scores
			Tap(Field<System.Collections.Generic.List<SlotReelItemController>>(reels[2], "m_Items")[0]);
			Until(() => data().Score == 40, 30f);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, data().LastAnswerResult);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Until(() => marks.All(m => m.spriteName == "img_right"), 10f);
			Until(() => Field<UILabel>(Field<MinigameAnswerDisplayController>(page, "m_AnswerDisplay"), "m_CorrectAnswer").text == "春夏秋冬", 10f);
			// Player 2's turn: the teammates' reels, all right: the team's second right in a row shows its combo
			Until(() => data().Score == 80, 60f);
			Assert.Equal(2, data().TeamCombo);
			var result = Field<AnswerResultDisplayController>(page, "m_AnswerResult");
			Until(() => Field<UILabel>(result, "m_ComboLabel").text == "2", 10f);
			Assert.True(Field<GameObject>(result, "m_Combo").activeSelf);
			ToResult(80, "1かいクリアする", "スコア50いじょう", "1いになる");
		}

		[Fact]
		public void ChainSlotsReelStoppedAgainIsLetGoAndAWrongReelIsMarked()
		{
			var page = ToGame<SlotQuizController>(MiniGameType.ChainSlot, MatchData("chainslot", match =>
			{
				// the question ends on my third reel's stop on 春 (reel 2, item 2): 春夏春冬 against 春夏秋冬, the third reel wrong
				var steps = (JArray)match["steps"];
				var result = steps[4];
				result["index"] = 202;
				result["send"][0]["correct"] = 0;
				var state = result["send"][0]["json"]["game_state"];
				state["team_combo"] = 0;
				state["score"] = 30;
				state["selected_answers"] = new JArray(1, 1, 2, 2);
				state["result_per_reel"] = new JArray(true, true, false, true);
				EndAfter(steps, 5);
			}));
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 1);
			var reels = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls");
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			// a tap on my first reel's third item stops it there, a second tap on it lets it go
			var items = Field<System.Collections.Generic.List<SlotReelItemController>>(reels[0], "m_Items");
			Tap(items[2]);
			Until(() => data().SelectedAnswers[0] == 2, 10f);
			Run(2);
			Tap(items[2]);
			Until(() => data().SelectedAnswers[0] == -1 && reels[0].GetCurrentSelected() == -1, 10f);
			Run(2);
			Tap(items[1]);
			Until(() => reels[0].GetCurrentSelected() == 1 && reels[1].GetCurrentSelected() == 1 && reels[3].GetCurrentSelected() == 2, 10f);
			Run(2);
			Tap(Field<System.Collections.Generic.List<SlotReelItemController>>(reels[2], "m_Items")[2]);
			Until(() => data().Score == 30, 30f);
			Assert.Equal(new[] { true, true, false, true }, data().ResultPerReel);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Until(() => marks[2].spriteName == "img_wrong", 10f);
			Assert.Equal(new[] { "img_right", "img_right", "img_wrong", "img_right" }, marks.Select(m => m.spriteName));
			ToResult(80, "1かいクリアする", "スコア50いじょう", "1いになる");
		}

		[Fact]
		public void ChainSlotsAutoCorrectSkillStopsAReelOnItsRightItem()
		{
			var page = ToGame<SlotQuizController>(MiniGameType.ChainSlot, MatchData("chainslot", match =>
			{
				// my auto-correct: its broadcast, then the helper's (99) stop of reel 4 on its right item (冬, the third); then the time is up
				var steps = (JArray)match["steps"];
				EndAfter(steps, 3);
				steps.Last["after"] = "AnswerChosenResult";
				GiveSkill(steps, 302, 1, 3);
				OnMySkill(match, 3, new JObject { { "type", "AnswerChosen" }, { "index", 302 }, { "userIndex", 99 }, { "correct", 3 } });
			}));
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			ChooseQuiz(page, 1);
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			MissionTests.UseSkill(page.m_Define, 0);
			var effect = Field<SlotAutoCorrectEffect>(page, "m_AutoCorrectEffect");
			Until(() => effect.gameObject.activeSelf && Find<SkillCutInController>() != null, 10f);
			Assert.Equal("オートコレクト", Field<UILabel>(Find<SkillCutInController>(), "m_SkillName").text);
			var reel = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls")[3];
			Until(() => reel.GetCurrentSelected() == 2, 10f);
			Assert.Equal(2, data().SelectedAnswers[3]);
			var marks = Field<UISprite[]>(Field<SlotSelectionController>(page, "m_SelectionCtrl"), "m_AnswerResultMarks");
			Until(() => marks[3].spriteName == "img_right", 10f);
			Assert.Equal(0, data().CurrentPlayer.State.SkillCounts[0]);
			ToResult(80, "1かいクリアする", "スコア50いじょう", "1いになる");
		}
	}
}
