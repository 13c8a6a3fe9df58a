// The solo games' jobs: Pac-Pac and Yokai Sweeper from the mission screen, Word Bomb through the SSSystem scene manager.
using System;
using System.IO;
using System.Linq;
using Com.Soft.Samurai.Oosouji;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	public class SoloGamesTests : Play
	{
		// a copy of the shipped data: the player's head, body and foot equipment (as the entry to the game's first mission,
		// 60101 or 70101, gives them) carrying the given skills of the game, (effect, parameter) each, and each piece the
		// luck given
		string SoloData(MiniGameType game, int luck = 1, params (SkillEffectType effect, int para)[] skills)
		{
			var dir = DataCopy();
			var entry = Path.Combine(dir, "api", "mission", "entry", ((int)game * 10000 + 101) + ".json");
			File.WriteAllText(entry, File.ReadAllText(entry).Replace("\"head_avatar_equipment_id\": 0", "\"head_avatar_equipment_id\": 1"));
			var path = Path.Combine(dir, "product", "Android", "api", "master_data_1_0_6.json");
			var data = JObject.Parse(File.ReadAllText(path));
			var master = (JObject)data["result"];
			var pieces = new[] { 1, 101, 201 };
			for (int i = 0; i < 3; i++)
			{
				var piece = (JObject)master["avatar_equipment"].First(r => (int)r["id"] == pieces[i]);
				piece["bonus_luck_min"] = piece["bonus_luck_max"] = luck;
				piece["skill_id"] = 9000 + i;
				var skill = i < skills.Length ? skills[i] : default((SkillEffectType effect, int para));
				((JArray)master["skill"]).Add(new JObject { ["id"] = 9000 + i, ["name"] = "スキル" + i, ["caption"] = "", ["icon"] = "", ["max_use"] = 1,
					["effect_type"] = (int)skill.effect, ["se_id"] = 0, ["para"] = skill.para, ["mini_game_id"] = (int)game });
			}
			File.WriteAllText(path, data.ToString());
			return dir;
		}

		// from the home's mission button: the game's class turned to on the wheel and tapped, its mission tapped and started;
		// matched alone, the time warp hands the team to the game's page
		static T FromMission<T>(string data, MiniGameType game) where T : TorlaNorPage
		{
			var scene = MissionTests.ToMissionScreen(data);
			MissionTests.Start(scene, MissionTests.OpenClass(scene, game)[0]);
			Until(() => CurrentPage == typeof(T), 30f);
			Assert.NotNull(MissionModel.Instance.CurrentTeam);
			return Find<T>();
		}

		// the single-game finish posted: its answer opens on the mission screen and the team is gone
		static void BackWithTheResult()
		{
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 30f);
			var result = Field<MissionResultController>(MissionSceneController.Instance, "m_ResultController");
			Assert.Equal(300, Field<MissionResult>(result, "m_Result").Score);
			Assert.Null(MissionModel.Instance.CurrentTeam);
		}

		// the HUD's skill button tapped
		static void TapSkill(MiniGameSingleDefine define, int button)
		{
			Tap(Field<SkillButton[]>(Field<SkillUIBase>(Field<MinigameSingleHUD>(define, "m_MinigameHUD"), "m_Skill"), "m_SkillButtons")[button]);
		}

		// the finger's screen point over a world position, through the scene's camera
		static string At(Vector3 world)
		{
			var p = UICamera.currentCamera.WorldToScreenPoint(world);
			return FormattableString.Invariant($"{p.x} {p.y}");
		}

		// ---- Pac-Pac ----

		static PacmanMove Pac(PacmanController page) { return page.getPacmanObj().GetComponent<PacmanMove>(); }
		static CreateCookie Cookies(PacmanController page) { return Field<PacmanMapController>(page, "m_Map").GetComponent<CreateCookie>(); }
		static GameObject Monster(PacmanController page, int i) { return Field<MonsterMoveController>(page, "m_Monsters").monsterObj[i]; }
		static int Score(PacmanController page) { return Field<PacmanScore>(page, "m_Score").getScorePoint(); }

		// a finger put down, drawn `dy` pixels up the screen over frames, lifted
		static void Flick(float dy)
		{
			Type("press 300 300");
			Type(FormattableString.Invariant($"move 300 {300f + dy} 0.05"));
			Type("release");
		}

		// a monster out of its house put onto the player
		static void Catch(PacmanController page, int monster)
		{
			Monster(page, monster).GetComponent<Collider2D>().isTrigger = false;
			Monster(page, monster).transform.localPosition = page.getPacmanObj().transform.localPosition;
			Run(0.1f);
		}

		// the game run until `done`, the player put at the corner farthest from the monsters whenever one comes near
		static void KeepAway(PacmanController page, Func<bool> done)
		{
			var pac = page.getPacmanObj().transform;
			var monsters = Enumerable.Range(0, 4).Select(i => Monster(page, i).transform).ToArray();
			var corners = new[] { new Vector3(-448f, 480f, 0f), new Vector3(448f, 480f, 0f), new Vector3(-448f, -544f, 0f), new Vector3(448f, -544f, 0f) };
			while (!done())
			{
				if (monsters.Any(m => Vector3.Distance(m.localPosition, pac.localPosition) < 150f))
					pac.localPosition = corners.OrderByDescending(c => monsters.Min(m => Vector3.Distance(m.localPosition, c))).First();
				Run(0.1f);
			}
		}

		[Fact]
		public void PacPacIsPlayedFromTheMissionScreenAndItsResultComesBack()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN);
			Assert.Equal(60101, MissionModel.Instance.CurrentTeam.MissionData.Id);
			Assert.Equal(116, Cookies(page).getCookieCount());
			var pac = page.getPacmanObj().transform;
			Until(() => pac.localPosition.x <= -448f + 4f, 10f); // ready, then off to the left along its row, eating its two cookies
			Assert.Equal(-352f, pac.localPosition.y);
			Assert.Equal(114, Cookies(page).getCookieCount());
			Assert.Equal(20, Score(page));
			Flick(200f); // up the left column, at the cell's middle
			var x = pac.localPosition.x;
			Run(1f);
			Assert.True(pac.localPosition.y > -352f + 60f, "y " + pac.localPosition.y);
			Assert.Equal(-448f, x);
			Assert.Equal(x, pac.localPosition.x);
			Until(() => Field<bool>(page, "m_Gameover"), 120f); // the monsters, through no walls, run the player down three times
			Assert.Equal(0, Field<PacmanLife>(page, "m_Life").getLife());
			Assert.Equal(Score(page), Field<MissionSingleResultPacman>(page, "result").score);
			BackWithTheResult();
		}

		[Fact]
		public void TheClockRunningOutEndsTheRound()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN);
			KeepAway(page, () => Field<bool>(page, "m_Gameover"));
			Assert.Equal(3, Field<PacmanLife>(page, "m_Life").getLife());
			Assert.Equal("00:00:00", Field<UILabel>(Field<MiniGameTime>(Field<PacmanTimeCount>(page, "m_Time").hpAndTimeObj.GetComponent<LifeAndTime>(), "m_Time"), "m_GameTime").text);
			BackWithTheResult();
		}

		[Fact]
		public void EatingEveryCookieClearsTheStageAndLaysTheNextFaster()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN);
			Run(2.2f);
			var cookies = Cookies(page);
			foreach (var list in new[] { "powerCookies", "cookies" }) // the power cookies first: the monsters are harmless meanwhile
				foreach (var cookie in Field<System.Collections.Generic.List<GameObject>>(cookies, list).ToArray())
				{
					page.getPacmanObj().transform.localPosition = cookie.transform.localPosition;
					Until(() => !Field<System.Collections.Generic.List<GameObject>>(cookies, list).Contains(cookie), 2f);
				}
			var result = Field<MissionSingleResultPacman>(page, "result");
			Assert.Equal(4, result.powerCookieNum);
			Until(() => page.getStage() == 2, 5f);
			Assert.Equal(1, result.stage);
			Assert.Equal(116, cookies.getCookieCount());
			Assert.Equal(1.0f, Field<float>(Monster(page, 0).GetComponent<MonsterMove>(), "defaultSpeed")); // the second stage's pace
		}

		[Fact]
		public void AMonsterTakesALifeUnlessAPowerCookieLetsThePlayerEatItAndTheThirdCatchEndsTheGame()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN);
			var life = Field<PacmanLife>(page, "m_Life");
			Until(() => life.getLife() == 2, 20f); // the red monster leaves its house first and runs the player down
			Until(() => Field<bool>(page, "playing"));
			Assert.Equal(new Vector3(0f, -352f, 0f), page.getPacmanObj().transform.localPosition);
			Until(() => Field<bool>(Monster(page, 1).GetComponent<MonsterMove>(), "moveStartFlg"), 10f);
			page.getPacmanObj().transform.localPosition = new Vector3(-448f, 544f, 0f); // onto the top-left power cookie
			Run(0.1f);
			Assert.True(Pac(page).getPowerCookieFlg());
			foreach (var points in new[] { 200, 400 }) // each monster eaten under one power cookie is worth more
			{
				var before = Score(page);
				Catch(page, points / 200 - 1);
				Assert.Equal(before + points, Score(page));
				Run(0.5f); // the pause after a bite
			}
			Assert.Equal(2, Field<MissionSingleResultPacman>(page, "result").monsterEatNum);
			Assert.Equal(2, life.getLife());
			Until(() => !Pac(page).getPowerCookieFlg(), 10f);
			for (int lives = 1; lives >= 0; lives--)
			{
				Until(() => Field<bool>(page, "playing"));
				Catch(page, 0);
				Assert.Equal(lives, life.getLife());
			}
			Until(() => Field<bool>(page, "m_Gameover"), 3f);
			BackWithTheResult();
		}

		[Fact]
		public void AFruitComesUpUnderTheHouseAndIsWorthItsKindsPoints()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN);
			var fruits = Cookies(page).GetComponent<CreateFluits>();
			var start = Time.time + 2f;
			KeepAway(page, () => Time.time > start + 14.5f);
			Assert.Null(Field<GameObject>(fruits, "fluitsObj"));
			KeepAway(page, () => Time.time > start + 15.5f); // 15 s into the stage
			var fruit = Field<GameObject>(fruits, "fluitsObj");
			Assert.Equal(new Vector3(0f, -96f, 0f), fruit.transform.localPosition);
			var kind = Field<int>(fruits, "fluitsType");
			var before = Score(page);
			page.getPacmanObj().transform.localPosition = fruit.transform.localPosition;
			Run(0.05f);
			Assert.Equal(before + new[] { 100, 300, 500, 700 }[kind], Score(page));
			Assert.Equal(new[] { kind }, Field<MissionSingleResultPacman>(page, "result").eatFluits);
			Assert.Null(Field<GameObject>(fruits, "fluitsObj"));
		}

		[Fact]
		public void TheTimeSkillLengthensTheClockThePointSkillRaisesACookieAndTheSlowSkillSlowsTheMonsters()
		{
			var page = FromMission<PacmanController>(SoloData(MiniGameType.PACMAN, 1, (SkillEffectType.PACMAN_TIME, 10), (SkillEffectType.PACMAN_POINT, 200), (SkillEffectType.PACMAN_SLOW, 3)), MiniGameType.PACMAN);
			var clock = Field<UILabel>(Field<MiniGameTime>(Field<PacmanTimeCount>(page, "m_Time").hpAndTimeObj.GetComponent<LifeAndTime>(), "m_Time"), "m_GameTime");
			Assert.Equal("00:01:40", clock.text); // the first class's 90 s and 10
			Run(2.2f);
			TapSkill(page.m_Define, 0); // points x2
			Until(() => page.getPacmanObj().transform.localPosition.x <= -448f + 4f, 10f);
			Assert.Equal(40, Score(page)); // the two cookies on its row at 20
			var red = Monster(page, 0).GetComponent<MonsterMove>();
			TapSkill(page.m_Define, 1);
			Assert.Equal(0.2f, Field<float>(red, "speed"));
			Run(3.2f);
			Assert.Equal(0.8f, Field<float>(red, "speed")); // the first stage's pace again
			Assert.Equal(new[] { (int)SkillEffectType.PACMAN_POINT, (int)SkillEffectType.PACMAN_SLOW }, Field<MissionSingleResultPacman>(page, "result").useSkill);
		}

		[Fact]
		public void TheSpeedSkillSetsThePlayersPaceAndThePowerSkillMakesTheMonstersEdibleForItsTime()
		{
			var page = FromMission<PacmanController>(SoloData(MiniGameType.PACMAN, 1, (SkillEffectType.PACMAN_SPEED, 150), (SkillEffectType.PACMAN_POWER, 4)), MiniGameType.PACMAN);
			Run(2.2f);
			var from = page.getPacmanObj().transform.position;
			Run(0.5f);
			Assert.Equal(1.5f * 0.5f, Vector3.Distance(from, page.getPacmanObj().transform.position), 2);
			var red = Monster(page, 0).GetComponent<MonsterMove>();
			TapSkill(page.m_Define, 0);
			Assert.True(red.getPowerDownFlg() && Pac(page).getPowerCookieFlg());
			Run(4.2f);
			Assert.False(red.getPowerDownFlg() || Pac(page).getPowerCookieFlg());
		}

		// ---- Yokai Sweeper ----

		static GameRootController.State YokaiState() { return GameRootController.Instance.GetActiveStateKey(); }

		// the blocks fallen into the bin and come to rest there, lowest first
		static NormalBlockController[] Landed()
		{
			return UnityEngine.Object.FindObjectsOfType<NormalBlockController>()
				.Where(b => !b.IsDead && b.GetStateKey() == NormalBlockController.State.PLAY && b.GetComponent<Rigidbody2D>().IsSleeping())
				.OrderBy(b => b.transform.position.y).ToArray();
		}

		// two landed blocks of one colour that a line joins (within 1.5 of each other), none of theirs between
		static NormalBlockController[] Pair(NormalBlockController[] landed)
		{
			for (int i = 0; i < landed.Length; i++)
			{
				var b = landed.Skip(i + 1).FirstOrDefault(x => x.BlockNumber == landed[i].BlockNumber);
				if (b != null && Vector2.Distance(landed[i].transform.position, b.transform.position) <= 1.5f) return new[] { landed[i], b };
			}
			return null;
		}

		// a finger down on the first block, drawn over the others, lifted (NGUI's OnPress and OnDragOver on them)
		static void DrawLine(params BaseBlockController[] blocks)
		{
			Type("press " + At(blocks[0].transform.position));
			foreach (var b in blocks.Skip(1)) Type("move " + At(b.transform.position) + " 0.1");
			Type("release");
		}

		// in play: ready-go played out, then `seconds`
		static YokaiSweeperController ToYokaiPlay(string data, float seconds)
		{
			var page = FromMission<YokaiSweeperController>(data, MiniGameType.YOKAI);
			Until(() => YokaiState() == GameRootController.State.GAME, 5f);
			Run(seconds);
			return page;
		}

		[Fact]
		public void YokaiSweeperIsPlayedFromTheMissionScreenUntilTimeUpAndItsResultComesBack()
		{
			var page = FromMission<YokaiSweeperController>(null, MiniGameType.YOKAI);
			Assert.Equal(70101, MissionModel.Instance.CurrentTeam.MissionData.Id);
			Run(1f);
			Assert.Equal(GameRootController.State.READY, YokaiState());
			Until(() => YokaiState() == GameRootController.State.GAME, 5f); // ready-go played out
			Run(8f);
			var landed = Landed();
			Assert.True(landed.Length >= 4, "landed " + landed.Length);
			Assert.Equal(-30f + 0.25f, landed[0].transform.position.y, 3); // on the bin's floor
			Assert.All(landed.Skip(1).Zip(landed, (up, down) => up.transform.position.y - down.transform.position.y), d => Assert.Equal(0.5f, d, 3)); // and on each other
			var deleted = 0;
			while (YokaiState() == GameRootController.State.GAME) // a line through two of one colour whenever the pile has one
			{
				var pair = Pair(Landed());
				if (pair != null)
				{
					DrawLine(pair);
					Assert.True(pair.All(b => b.IsDead));
					deleted += 2;
				}
				Run(1f);
			}
			Assert.Equal(GameRootController.State.TIMEUP, YokaiState());
			Assert.Equal(deleted, page.yokaiSweeperOutParam.deleteYokaiCount);
			Until(() => Field<bool>(page, "m_Gameover"), 1f);
			BackWithTheResult();
		}

		[Fact]
		public void ALineKeepsToOneColourJoinsOverAnotherAndNeedsTwoBlocks()
		{
			var page = ToYokaiPlay(null, 12f);
			var landed = Landed();
			var i = Enumerable.Range(0, landed.Length - 1).First(n => landed[n].BlockNumber != landed[n + 1].BlockNumber);
			var a = landed[i];
			var other = landed[i + 1];
			DrawLine(a, other); // the other colour is not joined: one block is no line
			DrawLine(a);
			Assert.False(a.IsDead || other.IsDead);
			Assert.Equal(0, page.yokaiSweeperOutParam.deleteYokaiCount);
			Func<int> overAt = () => { landed = Landed(); return Enumerable.Range(1, Math.Max(0, landed.Length - 2)).FirstOrDefault(n => landed[n].BlockNumber != landed[n - 1].BlockNumber && landed[n + 1].BlockNumber == landed[n - 1].BlockNumber); };
			Until(() => overAt() > 0, 20f); // one of another colour between two of one
			var over = overAt();
			DrawLine(landed[over - 1], landed[over], landed[over + 1]); // passing over another colour does not break the line
			Assert.True(landed[over - 1].IsDead && landed[over + 1].IsDead);
			Assert.False(landed[over].IsDead);
			Run(1f);
			Assert.Equal(0.5f, Landed()[over].transform.position.y - Landed()[over - 1].transform.position.y, 3); // those above fell onto the rest
		}

		[Fact]
		public void LinesWithinTheComboIntervalCountUpAndScoreMoreWithTheComboAndTheScoreUpSkill()
		{
			ToYokaiPlay(SoloData(MiniGameType.YOKAI, 1, (SkillEffectType.YOKAI_SCORE_UP, 50)), 12f);
			var main = MainGameController.Instance;
			DrawLine(Pair(Landed()));
			Assert.Equal(1, main.Combo);
			var first = main.Score;
			Run(2.5f); // within 3 s
			DrawLine(Pair(Landed()));
			Assert.Equal(2, main.Combo);
			Assert.Equal(first * 12f / 11f, main.Score - first, 0); // two blocks at 100, combo 1 (x1.1) then 2 (x1.2), the power and the skill (x1.5)
			Run(3.5f); // past 3 s
			Assert.Equal(0, main.Combo);
			Assert.Equal(2, main.MaxCombo);
		}

		[Fact]
		public void BlocksPiledOverTheDeadLineEndTheGame()
		{
			var page = ToYokaiPlay(null, 60f);
			var warning = Field<GameObject>(DeadZoneController.Instance, "_warning");
			Assert.False(warning.activeSelf);
			Until(() => warning.activeSelf, 60f); // the 80th block
			Assert.Equal(GameRootController.State.GAME, YokaiState());
			Until(() => YokaiState() == GameRootController.State.GAMEOVER, 4f);
			Until(() => Field<bool>(page, "m_Gameover"), 1f);
			BackWithTheResult();
		}

		[Fact]
		public void TheTimeSkillAddsItsSecondsAndAFreshSkillHoldsTheSweepWhileTheDeleteSkillClearsItsCircle()
		{
			var page = ToYokaiPlay(SoloData(MiniGameType.YOKAI, 1, (SkillEffectType.YOKAI_TIME_LIMIT_UP, 20), (SkillEffectType.YOKAI_CIRCLE_DELETE, 3)), 10f);
			var main = MainGameController.Instance;
			Assert.Equal(main.SelectMasterDifficultyDto.timeLimit + main.BaseHp * 0.5f + 20f, main.TimeLimit + 10f, 0.1); // counted down for 10 s
			var player = PlayerController.Instance;
			var pair = Pair(Landed());
			var inCircle = Landed().Count(b => b.transform.position.y <= -29f + 1.5f);
			TapSkill(page.m_Define, 0);
			Assert.True(player.IsUseSkillEffect());
			DrawLine(pair); // no lines while the effect plays
			Assert.DoesNotContain(pair, b => b.IsDead);
			Run(2.5f); // its animation sweeps the circle at the bin's bottom and ends the skill
			Assert.False(player.IsUseSkillEffect());
			Assert.Equal(inCircle, page.yokaiSweeperOutParam.deleteYokaiCount);
			Assert.True(main.Score > 0);
			Assert.Equal(1, page.yokaiSweeperOutParam.CreateResult(0, 0).deleteYokaiUseSkillCount);
		}

		[Fact]
		public void TheBigBlockAndRainbowSkillsDropTheirBlocksAndARainbowJoinsAnyColour()
		{
			var page = ToYokaiPlay(SoloData(MiniGameType.YOKAI, 1, (0, 0), (SkillEffectType.YOKAI_BIG_BLOCK, 1), (SkillEffectType.YOKAI_RAINBOW, 1)), 10f);
			Func<BaseBlockController[]> dropped = () => PopBlockController.Instance.GetComponentsInChildren<BaseBlockController>().Where(b => !(b is NormalBlockController)).ToArray();
			TapSkill(page.m_Define, 0);
			Run(2.5f);
			Assert.NotEmpty(dropped());
			TapSkill(page.m_Define, 1);
			Run(6f); // popped at the root, fallen onto the pile
			var rainbow = dropped().First(b => b.BlockId == BaseBlockController.RAINBOW_BLOCK_ID);
			var under = Landed().Last(b => b.transform.position.y < rainbow.transform.position.y);
			DrawLine(under, rainbow);
			Assert.True(under.IsDead && rainbow.IsDead);
			Assert.Equal(new[] { (int)SkillEffectType.YOKAI_BIG_BLOCK, (int)SkillEffectType.YOKAI_RAINBOW }, page.yokaiSweeperOutParam.CreateResult(0, 0).useSkill);
		}

		[Fact]
		public void ALuckyLinePopsATreasureThatFliesToThePlayer()
		{
			var page = ToYokaiPlay(SoloData(MiniGameType.YOKAI, 1000), 10f); // luck 3000: a line of two always finds one
			DrawLine(Pair(Landed()));
			Run(0.1f);
			var treasure = Find<TreasureController>();
			Assert.NotNull(treasure);
			Run(3f); // its appearance played out, it flies to the player's end point and is gone
			Assert.True(treasure == null);
			Assert.Equal(1, MainGameController.Instance.TreasureBoxCount);
		}

		// ---- Word Bomb ----

		[Fact]
		public void TheHostOpensTheSelectSceneThroughTheSceneManagerAndBackClosesIt()
		{
			Boot();
			var select = (WorbBomSelectSceneController)SSSceneManager.Instance.Screen("WorbBomSelectSceneController");
			Run(0.1f);
			Assert.Same(select, Find<WorbBomSelectSceneController>());
			select.OnKeyBack();
			Run(0.1f);
			Assert.Null(Find<WorbBomSelectSceneController>());
		}

		// the game scene opened as the host opens it: the field of the given size laid
		static FieldManager OpenWordBomb(int size)
		{
			Boot();
			var scene = SSSceneManager.Instance.Screen("WordBombSceneController", size);
			Run(0.5f);
			return Field<FieldManager>(scene, "m_FieldManager");
		}

		static System.Collections.Generic.List<string> Answers(FieldManager field) { return Field<System.Collections.Generic.List<string>>(field, "m_ActiveAnswers"); }
		static string Mark() { return ResultManager.Instance.GetComponent<UISprite>().spriteName; }

		// the tiles that spell `word` in a straight line of neighbours (the columns 80 apart, every other one 40 lower)
		static NodeController[] Spelling(FieldManager field, string word)
		{
			var nodes = Field<NodeController[][]>(field, "m_Fields").SelectMany(c => c).Where(n => n != null).ToArray();
			foreach (var first in nodes.Where(n => n.GetLabel() == word.Substring(0, 1)))
				foreach (var second in nodes.Where(n => n.GetLabel() == word.Substring(1, 1) && Vector3.Distance(n.transform.localPosition, first.transform.localPosition) < FieldManager.NODE_DISTANCE * 1.2f))
				{
					var chain = new System.Collections.Generic.List<NodeController> { first, second };
					while (chain.Count < word.Length)
					{
						var next = chain[chain.Count - 1].transform.localPosition * 2 - chain[chain.Count - 2].transform.localPosition;
						var n = nodes.FirstOrDefault(x => Vector3.Distance(x.transform.localPosition, next) < 1f && x.GetLabel() == word.Substring(chain.Count, 1));
						if (n == null) break;
						chain.Add(n);
					}
					if (chain.Count == word.Length) return chain.ToArray();
				}
			return null;
		}

		// a finger down on the first tile and drawn over the others (NGUI's OnDragOver on each), then lifted: the field reads
		// the touch gone on its next step
		static void Trace(params NodeController[] nodes)
		{
			Type("press " + At(nodes[0].transform.position));
			foreach (var n in nodes.Skip(1)) Type("move " + At(n.transform.position) + " 0.1");
			Type("release");
			Run(0.1f);
		}

		[Fact]
		public void WordBombLaysHiddenWordsAndTakesTheHintedOneTracedButNotAnother()
		{
			var field = OpenWordBomb(5);
			var hint = Field<UILabel>(field, "m_HintLabel");
			var answers = Answers(field);
			Assert.True(answers.Count >= 3);
			Assert.NotEqual("", hint.text);
			Trace(Spelling(field, answers[answers.Count - 1])); // a hidden word, but not the hinted one
			Assert.Equal("quiz_failed", Mark());
			Assert.Equal(answers.Count, Answers(field).Count);
			Run(6f); // the bomb not started by it
			Assert.Equal("quiz_failed", Mark());
			var word = answers[0];
			var first = hint.text;
			Trace(Spelling(field, word));
			Assert.DoesNotContain(word, Answers(field));
			Assert.NotEqual(first, hint.text);
			Assert.Equal("quiz_correct", Mark());
		}

		[Fact]
		public void ATraceKeepsToAStraightLineAndPassesOverATileOffIt()
		{
			var field = OpenWordBomb(5);
			var word = Answers(field).First(a => a.Length >= 3); // the hinted word, or a longer one once the hint moves to it
			while (Answers(field)[Field<int>(field, "m_CurrentHint")] != word) Tap(field.transform.Find("NextHint"));
			var tiles = Spelling(field, word);
			var nodes = Field<NodeController[][]>(field, "m_Fields").SelectMany(c => c).ToArray();
			var off = nodes.First(n => !tiles.Contains(n) && Vector3.Distance(n.transform.localPosition, tiles[1].transform.localPosition) < FieldManager.NODE_DISTANCE * 1.2f);
			Trace(new[] { tiles[0], tiles[1], off }.Concat(tiles.Skip(2)).ToArray()); // a bend onto a neighbour off the line
			Assert.Equal("quiz_correct", Mark());
			Assert.DoesNotContain(word, Answers(field));
		}

		[Fact]
		public void TheBombTimerBlowsUpTheTakenTilesAndTheFieldRefills()
		{
			var field = OpenWordBomb(5);
			var tiles = Spelling(field, Answers(field)[0]);
			Trace(tiles);
			Assert.Equal("quiz_correct", Mark());
			Run(4f); // the bomb's five seconds counted in game time, not a frame's time each physics step
			Assert.Equal("quiz_correct", Mark());
			Until(() => Mark() == "time_up", 10f);
			Assert.Equal(FieldStatus.Hiding, field.Status);
			Run(0.2f);
			Assert.All(tiles, t => Assert.Equal("", t.GetLabel())); // blown up, one after the other
			Until(() => field.Status == FieldStatus.Moving, 2f); // the explosions played: the tiles above fall, new ones drop in
			Until(() => field.Status == FieldStatus.Normal, 5f); // and the field is laid with new words
			var nodes = Field<NodeController[][]>(field, "m_Fields").SelectMany(c => c).ToArray();
			Assert.All(nodes, n => Assert.True(n.HasLabel()));
			Assert.DoesNotContain(nodes, n => tiles.Contains(n));
			Assert.NotEmpty(Answers(field));
			Assert.NotEqual("", Field<UILabel>(field, "m_HintLabel").text);
		}
	}
}
