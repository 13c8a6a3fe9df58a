using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	// The Daifugo card game from the mission screen's matching, against a match the test writes for the realtime stand-in
	public class DaifugoTests : Play
	{
		static readonly JObject Shipped = JObject.Parse(File.ReadAllText(Path.Combine(Player.Boot.DefaultDataDir, "realtime", "daifugo.json")));

		// the shipped game state with the test's changes (arrays replaced whole)
		static JObject State(object changes = null)
		{
			var s = (JObject)Shipped["steps"][0]["send"][0]["json"]["game_state"].DeepClone();
			if (changes != null) s.Merge(JObject.FromObject(changes), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			return s;
		}

		static JArray Hp(params int[] hp)
		{
			return new JArray(hp.Select(h => new JObject { ["avatar_status"] = 0, ["max_hp"] = 100, ["current_hp"] = h, ["remain_skill_counts"] = new JArray(), ["skill_state"] = new JArray() }));
		}

		// a hand of 14 places: "S3", "D10", "HK", "C2" (spades, diamonds, hearts, clovers), "X" a joker; the rest empty
		static JArray Hand(int player, params string[] cards)
		{
			var hand = new JArray();
			for (int i = 0; i < 14; i++)
			{
				if (i >= cards.Length) { hand.Add(new JObject { ["player"] = -1, ["type"] = -1, ["isUse"] = true, ["number"] = -1, ["index"] = i }); continue; }
				var c = cards[i];
				int type = c == "X" ? 0 : "JSDHC".IndexOf(c[0]);
				int number = c == "X" ? 13 : Array.IndexOf(new[] { "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A", "2" }, c.Substring(1));
				hand.Add(new JObject { ["player"] = player, ["type"] = type, ["isUse"] = false, ["number"] = number, ["index"] = i });
			}
			return hand;
		}

		static JObject Step(string after, string type, JObject message)
		{
			message["type"] = type;
			return new JObject { ["after"] = after, ["send"] = new JArray(message) };
		}

		// the deal with the four hands, the first turn's player and the game state
		static JObject Deal(JArray[] hands, int turnUser, JObject state)
		{
			return Step("ClientReady", "ShowQuizType", new JObject { ["json"] = new JObject { ["quiz_attributes"] = new JArray(), ["turn_user_index"] = turnUser, ["turnCount"] = 0, ["deck"] = new JArray(hands), ["game_state"] = state } });
		}

		static JObject Turn(int user, int count, JObject state)
		{
			return Step("SendStateReady", "ShowQuiz", new JObject { ["json"] = new JObject { ["turn_user_index"] = user, ["quiz_index"] = 0, ["turnCount"] = count, ["game_state"] = state } });
		}

		// a player's play as the server broadcasts it (the hand's places, none for a pass), after the client's call
		static JObject Plays(string after, int user, JObject state, params int[] places)
		{
			var w = Enumerable.Range(0, 4).Select(i => i < places.Length ? places[i] : (i == 0 ? 99 : -1)).ToArray();
			return Step(after, "BroadcastChooseCard", new JObject { ["userIndex"] = user, ["work1"] = w[0], ["work2"] = w[1], ["work3"] = w[2], ["work4"] = w[3], ["flg"] = 0, ["json"] = new JObject { ["game_state"] = state } });
		}

		// a data folder whose Daifugo match is the game start (the shipped one unless given) and the given steps
		string MatchData(params JObject[] steps)
		{
			var dir = DataCopy();
			var match = (JObject)Shipped.DeepClone();
			match["steps"] = new JArray((steps[0]["after"].ToString() == "JoinRoom" ? new JObject[0] : new[] { (JObject)match["steps"][0] }).Concat(steps));
			File.WriteAllText(Path.Combine(dir, "realtime", "daifugo.json"), match.ToString());
			return dir;
		}

		static string[] Sprites(CardDesk desk, int player)
		{
			return desk.m_PlayerCards[player].Where(c => c.m_Card.Player == player).Select(c => Field<UISprite>(c, "m_CardSprite").spriteName).ToArray();
		}

		// the deal: the own cards turn face up (each face named from its suit and number), the others' cards go to their
		// places, and the round's cut-in shows the server's round
		[Fact]
		public void TheDealShowsTheOwnHandFaceUpAndTheRound()
		{
			var hands = new[] { Hand(0, "S3", "D7", "HK", "X"), Hand(1, "S6", "H6", "C6"), Hand(2, "D4", "C9"), Hand(3, "H5", "DA", "SQ") };
			var page = MissionTests.StartMatch(MatchData(Deal(hands, 1, State(new { round = 2, playerCardCount = new[] { 4, 3, 2, 3 } }))));
			var desk = page.m_Desk;
			Until(() => Sprites(desk, 0).Length == 4 && Sprites(desk, 0)[3] != "", 60f);
			Assert.Equal(new[] { "mgm_dfg_card_spades_3", "mgm_dfg_card_diamonds_7", "mgm_dfg_card_hearts_k", "mgm_dfg_card_joker" }, Sprites(desk, 0));
			Assert.Equal(new[] { 3, 2, 3 }, new[] { 1, 2, 3 }.Select(p => desk.m_PlayerCards[p].Count(c => c.m_Card.Player == p)).ToArray());
			Until(() => Field<UISprite>(Field<RoundCutinAnimController>(page.m_Define, "m_RoundAnim"), "m_RoundNumber").spriteName == "mgm_dfg_txt_2", 10f);
		}

		// a single: player 2 leads a nine; on the own turn the three and the seven are refused (grey, not tappable), the king
		// is tapped and sent, and the desk takes it
		[Fact]
		public void ASingleBeatsTheDeskAndLowerCardsAreRefused()
		{
			var hands = new[] { Hand(0, "S3", "D7", "HK"), Hand(1, "C9", "S6"), Hand(2, "D4", "C10"), Hand(3, "H5", "DA") };
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State(new { playerCardCount = new[] { 3, 2, 2, 2 } })),
				Turn(1, 1, State()),
				Plays("SendStateReady", 1, State(new { playerCardCount = new[] { 3, 1, 2, 2 }, starterPlayer = 1 }), 0),
				Turn(0, 2, State(new { playerCardCount = new[] { 3, 1, 2, 2 }, starterPlayer = 1 })),
				Plays("ChooseCard", 0, State(new { playerCardCount = new[] { 2, 1, 2, 2 }, starterPlayer = 0 }), 2)));
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => hand.Count == 14 && hand[2].m_Card.IsUse, 60f);
			Assert.Equal(CardNumber.C9, page.m_Desk.OnDeskCards.Number);
			Assert.False(Player.Program.Tap(hand[0].gameObject) || Player.Program.Tap(hand[1].gameObject));
			Assert.Equal(Color.gray, Field<UISprite>(hand[0], "m_CardSprite").color);
			Assert.Equal("キミの番だ！", Field<UILabel>(page.m_TurnManager.m_TurnPlate, "m_NameLabel").text);
			Tap(hand[2]);
			Tap(Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn"));
			Until(() => page.m_Desk.OnDeskCards.GlobalID == 0);
			Assert.Contains("<- ChooseCard(work1=20002, work2=-1, work3=-1, work4=-1)", Printed);
			Assert.Equal(CardNumber.CK, page.m_Desk.OnDeskCards.Number);
			Assert.Equal(1, page.m_Desk.OnDeskCards.Pair);
		}

		static bool[] Usable(System.Collections.Generic.List<CardBase> hand, int count)
		{
			return hand.Take(count).Select(c => c.m_Card.IsUse).ToArray();
		}

		// a pair: player 2 leads two sixes; of the own hand only the two nines can answer them; both tapped and sent
		[Fact]
		public void APairAnswersAPairOfLowerCards()
		{
			var hands = new[] { Hand(0, "S3", "D9", "H9", "CK"), Hand(1, "S6", "H6", "C5"), Hand(2, "D4", "C10"), Hand(3, "H5", "DA") };
			var played = State(new { playerCardCount = new[] { 4, 1, 2, 2 }, starterPlayer = 1 });
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State()), Turn(1, 1, State()), Plays("SendStateReady", 1, played, 0, 1), Turn(0, 2, played),
				Plays("ChooseCard", 0, State(new { playerCardCount = new[] { 2, 1, 2, 2 }, starterPlayer = 0 }), 1, 2)));
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => hand.Count == 14 && hand[1].m_Card.IsUse, 60f);
			Assert.Equal(new[] { false, true, true, false }, Usable(hand, 4));
			var decide = Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn");
			Tap(hand[1]);
			Assert.True(Field<bool>(decide, "m_IsPassMode"));
			Tap(hand[2]);
			Assert.False(Field<bool>(decide, "m_IsPassMode"));
			Tap(decide);
			Until(() => page.m_Desk.OnDeskCards.GlobalID == 0);
			Assert.Contains("<- ChooseCard(work1=20001, work2=2, work3=-1, work4=-1)", Printed);
			Assert.Equal(new object[] { 2, CardNumber.C9 }, new object[] { page.m_Desk.OnDeskCards.Pair, page.m_Desk.OnDeskCards.Number });
		}

		// stairs: leading, the five of spades is tapped: only the six of spades goes on with it, then the seven; the three
		// are sent and the desk holds stairs up to the seven of spades
		[Fact]
		public void StairsOfOneSuitAreBuiltCardByCard()
		{
			var hands = new[] { Hand(0, "S5", "S6", "S7", "D9", "H6"), Hand(1, "S3", "H3"), Hand(2, "D4", "C10"), Hand(3, "H5", "DA") };
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 0, State()), Turn(0, 1, State()),
				Plays("ChooseCard", 0, State(new { playerCardCount = new[] { 2, 2, 2, 2 }, starterPlayer = 0, special_Stairs = true }), 0, 1, 2)));
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => hand.Count == 14 && hand[4].m_Card.IsUse, 60f);
			Tap(hand[0]);
			Assert.Equal(new[] { true, true, false, false, false }, Usable(hand, 5));
			Tap(hand[1]);
			Assert.Equal(SelectState.STAIRS, page.m_Desk.SelectStairs(page.m_TurnManager.m_SelectedCards));
			Assert.Equal(new[] { true, true, true, false, false }, Usable(hand, 5));
			Tap(hand[2]);
			Tap(Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn"));
			Until(() => page.m_Desk.OnDeskCards.GlobalID == 0);
			Assert.Contains("<- ChooseCard(work1=10000, work2=1, work3=2, work4=-1)", Printed);
			Assert.Equal(new object[] { 3, CardType.Spades, CardNumber.C7 }, new object[] { page.m_Desk.OnDeskCards.Pair, page.m_Desk.OnDeskCards.Type, page.m_Desk.OnDeskCards.Number });
		}

		// passing: player 3 passes on player 2's nine (its balloon says so); the own hand has nothing above it, the pass
		// notice shows, and the button passes
		[Fact]
		public void PassingWhenNothingBeatsTheDesk()
		{
			var hands = new[] { Hand(0, "S3", "D7"), Hand(1, "C9", "S6"), Hand(2, "D4", "C5"), Hand(3, "H5", "DA") };
			var played = State(new { playerCardCount = new[] { 2, 1, 2, 2 }, starterPlayer = 1 });
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State()), Turn(1, 1, State()), Plays("SendStateReady", 1, played, 0),
				Turn(2, 2, played), Plays("SendStateReady", 2, played), Turn(0, 3, played), Plays("ChooseCard", 0, played)));
			var passer = Field<DaifugoCharacterController>(page, "m_CharaCtrl").GetOpponent(1);
			Until(() => Field<UILabel>(passer, "m_ThinkLabel").text == "パス！", 60f);
			Until(() => !page.m_TurnManager.m_IsUse, 30f);
			Assert.True(Field<GameObject>(page.m_Desk.m_EffectCtrl, "m_Pass").activeSelf);
			Assert.Equal(new[] { false, false }, Usable(page.m_Desk.m_PlayerCards[0], 2));
			var decide = Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn");
			Assert.True(Field<bool>(decide, "m_IsPassMode"));
			Tap(decide);
			Until(() => Printed.Contains("<- ChooseCard(work1=30099, work2=-1, work3=-1, work4=-1)"));
			Until(() => Printed.Contains("BroadcastChooseCardResult"));
			Assert.Equal(CardNumber.C9, page.m_Desk.OnDeskCards.Number);
		}

		// a revolution: four sixes turn the order; the revolution's effect and warning show, and now the four fours beat
		// the sixes while the king does not
		[Fact]
		public void FourOfAKindStartsARevolution()
		{
			var hands = new[] { Hand(0, "S4", "H4", "D4", "C4", "SK"), Hand(1, "S6", "H6", "D6", "C6", "S9"), Hand(2, "D5", "C10"), Hand(3, "H5", "DA") };
			var revolution = State(new { playerCardCount = new[] { 5, 1, 2, 2 }, starterPlayer = 1, special_Evolution = true });
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State()), Turn(1, 1, State()), Plays("SendStateReady", 1, revolution, 0, 1, 2, 3), Turn(0, 2, revolution)));
			var effects = page.m_Desk.m_EffectCtrl;
			Until(() => Field<DaifugoEvolEffect>(effects, "m_EvolEffect").gameObject.activeSelf, 60f);
			Until(() => Field<GameObject>(Field<EvolutionWarningEffect>(effects, "m_EvolWarning"), "m_Evolution").activeSelf);
			Assert.True(page.m_Desk.IsNumBack());
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => hand[0].m_Card.IsUse, 30f);
			Assert.Equal(new[] { true, true, true, true, false }, Usable(hand, 5));
		}

		// the shipped game start with the game state and the players' skills (by their global index)
		static JObject Start(JObject state, params (int player, int id, int effect)[] skills)
		{
			var start = (JObject)Shipped["steps"][0].DeepClone();
			var json = start["send"][0]["json"];
			json["game_state"] = state;
			foreach (var k in skills)
			{
				((JArray)json["game_info"]["players"][k.player]["skills"]).Add(new JObject { ["id"] = k.id, ["usage"] = 1, ["effect_type"] = k.effect, ["effect_param_a"] = 1 });
				state["players"][k.player]["remain_skill_counts"] = new JArray(1);
			}
			return start;
		}

		static JObject SkillUsed(string after, int user, JObject state)
		{
			return Step(after, "BroadcastSkill", new JObject { ["skillId"] = 0, ["userIndex"] = user, ["json"] = new JObject { ["game_state"] = state } });
		}

		// skills: player 3's tie to the hearts shows its cut-in and the tie's hearts, and leaves only hearts to play on its
		// five; then the own recovery is used (its button, the description's use button), its cut-in shows and the gauge fills 70 -> 100
		[Fact]
		public void SkillsShowTheirCutInsAndTakeEffect()
		{
			var hurt = State(new { players = Hp(70, 100, 100, 100) });
			var tied = State(new { players = Hp(70, 100, 100, 100), special_Type = (int)CardType.Hearts });
			var played = State(new { players = Hp(70, 100, 100, 100), special_Type = (int)CardType.Hearts, starterPlayer = 2 });
			var hands = new[] { Hand(0, "S3", "H7", "D9"), Hand(1, "C9", "S6"), Hand(2, "H5", "C5"), Hand(3, "H4", "DA") };
			var data = MatchData(
				Start(hurt, (0, 3, 407), (2, 4, 406)), Deal(hands, 2, hurt), Turn(2, 1, hurt),
				SkillUsed("SendStateReady", 2, tied), Plays("SendStateReady", 2, played, 0), Turn(0, 2, played),
				SkillUsed("UseSkill", 0, State(new { players = Hp(100, 100, 100, 100), special_Type = (int)CardType.Hearts, starterPlayer = 2 })));
			var page = MissionTests.StartMatch(data);
			var cutIns = Field<GameObject>(Field<SkillUI>(Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill"), "m_CutInBase");
			Func<string> shown = () => string.Join(",", cutIns.GetComponentsInChildren<SkillCutInController>().Select(c => Field<UILabel>(c, "m_PlayerName").text + " " + Field<UILabel>(c, "m_SkillName").text));
			Until(() => shown() == "Player 3 しばり", 60f);
			var marks = Field<UISprite[]>(page.m_Desk.m_EffectCtrl, "m_Mark");
			Until(() => Field<GameObject>(page.m_Desk.m_EffectCtrl, "m_TiedMark").activeSelf && marks.All(m => m.spriteName == "heart"));
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => page.m_RecvData.IsCurrentPlayersTurn && hand.Any(c => c.m_Card.Player == 0 && c.m_Card.IsUse), 30f);
			Assert.Equal(new[] { false, true, false }, Usable(hand, 3));
			var gauge = page.m_Define.m_PlayerStatus[0].m_HPGauge;
			Assert.Equal(70, gauge.GetHp());
			MissionTests.UseSkill(page.m_Define, 0);
			Until(() => shown().EndsWith("Player 1 ライフアップ"));
			Assert.Contains("<- UseSkill(skillIndex=0)", Printed);
			Until(() => gauge.GetHp() == 100 && gauge.EndDraw());
		}

		static JObject RoundEnd(JObject state)
		{
			return Step("SendStateReady", "QuizResult", new JObject { ["correct"] = 1, ["json"] = new JObject { ["game_state"] = state, ["correct_answers"] = new JArray(), ["comment"] = "", ["drop_items"] = new JArray() } });
		}

		// HP and bonuses: the own two clears the desk and the bonus for clearing it shows on the own holder; with the last
		// card gone the round ends and the three others lose HP, their gauges going down to what the server says
		[Fact]
		public void ClearingTheDeskGivesABonusAndTheRoundsLosersLoseHp()
		{
			var hands = new[] { Hand(0, "C2"), Hand(1, "C9", "S6"), Hand(2, "D4", "C5"), Hand(3, "H5", "DA") };
			var played = State(new { playerCardCount = new[] { 1, 1, 2, 2 }, starterPlayer = 1 });
			var cleared = State(new { playerCardCount = new[] { 0, 1, 2, 2 }, starterPlayer = 0, bornusDamage = new[] { 2, 0, 0, 0 } });
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State()), Turn(1, 1, State()), Plays("SendStateReady", 1, played, 0), Turn(0, 2, played), Plays("ChooseCard", 0, cleared, 0),
				RoundEnd(State(new { players = Hp(100, 80, 60, 60), playerCardCount = new[] { 0, 1, 2, 2 }, starterPlayer = 0, bornusDamage = new[] { 2, 0, 0, 0 } }))));
			var hand = page.m_Desk.m_PlayerCards[0];
			Until(() => hand.Count == 14 && hand[0].m_Card.IsUse, 60f);
			Tap(hand[0]);
			Tap(Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn"));
			var bonus = Field<DaifugoBonusController>(page.m_Desk, "m_BonusCtrl");
			Until(() => Field<UILabel[]>(bonus, "m_PointLabel")[0].text == "2");
			Assert.Equal(0.2f, Field<UIProgressBar[]>(bonus, "m_ProgressBar")[0].value, 3);
			var gauges = page.m_Define.m_PlayerStatus.Select(p => p.m_HPGauge).ToArray();
			Until(() => gauges[1].GetHp() == 80 && gauges.All(g => g.EndDraw()), 30f);
			Assert.Equal(new[] { 100, 80, 60, 60 }, gauges.Select(g => g.GetHp()).ToArray());
		}

		// the round's result: player 2 plays its last card and wins the round, its name shows on the result with the round,
		// the battle cut-in shows its bonus and the losers' balloons; then the server's time up ends the game
		[Fact]
		public void TheRoundsWinnerIsShownAndTimeUpEndsTheGame()
		{
			var hands = new[] { Hand(0, "S3", "D7"), Hand(1, "C9"), Hand(2, "D4", "C5"), Hand(3, "H5", "DA") };
			var won = State(new { playerCardCount = new[] { 2, 0, 2, 2 }, starterPlayer = 1, bornusDamage = new[] { 0, 3, 0, 0 } });
			var end = State(new { players = Hp(70, 100, 70, 70), playerCardCount = new[] { 2, 0, 2, 2 }, bornusDamage = new[] { 0, 3, 0, 0 } });
			var page = MissionTests.StartMatch(MatchData(
				Deal(hands, 1, State()), Turn(1, 1, State()), Plays("SendStateReady", 1, won, 0), RoundEnd(end),
				Step("SendStateReady", "Timeup", new JObject { ["json"] = new JObject { ["game_state"] = end } })));
			var result = Field<DaifugoResultController>(page, "m_ResultCtrl");
			Until(() => Field<UILabel>(result, "m_PlayerName").text == "Player 2", 60f);
			Assert.Equal("mgm_dfg_txt_1", Field<UISprite>(result, "m_RoundNumber").spriteName);
			var battle = Field<DaifugoCutInController>(page, "m_BattleCtrl");
			Until(() => battle.gameObject.activeSelf);
			Assert.Equal("3", Field<UILabel>(battle, "m_BonusCount").text);
			// each loser's balloons: one for each card left and three for the bonus
			Assert.Equal(new[] { 5, 5, 5 }, Field<DaifugoCutInAvatar[]>(battle, "m_LoseAvatar").Take(3).Select(l => Field<GameObject>(l, "m_BalloonPos").GetComponentsInChildren<BombBalloon>(true).Length).ToArray());
			Assert.Equal(new[] { 0, 2, 3 }, page.m_TurnManager.LastResult.LoseIndex);
			Until(() => Field<bool>(page, "m_Gameover"), 30f);
			Assert.Contains("-> Timeup", Printed);
		}

		// the own turn after player 2's lead of the given cards (places in its hand), the own hand holding one joker
		DaifugoSceneController OwnTurnAfter(JArray ownHand, JArray secondHand, params int[] lead)
		{
			var start = State(new { jokerCardCount = new[] { 1, 0, 0, 0 } });
			var played = State(new { jokerCardCount = new[] { 1, 0, 0, 0 }, starterPlayer = 1 });
			var hands = new[] { ownHand, secondHand, Hand(2, "D4", "C5"), Hand(3, "H5", "DA") };
			var page = MissionTests.StartMatch(MatchData(lead.Length == 0
				? new[] { Deal(hands, 0, start), Turn(0, 1, start) }
				: new[] { Deal(hands, 1, start), Turn(1, 1, start), Plays("SendStateReady", 1, played, lead), Turn(0, 2, played) }));
			Until(() => page.m_Desk.m_PlayerCards[0].Count == 14 && page.m_Desk.m_PlayerCards[0].Any(c => c.m_Card.Player == 0 && c.m_Card.IsUse), 60f);
			return page;
		}

		// when the desk is cleared (the turn manager's table reset): a two clears it unless a joker is still out, not under a
		// revolution, an 8-cut always does, and so does the turn coming back to the player who owns the table
		[Fact]
		public void WhenTheDeskIsCleared()
		{
			var page = OwnTurnAfter(Hand(0, "S3", "X"), Hand(1, "C2", "S6"), 0);
			var data = page.m_RecvData;
			var turns = page.m_TurnManager;
			data.StarterPlayer = 3;
			Assert.False(turns.IsTableReset());
			data.JokerCardCount = new[] { 0, 0, 0, 0 };
			Assert.True(turns.IsTableReset());
			data.Special_Evolution = true;
			Assert.False(turns.IsTableReset());
			data.Special_Cut8 = true;
			Assert.True(turns.IsTableReset());
			data.Special_Cut8 = false;
			data.StarterPlayer = 1;
			Assert.True(turns.IsTableReset());
		}

		static Solnelix.MiniGames.CardSheaf Sheaf(params int[] places)
		{
			var sheaf = new Solnelix.MiniGames.CardSheaf { GlobalID = 0, Pair = places.Length };
			places.CopyTo(sheaf.CardID, 0);
			return sheaf;
		}

		// the desk's rules for stairs: what a choice of cards is (stairs of one suit, a pair, or open while a joker leaves it
		// undecided), and which cards go on a stairs (the next of the suit, the joker standing in for a missing one)
		[Fact]
		public void WhatMakesStairs()
		{
			var page = OwnTurnAfter(Hand(0, "S5", "S6", "S7", "H7", "X", "D9", "D10"), Hand(1, "C9", "S6"));
			var desk = page.m_Desk;
			Assert.Equal(new[] { SelectState.WHAT, SelectState.STAIRS, SelectState.PAIR, SelectState.WHAT, SelectState.STAIRS, SelectState.PAIR },
				new[] { Sheaf(0), Sheaf(1, 2), Sheaf(2, 3), Sheaf(1, 4), Sheaf(0, 1, 4), Sheaf(2, 3, 4) }.Select(desk.SelectStairs).ToArray());
			var hand = desk.m_PlayerCards[0];
			Assert.True(desk.SearchCanUseCard(Sheaf(5)));
			Assert.Equal(new[] { false, false, false, false, true, true, true }, Usable(hand, 7));
			page.m_RecvData.JokerCardCount = new[] { 0, 0, 0, 0 };
			desk.SearchCanUseCard(Sheaf(5));
			Assert.Equal(new[] { false, false, false, false, false, true, false }, Usable(hand, 7));
		}
	}
}
