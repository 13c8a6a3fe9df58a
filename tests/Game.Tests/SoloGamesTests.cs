using System;
using System.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	public class SoloGamesTests : Play
	{
		// the title reached; then the page TimeWarp hands a PACMAN/YOKAI team to, with the team it passes
		static T ToGame<T>(Action<T> wire = null) where T : TorlaNorPage
		{
			Boot();
			Until(() => CurrentPage == typeof(TitleSceneController), 10f);
			var prefab = (T)Resources.Load(new Uri("res://" + typeof(T).FullName).GetComponents(UriComponents.Host | UriComponents.Path, UriFormat.Unescaped), typeof(Beltelio.UI.Page));
			WireHud(Field<MiniGameSingleDefine>(prefab, "m_Define"));
			if (wire != null) wire(prefab);
			NavigationHelper.Instance.Navigate(typeof(T), MissionModel.Instance.CurrentTeam, true);
			Until(() => CurrentPage == typeof(T), 10f);
			var page = Find<T>();
			page.transform.localScale = Vector3.one * (2f / 1136f); // under the UI root, whose scale turns world units to pixels
			return page;
		}

		// the scene's HUD under the game's define (an abstract field the placeholders leave empty)
		static void WireHud(MiniGameDefineBase define)
		{
			var go = new GameObject("m_MinigameHUD");
			go.transform.SetParent(define.transform, false);
			var hud = go.AddComponent<MinigameSingleHUD>();
			Set(define, "m_MinigameHUD", hud);
			Field<GameObject>(hud, "m_LoadCover").AddComponent<Animation>();
			var skills = Child(hud, "m_Skill", typeof(SkillNoPopupUI)).GetComponent<SkillNoPopupUI>();
			Set(hud, "m_Skill", skills);
			Field<UIButton>(skills, "m_RecoverButton").gameObject.AddComponent<BoxCollider>();
			Set(skills, "m_SkillButtons", new[] { Child(skills, "Skill0", typeof(SkillButton)).GetComponent<SkillButton>(), Child(skills, "Skill1", typeof(SkillButton)).GetComponent<SkillButton>() });
		}

		static GameObject Child(Component parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// a score display: its digit grid and digit prefab
		static void WireDigits(Component owner, string field)
		{
			var digits = Child(owner, field, typeof(NumberDisplayController)).GetComponent<NumberDisplayController>();
			Set(owner, field, digits);
			Set(digits, "m_Grid", Child(digits, "m_Grid", typeof(UIGrid)).GetComponent<UIGrid>());
			Set(digits, "m_NumberPrefab", new GameObject("Number", typeof(UISprite)));
		}

		// what Pac-Pac's scene joins: the player, the map (cookies, fruit, monsters, lives), the sounds, the time, the score
		static void WirePacman(PacmanController page)
		{
			var root = page.gameObject;
			var map = Field<PacmanMapController>(page, "m_Map");
			var sound = Field<PacmanSoundController>(page, "m_Sound");
			var time = Field<PacmanTimeCount>(page, "m_Time");
			var score = Field<PacmanScore>(page, "m_Score");
			for (int i = 0; i < 12; i++) sound.gameObject.AddComponent<AudioSource>();
			((GameObject)Resources.Load("pacman_map_easy")).AddComponent<Animator>(); // the maze prefab's flashing
			map.gameObject.AddComponent<CreateCookie>();
			map.gameObject.AddComponent<CreateFluits>();
			var monsters = map.gameObject.AddComponent<MonsterMoveController>();
			var life = map.gameObject.AddComponent<PacmanLife>();
			Set(page, "m_Monsters", monsters);
			Set(page, "m_Life", life);
			map.PacmanController = root;
			var pac = Field<GameObject>(page, "pacmanObj");
			pac.AddComponent<Animator>(); pac.AddComponent<Collider2D>();
			var move = pac.AddComponent<PacmanMove>();
			var skills = pac.AddComponent<PacmanSkillController>();
			move.pacmanScene = root; move.pacmanMap = map.gameObject; move.pacmanSounds = sound.gameObject;
			skills.pacmanControllerObj = root; skills.pacmanMapObj = map.gameObject; skills.pacmanTime = time.gameObject;
			skills.skill = Enumerable.Range(0, 3).Select(i => Child(pac.transform, "skill" + i, typeof(PacmanSkill), typeof(Animator))).ToArray();
			time.pacmanSoundControllerObj = sound.gameObject; time.pacmanController = root;
			time.hpAndTimeObj = Child(page, "HPAndTime", typeof(LifeAndTime));
			Set(life, "hpAndTimeScr", time.hpAndTimeObj.GetComponent<LifeAndTime>());
			Set(score, "m_Define", page.m_Define);
			WireDigits(page.m_Define.m_MenuStatus, "m_ScoreNum");
			monsters.pacmanScene = root; monsters.pacmanSounds = sound.gameObject; monsters.pacmanScoreObj = score.gameObject;
			monsters.TextPointPrefab = Child(map, "TextPoint", typeof(UILabel));
			monsters.monsterObj = Enumerable.Range(0, 4).Select(i => Child(map, "monster" + i, typeof(Animator), typeof(Collider2D), typeof(MonsterMove))).ToArray();
			foreach (var m in monsters.monsterObj)
			{
				var mm = m.GetComponent<MonsterMove>();
				mm.pacmanScene = root; mm.pacmanObj = pac; mm.monsterRed = monsters.monsterObj[0]; mm.pacmanMapObj = map.gameObject;
			}
		}

		static PacmanMove Pac(PacmanController page) { return page.getPacmanObj().GetComponent<PacmanMove>(); }
		static CreateCookie Cookies(PacmanController page) { return Field<PacmanMapController>(page, "m_Map").GetComponent<CreateCookie>(); }
		static GameObject Monster(PacmanController page, int i) { return Field<MonsterMoveController>(page, "m_Monsters").monsterObj[i]; }

		[Fact]
		public void PacPacLaysItsStageAndEatsTheCookiesOnItsWay()
		{
			var page = ToGame<PacmanController>(WirePacman);
			Assert.Equal(116, Cookies(page).getCookieCount());
			Run(2.2f); // ready, then off to the left along its row
			Assert.Equal(0, Field<PacmanScore>(page, "m_Score").getScorePoint());
			Run(1.5f);
			Assert.Equal(114, Cookies(page).getCookieCount());
			Assert.Equal(20, Field<PacmanScore>(page, "m_Score").getScorePoint());
			Assert.Equal(20, page.m_Define.m_MenuStatus.GetScore());
		}

		[Fact]
		public void AFlickUpTurnsThePlayerUpItsColumn()
		{
			var page = ToGame<PacmanController>(WirePacman);
			var pac = page.getPacmanObj().transform;
			Run(2.2f);
			Assert.Equal(-352f, pac.localPosition.y); // off to the left along its row
			Input.mousePosition = new Vector3(300f, 300f, 0f); // a finger down, drawn up, lifted
			Input.mouseHeld = true;
			Run(0.05f);
			Input.mousePosition = new Vector3(300f, 500f, 0f);
			Input.mouseHeld = false;
			Run(0.05f);
			var x = pac.localPosition.x;
			Run(0.5f);
			Assert.True(pac.localPosition.y > -352f + 100f, "y " + pac.localPosition.y);
			Assert.Equal(x, pac.localPosition.x);
		}

		[Fact]
		public void EatingEveryCookieClearsTheStageAndLaysTheNextFaster()
		{
			var page = ToGame<PacmanController>(WirePacman);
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
			Assert.True(result.cookieNum >= 112); // and any eaten on the way
			Until(() => page.getStage() == 2, 5f);
			Assert.Equal(1, result.stage);
			Assert.Equal(116, cookies.getCookieCount());
			Assert.Equal(1.0f, Field<float>(Monster(page, 0).GetComponent<MonsterMove>(), "defaultSpeed")); // the second stage's pace
		}

		[Fact]
		public void AMonsterTakesALifeUnlessAPowerCookieLetsThePlayerEatIt()
		{
			var page = ToGame<PacmanController>(WirePacman);
			var life = Field<PacmanLife>(page, "m_Life");
			Run(2.2f);
			Monster(page, 0).GetComponent<Collider2D>().isTrigger = false; // out of its house
			Monster(page, 0).transform.localPosition = page.getPacmanObj().transform.localPosition;
			Run(0.1f);
			Assert.Equal(2, life.getLife());
			Until(() => Field<bool>(page, "playing"));
			Assert.Equal(new Vector3(0f, -352f, 0f), page.getPacmanObj().transform.localPosition);
			page.getPacmanObj().transform.localPosition = new Vector3(-448f, 544f, 0f); // onto the top-left power cookie
			Run(0.1f);
			Assert.True(Pac(page).getPowerCookieFlg());
			Assert.Equal(50, Field<PacmanScore>(page, "m_Score").getScorePoint());
		}

		[Fact]
		public void TheThirdCatchEndsTheGame()
		{
			var page = ToGame<PacmanController>(WirePacman);
			var red = Monster(page, 0);
			for (int lives = 2; lives >= 0; lives--)
			{
				Until(() => Field<bool>(page, "playing"));
				red.GetComponent<Collider2D>().isTrigger = false; // out of its house, onto the player
				red.transform.localPosition = page.getPacmanObj().transform.localPosition;
				Run(0.1f);
				Assert.Equal(lives, Field<PacmanLife>(page, "m_Life").getLife());
			}
			Until(() => Field<bool>(page, "m_Gameover"), 3f);
			Assert.False(Field<bool>(page, "playing"));
		}

		[Fact]
		public void TheRedMonsterLeavesItsHouseFirstAndChasesThePlayer()
		{
			var page = ToGame<PacmanController>(p => { WirePacman(p); Field<MonsterMoveController>(p, "m_Monsters").monsterObj[0].name = "pacman_chara_monster_red_0"; }); // its name in the scene
			var red = Monster(page, 0);
			var pac = page.getPacmanObj().transform;
			Until(() => Field<bool>(red.GetComponent<MonsterMove>(), "outBaseFlg"), 5f);
			Assert.False(Field<bool>(Monster(page, 1).GetComponent<MonsterMove>(), "moveStartFlg"));
			Assert.True(Vector3.Distance(red.transform.localPosition, pac.localPosition) > 400f);
			Until(() => Field<PacmanLife>(page, "m_Life").getLife() == 2, 5f); // it runs the player down
		}

		[Fact]
		public void AFruitComesUpUnderTheHouseAndIsWorthItsKindsPoints()
		{
			var page = ToGame<PacmanController>(WirePacman);
			var fruits = Cookies(page).GetComponent<CreateFluits>();
			Run(2.2f + 14.5f);
			Assert.Null(Field<GameObject>(fruits, "fluitsObj"));
			Run(1f); // 15 s into the stage
			var fruit = Field<GameObject>(fruits, "fluitsObj");
			Assert.Equal(new Vector3(0f, -96f, 0f), fruit.transform.localPosition);
			var kind = Field<int>(fruits, "fluitsType");
			var score = Field<PacmanScore>(page, "m_Score");
			var before = score.getScorePoint();
			page.getPacmanObj().transform.localPosition = fruit.transform.localPosition;
			Run(0.05f);
			Assert.Equal(before + new[] { 100, 300, 500, 700 }[kind], score.getScorePoint());
			Assert.Equal(new[] { kind }, Field<MissionSingleResultPacman>(page, "result").eatFluits);
			Assert.Null(Field<GameObject>(fruits, "fluitsObj"));
		}

		[Fact]
		public void EachMonsterEatenUnderOnePowerCookieIsWorthMore()
		{
			var page = ToGame<PacmanController>(WirePacman);
			var score = Field<PacmanScore>(page, "m_Score");
			var monsters = new[] { Monster(page, 0), Monster(page, 1) };
			Until(() => monsters.All(m => Field<bool>(m.GetComponent<MonsterMove>(), "moveStartFlg")), 30f); // both out of their house
			page.getPacmanObj().transform.localPosition = new Vector3(-448f, 544f, 0f); // onto the top-left power cookie
			Run(0.1f);
			foreach (var points in new[] { 200, 400 }) // the first power table's first two
			{
				var before = score.getScorePoint();
				monsters[points / 400].GetComponent<Collider2D>().isTrigger = false;
				monsters[points / 400].transform.localPosition = page.getPacmanObj().transform.localPosition;
				Run(0.1f);
				Assert.Equal(before + points, score.getScorePoint());
				Run(0.5f); // the pause after a bite
			}
			Assert.Equal(2, Field<MissionSingleResultPacman>(page, "result").monsterEatNum);
			Assert.Equal(3, Field<PacmanLife>(page, "m_Life").getLife());
		}

		[Fact]
		public void ThePointSkillRaisesWhatACookieIsWorth()
		{
			var page = PacmanWithSkills(0, 0, SkillEffectType.PACMAN_POINT, 200); // points x2, once
			Run(2.2f);
			var hud = Field<MinigameSingleHUD>(page.m_Define, "m_MinigameHUD");
			Field<SkillUIBase>(hud, "m_Skill").OnButtonTap(0);
			Run(1.5f);
			Assert.Equal(40, Field<PacmanScore>(page, "m_Score").getScorePoint()); // the two cookies on its row at 20
			Field<SkillUIBase>(hud, "m_Skill").OnButtonTap(0); // used up
			Assert.Equal(1, Field<MissionSingleResultPacman>(page, "result").useSkillNum);
		}

		// the shipped data (the one-player classes of Pac-Pac and Yokai Sweeper, missions 60101 and 70101) with the
		// server's single-game finish answered for the given mini game's mission
		string SoloMissionData(int game)
		{
			var dir = DataCopy();
			var finish = System.IO.Path.Combine(dir, "api", "mission", "single_game_finish.json");
			System.IO.File.WriteAllText(finish, System.IO.File.ReadAllText(finish).Replace("60101", (game * 10000 + 101).ToString()).Replace("\"mini_game_id\": 6", "\"mini_game_id\": " + game));
			return dir;
		}

		// from the mission screen: the class of `game`, its mission tapped, started; matched alone, the time warp to its page
		static T FromMission<T>(string data, MiniGameType game, Action<T> wire) where T : TorlaNorPage
		{
			var scene = MissionTests.ToMissionScreen(data);
			var prefab = Prefab<T>();
			WireHud(Field<MiniGameSingleDefine>(prefab, "m_Define"));
			wire(prefab);
			var items = MissionTests.OpenClass(scene, game);
			Field<UIButton>(items[0], "m_Button").SendMessage("OnClick");
			Run(1);
			Field<MinigameClassController>(scene, "m_ClassController").OnStartTap();
			Until(() => CurrentPage == typeof(T), 30f);
			var page = Find<T>();
			page.transform.localScale = Vector3.one * (2f / 1136f);
			return page;
		}

		[Fact]
		public void PacPacIsPlayedFromTheMissionScreenAndItsResultComesBack()
		{
			var page = FromMission<PacmanController>(null, MiniGameType.PACMAN, WirePacman);
			Assert.Equal(60101, MissionModel.Instance.CurrentTeam.MissionData.Id);
			Run(80f);
			Assert.False(Field<bool>(page, "m_Gameover"));
			Until(() => Field<bool>(page, "m_Gameover"), 20f); // the first class's 90 s run out
			Assert.Equal(Field<PacmanScore>(page, "m_Score").getScorePoint(), Field<MissionSingleResultPacman>(page, "result").score);
			BackWithTheResult();
		}

		// the single-game finish posted: its answer opens on the mission screen and the team is gone
		static void BackWithTheResult()
		{
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 30f);
			var result = Field<MissionResultController>(MissionSceneController.Instance, "m_ResultController");
			Assert.Equal(300, Field<MissionResult>(result, "m_Result").Score);
			Assert.Null(MissionModel.Instance.CurrentTeam);
		}

		[Fact]
		public void YokaiSweeperIsPlayedFromTheMissionScreenAndItsResultComesBack()
		{
			var page = FromMission<YokaiSweeperController>(SoloMissionData(7), MiniGameType.YOKAI, WireYokai);
			Assert.Equal(70101, MissionModel.Instance.CurrentTeam.MissionData.Id);
			Run(1f);
			page.GetComponentInChildren<Com.Soft.Samurai.Oosouji.ReadyGoAnimationController>(true).AnimationComplete();
			Run(8f);
			DrawLine(SameColour(2, Landed()));
			var dead = Field<GameObject>(Com.Soft.Samurai.Oosouji.DeadZoneController.Instance, "_deadLine");
			dead.transform.position = Landed()[0].transform.position - new Vector3(0f, 0.01f, 0f); // piled over the line
			Until(() => Field<bool>(page, "m_Gameover"), 10f);
			Assert.Equal(2, page.yokaiSweeperOutParam.deleteYokaiCount);
			BackWithTheResult();
		}

		// Pac-Pac with the scene's stand-alone skills: head (passive), body and foot (the two skill buttons)
		static PacmanController PacmanWithSkills(SkillEffectType head, int headParam, SkillEffectType body = 0, int bodyParam = 0, SkillEffectType foot = 0, int footParam = 0)
		{
			return ToGame<PacmanController>(p =>
			{
				WirePacman(p);
				var status = p.m_Define.m_PlayerStatusData;
				Set(status, "Debug_MiniGame", MiniGameType.PACMAN);
				Set(status, "Debug_Skill_Head_EffectType", head);
				Set(status, "Debug_Skill_Head_Parameter", headParam);
				Set(status, "Debug_Skill_Body_EffectType", body);
				Set(status, "Debug_Skill_Body_Parameter", bodyParam);
				Set(status, "Debug_Skill_Body_MaxUseInAGame", 1);
				Set(status, "Debug_Skill_Foot_EffectType", foot);
				Set(status, "Debug_Skill_Foot_Parameter", footParam);
				Set(status, "Debug_Skill_Foot_MaxUseInAGame", 1);
			});
		}

		[Fact]
		public void ThePassiveTimeSkillAddsItsSecondsToTheClock()
		{
			var page = PacmanWithSkills(SkillEffectType.PACMAN_TIME, 10);
			var clock = Field<UILabel>(Field<MiniGameTime>(Field<PacmanTimeCount>(page, "m_Time").hpAndTimeObj.GetComponent<LifeAndTime>(), "m_Time"), "m_GameTime");
			Assert.Equal("00:01:40", clock.text); // the first class's 90 s and 10
			Run(95f);
			Assert.False(Field<bool>(page, "m_Gameover"));
		}

		[Fact]
		public void ThePassiveSpeedSkillSetsThePlayersPace()
		{
			var page = PacmanWithSkills(SkillEffectType.PACMAN_SPEED, 150);
			Run(2.2f);
			var from = page.getPacmanObj().transform.position;
			Run(0.5f);
			Assert.Equal(1.5f * 0.5f, Vector3.Distance(from, page.getPacmanObj().transform.position), 2);
		}

		[Fact]
		public void TheSlowAndPowerSkillsActOnTheMonstersForTheirTime()
		{
			var page = PacmanWithSkills(0, 0, SkillEffectType.PACMAN_SLOW, 3, SkillEffectType.PACMAN_POWER, 4);
			Run(2.2f);
			var skills = Field<SkillUIBase>(Field<MinigameSingleHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill");
			var red = Monster(page, 0).GetComponent<MonsterMove>();
			skills.OnButtonTap(0);
			Assert.Equal(0.2f, Field<float>(red, "speed"));
			Assert.Equal(0.2f, red.GetComponent<Animator>().speed);
			Run(3.2f);
			Assert.Equal(0.8f, Field<float>(red, "speed")); // the first stage's pace again
			Until(() => Field<bool>(red, "moveStartFlg")); // out of its house
			skills.OnButtonTap(1);
			Assert.True(red.getPowerDownFlg() && Pac(page).getPowerCookieFlg());
			Run(4.2f);
			Assert.False(red.getPowerDownFlg() || Pac(page).getPowerCookieFlg());
			Assert.Equal(new[] { (int)SkillEffectType.PACMAN_SLOW, (int)SkillEffectType.PACMAN_POWER }, Field<MissionSingleResultPacman>(page, "result").useSkill);
		}

		// what Yokai Sweeper's scene joins under its page: the game root and its parts (singletons found by Instance)
		static void WireYokai(YokaiSweeperController page)
		{
			var root = Field<Com.Soft.Samurai.Oosouji.GameRootController>(page, "m_GameRoot");
			Set(page.m_Define.m_PlayerStatusData, "Debug_MissionDifficulty", 1); // the scene's stand-alone setting: the first class
			Set(root, "_yokaiSweeperController", page);
			foreach (var t in new[] { typeof(Com.Soft.Samurai.Oosouji.MasterDataManager), typeof(Com.Soft.Samurai.Oosouji.GameResourceManager), typeof(Com.Soft.Samurai.Oosouji.ReadyGoController),
				typeof(Com.Soft.Samurai.Oosouji.PopBlockController), typeof(Com.Soft.Samurai.Oosouji.MainGameController), typeof(Com.Soft.Samurai.Oosouji.BlockDragController),
				typeof(Com.Soft.Samurai.Oosouji.PlayerController), typeof(Com.Soft.Samurai.Oosouji.DeadZoneController), typeof(Com.Soft.Samurai.Oosouji.GameOverController), typeof(Com.Soft.Samurai.Oosouji.ComboController) })
				Child(root, t.Name, t);
			var ready = root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.ReadyGoController>(true);
			Field<GameObject>(ready, "_readyGoAnimationGameObject").AddComponent<Com.Soft.Samurai.Oosouji.ReadyGoAnimationController>();
			var block = Field<GameObject>(root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.PopBlockController>(true), "_normalBlock");
			block.AddComponent<Com.Soft.Samurai.Oosouji.NormalBlockController>();
			block.AddComponent<Collider2D>();
			block.tag = "OosoujiBlock";
			WireDigits(Field<YokaiSweeperMenuStatus>(root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.MainGameController>(true), "m_ScoreNum"), "m_ScoreNum");
			Field<GameObject>(root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.GameOverController>(true), "_gomibakoAnimationGameObject").AddComponent<Animator>();
			var avatar = Field<CharacterAnimeController>(root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.PlayerController>(true), "m_Avatar");
			avatar.charaObj.AddComponent<Animation>(); avatar.characterEmo.AddComponent<Animation>();
			// the prefab's own parts woke as they were added: the singletons are to be the page's, found when first asked
			foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
				for (var t = c.GetType(); t != null; t = t.BaseType)
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Com.Soft.Samurai.Oosouji.SingletonMonoBehaviourFast<>))
						t.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}

		// ready-go played out (the animation's closing event), then `seconds` of play
		static YokaiSweeperController ToYokaiPlay(float seconds, Action<YokaiSweeperController> more = null)
		{
			var page = ToGame<YokaiSweeperController>(p => { WireYokai(p); if (more != null) more(p); });
			Run(1f);
			page.GetComponentInChildren<Com.Soft.Samurai.Oosouji.ReadyGoAnimationController>(true).AnimationComplete();
			Run(seconds);
			return page;
		}

		static Com.Soft.Samurai.Oosouji.NormalBlockController[] Landed()
		{
			return UnityEngine.Object.FindObjectsOfType<Com.Soft.Samurai.Oosouji.NormalBlockController>()
				.Where(b => !b.IsDead && b.GetStateKey() == Com.Soft.Samurai.Oosouji.NormalBlockController.State.PLAY).ToArray();
		}

		// a finger down on the first block, over the others, up (NGUI's OnPress/OnDragOver on the blocks)
		static void DrawLine(params Com.Soft.Samurai.Oosouji.BaseBlockController[] blocks)
		{
			blocks[0].SendMessage("OnPress", true);
			foreach (var b in blocks.Skip(1)) b.SendMessage("OnDragOver");
			blocks[blocks.Length - 1].SendMessage("OnPress", false);
		}

		static Com.Soft.Samurai.Oosouji.NormalBlockController[] SameColour(int n, Com.Soft.Samurai.Oosouji.NormalBlockController[] blocks)
		{
			return blocks.GroupBy(b => b.BlockNumber).First(g => g.Count() >= n).Take(n).ToArray();
		}

		[Fact]
		public void YokaiSweeperPopsBlocksInAndALineThroughOneColourDeletesThem()
		{
			var page = ToGame<YokaiSweeperController>(WireYokai);
			Run(1f);
			Assert.Equal(Com.Soft.Samurai.Oosouji.GameRootController.State.READY, Com.Soft.Samurai.Oosouji.GameRootController.Instance.GetActiveStateKey());
			Assert.Empty(Landed());
			page.GetComponentInChildren<Com.Soft.Samurai.Oosouji.ReadyGoAnimationController>(true).AnimationComplete();
			Assert.Equal(Com.Soft.Samurai.Oosouji.GameRootController.State.GAME, Com.Soft.Samurai.Oosouji.GameRootController.Instance.GetActiveStateKey());
			Run(8f);
			var landed = Landed();
			Assert.True(landed.Length >= 4, "landed " + landed.Length);
			var line = SameColour(2, landed);
			DrawLine(line);
			Assert.True(line.All(b => b.IsDead));
			Assert.Equal(2, page.yokaiSweeperOutParam.deleteYokaiCount);
			Assert.Equal(1, Com.Soft.Samurai.Oosouji.MainGameController.Instance.Combo);
			Run(1f);
			Assert.True(Com.Soft.Samurai.Oosouji.MainGameController.Instance.Score > 0);
		}

		[Fact]
		public void ALineKeepsToOneColourAndNeedsTwoBlocks()
		{
			var page = ToYokaiPlay(8f);
			var landed = Landed();
			var a = landed[0];
			var other = landed.First(b => b.BlockNumber != a.BlockNumber);
			DrawLine(a, other); // the other colour is not joined: one block is no line
			DrawLine(a);
			Assert.False(a.IsDead || other.IsDead);
			Assert.Equal(0, page.yokaiSweeperOutParam.deleteYokaiCount);
			var same = SameColour(2, landed);
			var third = landed.First(b => b.BlockNumber != same[0].BlockNumber);
			DrawLine(same[0], third, same[1]); // passing over another colour does not break the line
			Assert.True(same.All(b => b.IsDead));
			Assert.False(third.IsDead);
		}

		[Fact]
		public void LinesWithinTheComboIntervalCountUpAndAPauseEndsTheCombo()
		{
			ToYokaiPlay(12f);
			var main = Com.Soft.Samurai.Oosouji.MainGameController.Instance;
			DrawLine(SameColour(2, Landed()));
			Run(2.5f); // within 3 s
			DrawLine(SameColour(2, Landed()));
			Assert.Equal(2, main.Combo);
			Run(3.5f); // past 3 s
			Assert.Equal(0, main.Combo);
			Assert.Equal(2, main.MaxCombo);
		}

		[Fact]
		public void ALinesScoreGrowsWithTheComboThePowerAndTheScoreUpSkill()
		{
			ToYokaiPlay(12f, p =>
			{
				var status = p.m_Define.m_PlayerStatusData; // the scene's stand-alone head skill: score +50 %
				Set(status, "Debug_MiniGame", MiniGameType.YOKAI);
				Set(status, "Debug_Skill_Head_EffectType", SkillEffectType.YOKAI_SCORE_UP);
				Set(status, "Debug_Skill_Head_Parameter", 50);
			});
			var main = Com.Soft.Samurai.Oosouji.MainGameController.Instance;
			DrawLine(SameColour(2, Landed()));
			Assert.Equal(346, main.Score); // 100 a block x 2, combo 1 (x1.1), power 5 (x1.05), skill x1.5
			DrawLine(SameColour(2, Landed()));
			Assert.Equal(346 + 378, main.Score); // combo 2 (x1.2)
		}

		// Yokai Sweeper with the scene's stand-alone head (passive) skill, `seconds` into play
		static YokaiSweeperController YokaiWithPassive(SkillEffectType skill, int param, float seconds)
		{
			return ToYokaiPlay(seconds, p =>
			{
				Set(p.m_Define.m_PlayerStatusData, "Debug_MiniGame", MiniGameType.YOKAI);
				Set(p.m_Define.m_PlayerStatusData, "Debug_Skill_Head_EffectType", skill);
				Set(p.m_Define.m_PlayerStatusData, "Debug_Skill_Head_Parameter", param);
				Set(p.m_Define.m_PlayerStatusData, "Debug_MaxHP", 105); // HP 105: (105 - 5) / 2 = 50 s on the first class's 60
			});
		}

		[Fact]
		public void TheTimeSkillAddsItsSecondsToTheSweep()
		{
			YokaiWithPassive(SkillEffectType.YOKAI_TIME_LIMIT_UP, 20, 0f);
			var main = Com.Soft.Samurai.Oosouji.MainGameController.Instance;
			Assert.Equal("00:02:10", Field<UILabel>(Field<MiniGameTime>(main, "m_Time"), "m_GameTime").text);
		}

		[Fact]
		public void ThePopUpSkillMakesTheFirstYokaiTheCommonOne()
		{
			YokaiWithPassive(SkillEffectType.YOKAI_BLOCK_POP_UP, 100, 8f); // its rate 100 to the others' 1
			var main = Com.Soft.Samurai.Oosouji.MainGameController.Instance;
			var landed = Landed();
			Assert.True(landed.Count(b => b.BlockId == main.TokuteiYokaiBlockId) >= landed.Length - 1, string.Join(",", landed.Select(b => b.BlockId)));
		}

		static Com.Soft.Samurai.Oosouji.GameRootController.State YokaiState() { return Com.Soft.Samurai.Oosouji.GameRootController.Instance.GetActiveStateKey(); }

		[Fact]
		public void YokaiSweeperTimesUpAndStopsTakingLines()
		{
			var page = ToYokaiPlay(50f);
			Assert.Equal(Com.Soft.Samurai.Oosouji.GameRootController.State.GAME, YokaiState());
			Until(() => YokaiState() == Com.Soft.Samurai.Oosouji.GameRootController.State.TIMEUP, 15f);
			Assert.True(Field<bool>(page, "m_Gameover"));
			var landed = Landed();
			DrawLine(SameColour(2, landed));
			Assert.DoesNotContain(landed, b => b.IsDead);
		}

		[Fact]
		public void BlocksPiledOverTheDeadLineEndTheGame()
		{
			var page = ToYokaiPlay(8f);
			var dead = Field<GameObject>(Com.Soft.Samurai.Oosouji.DeadZoneController.Instance, "_deadLine");
			var warning = Field<GameObject>(Com.Soft.Samurai.Oosouji.DeadZoneController.Instance, "_warning");
			Assert.False(warning.activeSelf);
			dead.transform.position = Landed()[0].transform.position - new Vector3(0f, 0.01f, 0f); // the pile now stands above the line
			Run(0.5f);
			Assert.True(warning.activeSelf);
			Assert.Equal(Com.Soft.Samurai.Oosouji.GameRootController.State.GAME, YokaiState());
			Until(() => YokaiState() == Com.Soft.Samurai.Oosouji.GameRootController.State.GAMEOVER, 10f);
			Assert.True(Field<bool>(page, "m_Gameover"));
		}

		[Fact]
		public void ASkillHoldsTheSweepUntilItsEffectEnds()
		{
			var page = ToYokaiPlay(8f, p =>
			{
				var status = p.m_Define.m_PlayerStatusData; // the scene's stand-alone body skill: the circle delete, once
				Set(status, "Debug_MiniGame", MiniGameType.YOKAI);
				Set(status, "Debug_Skill_Body_EffectType", SkillEffectType.YOKAI_CIRCLE_DELETE);
				Set(status, "Debug_Skill_Body_Parameter", 3);
				Set(status, "Debug_Skill_Body_MaxUseInAGame", 1);
			});
			var player = Com.Soft.Samurai.Oosouji.PlayerController.Instance;
			Field<SkillUIBase>(Field<MinigameSingleHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill").OnButtonTap(0);
			Assert.True(player.IsUseSkillEffect());
			var line = SameColour(2, Landed());
			DrawLine(line); // no lines while the effect plays
			Assert.DoesNotContain(line, b => b.IsDead);
			player.SkillStop(); // the effect animation's closing event
			Assert.False(player.IsUseSkillEffect());
			DrawLine(line);
			Assert.All(line, b => Assert.True(b.IsDead));
		}

		// Yokai Sweeper in play with the scene's stand-alone skills on its two buttons (body, foot)
		static YokaiSweeperController YokaiWithSkills(SkillEffectType body, int bodyParam, SkillEffectType foot, int footParam)
		{
			return ToYokaiPlay(8f, p =>
			{
				var status = p.m_Define.m_PlayerStatusData;
				Set(status, "Debug_MiniGame", MiniGameType.YOKAI);
				Set(status, "Debug_Skill_Body_EffectType", body);
				Set(status, "Debug_Skill_Body_Parameter", bodyParam);
				Set(status, "Debug_Skill_Body_MaxUseInAGame", 1);
				Set(status, "Debug_Skill_Foot_EffectType", foot);
				Set(status, "Debug_Skill_Foot_Parameter", footParam);
				Set(status, "Debug_Skill_Foot_MaxUseInAGame", 1);
			});
		}

		// a skill button tapped: the skill's effect (a prefab whose animation calls T's events) as the player shows it
		static T TapSkill<T>(YokaiSweeperController page, int button, string effect) where T : Component
		{
			var prefab = Resources.Load<GameObject>("Prefabs/MainGame/SkillEffect/" + effect);
			if (prefab.GetComponent<T>() == null) prefab.AddComponent<T>();
			Field<SkillUIBase>(Field<MinigameSingleHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill").OnButtonTap(button);
			Run(0.1f);
			return Field<GameObject>(Com.Soft.Samurai.Oosouji.PlayerController.Instance, "_skillEffectGameObject").GetComponent<T>();
		}

		static Com.Soft.Samurai.Oosouji.BaseBlockController[] Dropped()
		{
			return Com.Soft.Samurai.Oosouji.PopBlockController.Instance.GetComponentsInChildren<Com.Soft.Samurai.Oosouji.BaseBlockController>().Where(b => !(b is Com.Soft.Samurai.Oosouji.NormalBlockController)).ToArray();
		}

		[Fact]
		public void TheBigBlockAndRainbowSkillsDropTheirBlocksAndARainbowJoinsAnyColour()
		{
			var page = YokaiWithSkills(SkillEffectType.YOKAI_BIG_BLOCK, 2, SkillEffectType.YOKAI_RAINBOW, 1);
			Resources.Load<GameObject>("Prefabs/MainGame/Block/BigBlock").AddComponent<Com.Soft.Samurai.Oosouji.BaseBlockController>(); // the blocks' prefabs
			Set(Resources.Load<GameObject>("Prefabs/MainGame/Block/RainbowBlock").AddComponent<Com.Soft.Samurai.Oosouji.BaseBlockController>(), "_blockId", Com.Soft.Samurai.Oosouji.BaseBlockController.RAINBOW_BLOCK_ID);
			var player = Com.Soft.Samurai.Oosouji.PlayerController.Instance;
			var big = TapSkill<Com.Soft.Samurai.Oosouji.SkillBigBlockAnimation>(page, 0, "SkillBigBlock");
			Assert.True(Field<GameObject>(player, "_skillBigBlock").activeSelf);
			big.PopBlock(); // the effect's animation events
			big.AnimationComplete();
			Assert.Equal(2, Dropped().Length);
			Assert.False(player.IsUseSkillEffect() || Field<GameObject>(player, "_skillBigBlock").activeSelf);
			var rainbow = TapSkill<Com.Soft.Samurai.Oosouji.SkillRainbowAnimation>(page, 1, "SkillRainbow");
			rainbow.PopBlock();
			rainbow.AnimationComplete();
			var drop = Dropped().Single(b => b.BlockId == Com.Soft.Samurai.Oosouji.BaseBlockController.RAINBOW_BLOCK_ID);
			var landed = Landed()[0];
			drop.transform.position = landed.transform.position + new Vector3(0.5f, 0f, 0f); // fallen beside a yokai
			DrawLine(landed, drop);
			Assert.True(landed.IsDead && drop.IsDead);
			Assert.Equal(new[] { (int)SkillEffectType.YOKAI_BIG_BLOCK, (int)SkillEffectType.YOKAI_RAINBOW }, page.yokaiSweeperOutParam.CreateResult(0, 0).useSkill);
		}

		// the landed blocks laid in a row 0.6 apart, as the pile (Unity's Rigidbody2D, not followed here) would lay them
		static Com.Soft.Samurai.Oosouji.NormalBlockController[] Spread(Com.Soft.Samurai.Oosouji.NormalBlockController[] blocks)
		{
			for (int i = 1; i < blocks.Length; i++) blocks[i].transform.position = blocks[0].transform.position + new Vector3(0.6f * i, 0f, 0f);
			return blocks;
		}

		[Fact]
		public void TheDeleteAndColourChangeSkillsActOnTheBlocksInTheirCircle()
		{
			var page = YokaiWithSkills(SkillEffectType.YOKAI_CIRCLE_DELETE, 2, SkillEffectType.YOKAI_COLOR_CHANGE, 2);
			var landed = Spread(Landed());
			var centre = landed[0].transform.position;
			Func<Com.Soft.Samurai.Oosouji.NormalBlockController, bool> inCircle = b => Vector2.Distance(b.transform.position, centre) <= 1f;
			var inside = UnityEngine.Object.FindObjectsOfType<Com.Soft.Samurai.Oosouji.NormalBlockController>().Count(b => !b.IsDead && inCircle(b)); // landed or still coming
			var delete = TapSkill<Com.Soft.Samurai.Oosouji.SkillDeleteAnimation>(page, 0, "SkillDelete");
			Field<GameObject>(delete, "_targetPoint").transform.position = centre;
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Com.Soft.Samurai.Oosouji.SkillDeleteAnimation>()); // one effect, one sweep
			delete.DeleteBlock();
			delete.AnimationComplete();
			Assert.All(landed, b => Assert.Equal(inCircle(b), b.IsDead)); // the first two of the row
			Assert.Equal(inside, page.yokaiSweeperOutParam.deleteYokaiCount);
			Assert.True(Com.Soft.Samurai.Oosouji.MainGameController.Instance.Score > 0);
			Run(3f);
			landed = Spread(Landed());
			centre = landed[0].transform.position;
			Assert.Equal(2, landed.Count(inCircle));
			var change = TapSkill<Com.Soft.Samurai.Oosouji.SkillColorChangeAnimation>(page, 1, "SkillColorChange");
			Field<GameObject>(change, "_targetPoint").transform.position = centre;
			change.ColorChange();
			change.AnimationComplete();
			var kind = Com.Soft.Samurai.Oosouji.MainGameController.Instance.TokuteiYokaiBlockId;
			Assert.All(landed.Where(inCircle), b => Assert.Equal(kind, b.BlockId));
		}

		[Fact]
		public void ALuckyLinePopsATreasureThatFliesToThePlayer()
		{
			var page = ToYokaiPlay(8f, p =>
			{
				Set(p.m_Define.m_PlayerStatusData, "Debug_Luck", 1000); // luck 1000: a line of two always finds one
				Resources.Load<GameObject>("Prefabs/MainGame/Treasure").AddComponent<Com.Soft.Samurai.Oosouji.TreasureController>();
			});
			DrawLine(SameColour(2, Landed()));
			Run(0.1f);
			var treasure = Find<Com.Soft.Samurai.Oosouji.TreasureController>();
			Assert.NotNull(treasure);
			treasure.SendMessage("AnimationComplete"); // its appearance played out
			Run(2f);
			Assert.True(treasure == null); // it reached the player's end point and is gone
			var main = Com.Soft.Samurai.Oosouji.MainGameController.Instance;
			Assert.Equal(1, page.yokaiSweeperOutParam.CreateResult(main.TreasureBoxCount, main.MaxCombo).treasureBoxCount);
		}

		[Fact]
		public void TheHostOpensTheSelectSceneAndBackClosesIt()
		{
			Boot();
			var select = (WorbBomSelectSceneController)SSSceneManager.Instance.Screen("WorbBomSelectSceneController");
			Run(0.1f);
			Assert.Same(select, Find<WorbBomSelectSceneController>());
			select.OnKeyBack();
			Run(0.1f);
			Assert.Null(Find<WorbBomSelectSceneController>());
		}

		// what Word Bomb's game scene holds: the field, the node pool with its node prefab, the result mark
		static void WireWordBomb()
		{
			var scene = (WordBombSceneController)Resources.Load("WordBombSceneController", typeof(SSController));
			var field = Field<FieldManager>(scene, "m_FieldManager");
			var node = new GameObject("FieldNode");
			node.SetActive(false);
			node.AddComponent<UISprite>();
			var tile = node.AddComponent<NodeController>();
			// the tile's explosion: a two-frame run on its animation sprite
			var sprite = Field<UISprite>(tile, "m_SpriteAnimation");
			sprite.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
			sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_1" });
			sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_2" });
			var explosion = sprite.gameObject.AddComponent<UISpriteAnimationExt>();
			explosion.namePrefix = "bomb_";
			explosion.loop = false;
			Set(tile, "m_Animation", explosion);
			var pool = new GameObject("NodePool");
			pool.SetActive(false);
			pool.transform.SetParent(scene.transform, false);
			Set(pool.AddComponent<NodePool>(), "m_FieldNodePrefab", node);
			pool.SetActive(true);
			Child(scene, "Result", typeof(UISprite), typeof(Animation), typeof(ResultManager));
		}

		// the scene opened as the host opens it: the field of the given size laid
		static FieldManager OpenWordBomb(int size)
		{
			Boot();
			WireWordBomb();
			var scene = SSSceneManager.Instance.Screen("WordBombSceneController", size);
			var field = Field<FieldManager>(scene, "m_FieldManager");
			foreach (var tile in scene.GetComponentsInChildren<NodeController>(true)) // each tile's explosion end, wired to the field's count
				Field<UISpriteAnimationExt>(tile, "m_Animation").onFinished.Add(new EventDelegate(field, "UpdateOperatingNode"));
			Run(0.5f);
			return field;
		}

		static System.Collections.Generic.List<string> Answers(FieldManager field) { return Field<System.Collections.Generic.List<string>>(field, "m_ActiveAnswers"); }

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

		// a finger drawn over the tiles and lifted (NGUI's OnDragOver; the field reads the lift on its next step)
		static void Trace(params NodeController[] nodes)
		{
			foreach (var n in nodes) n.SendMessage("OnDragOver");
			Run(0.1f);
		}

		[Fact]
		public void WordBombLaysHiddenWordsAndTakesTheHintedOneTraced()
		{
			var field = OpenWordBomb(5);
			var hint = Field<UILabel>(field, "m_HintLabel");
			var answers = Answers(field);
			Assert.True(answers.Count >= 3);
			Assert.NotEqual("", hint.text);
			var word = answers[0];
			var first = hint.text;
			Trace(Spelling(field, word));
			Assert.DoesNotContain(word, Answers(field));
			Assert.NotEqual(first, hint.text);
			Assert.Equal("quiz_correct", ResultManager.Instance.GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void ATracedChainThatIsNotTheHintedWordIsRefused()
		{
			var field = OpenWordBomb(5);
			var answers = Answers(field);
			var other = Spelling(field, answers[answers.Count - 1]); // a hidden word, but not the hinted one
			Trace(other);
			Assert.Equal("quiz_failed", ResultManager.Instance.GetComponent<UISprite>().spriteName);
			Assert.Equal(answers.Count, Answers(field).Count);
		}

		[Fact]
		public void ATraceKeepsToAStraightLineAndPassesOverATileOffIt()
		{
			var field = OpenWordBomb(5);
			var word = Answers(field).First(a => a.Length >= 3); // the hinted word, or a longer one once the hint moves to it
			while (Answers(field)[Field<int>(field, "m_CurrentHint")] != word) field.OnNextHintTap();
			var tiles = Spelling(field, word);
			var nodes = Field<NodeController[][]>(field, "m_Fields").SelectMany(c => c).ToArray();
			var off = nodes.First(n => !tiles.Contains(n) && Vector3.Distance(n.transform.localPosition, tiles[1].transform.localPosition) < FieldManager.NODE_DISTANCE * 1.2f);
			Trace(new[] { tiles[0], tiles[1], off }.Concat(tiles.Skip(2)).ToArray()); // a bend onto a neighbour off the line
			Assert.Equal("quiz_correct", ResultManager.Instance.GetComponent<UISprite>().spriteName);
			Assert.DoesNotContain(word, Answers(field));
		}

		[Fact]
		public void TheBombTimerBlowsUpTheTakenTilesAndTheFieldRefills()
		{
			var field = OpenWordBomb(5);
			var word = Answers(field)[0];
			var tiles = Spelling(field, word);
			Trace(tiles);
			Assert.Equal("quiz_correct", ResultManager.Instance.GetComponent<UISprite>().spriteName);
			Until(() => ResultManager.Instance.GetComponent<UISprite>().spriteName == "time_up", 10f);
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
