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
			SetField(define, "m_MinigameHUD", hud);
			Field<GameObject>(hud, "m_LoadCover").AddComponent<Animation>();
			var skills = Child(hud, "m_Skill", typeof(SkillNoPopupUI)).GetComponent<SkillNoPopupUI>();
			SetField(hud, "m_Skill", skills);
			Field<UIButton>(skills, "m_RecoverButton").gameObject.AddComponent<BoxCollider>();
			SetField(skills, "m_SkillButtons", new[] { Child(skills, "Skill0", typeof(SkillButton)).GetComponent<SkillButton>(), Child(skills, "Skill1", typeof(SkillButton)).GetComponent<SkillButton>() });
		}

		static void SetField(object o, string name, object value)
		{
			var t = o.GetType();
			while (t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) == null) t = t.BaseType;
			t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);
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
			SetField(owner, field, digits);
			SetField(digits, "m_Grid", Child(digits, "m_Grid", typeof(UIGrid)).GetComponent<UIGrid>());
			SetField(digits, "m_NumberPrefab", new GameObject("Number", typeof(UISprite)));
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
			map.gameObject.AddComponent<CreateCookie>();
			map.gameObject.AddComponent<CreateFluits>();
			var monsters = map.gameObject.AddComponent<MonsterMoveController>();
			var life = map.gameObject.AddComponent<PacmanLife>();
			SetField(page, "m_Monsters", monsters);
			SetField(page, "m_Life", life);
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
			SetField(life, "hpAndTimeScr", time.hpAndTimeObj.GetComponent<LifeAndTime>());
			SetField(score, "m_Define", page.m_Define);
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
		public void ThePointSkillRaisesWhatACookieIsWorth()
		{
			var page = ToGame<PacmanController>(p =>
			{
				WirePacman(p);
				var status = p.m_Define.m_PlayerStatusData; // the scene's stand-alone body skill: points x2, once
				SetField(status, "Debug_MiniGame", MiniGameType.PACMAN);
				SetField(status, "Debug_Skill_Body_EffectType", SkillEffectType.PACMAN_POINT);
				SetField(status, "Debug_Skill_Body_Parameter", 200);
				SetField(status, "Debug_Skill_Body_MaxUseInAGame", 1);
			});
			Run(2.2f);
			var hud = Field<MinigameSingleHUD>(page.m_Define, "m_MinigameHUD");
			Field<SkillUIBase>(hud, "m_Skill").OnButtonTap(0);
			Run(1.5f);
			Assert.Equal(40, Field<PacmanScore>(page, "m_Score").getScorePoint()); // the two cookies on its row at 20
			Field<SkillUIBase>(hud, "m_Skill").OnButtonTap(0); // used up
			Assert.Equal(1, Field<MissionSingleResultPacman>(page, "result").useSkillNum);
		}

		[Fact]
		public void TimeRunningOutEndsTheGame()
		{
			var page = ToGame<PacmanController>(WirePacman);
			Run(80f);
			Assert.Equal(typeof(PacmanController), CurrentPage);
			Assert.False(Field<bool>(page, "m_Gameover"));
			Until(() => Field<bool>(page, "m_Gameover"), 20f); // the easy stage's 90 s, the player never caught
			Assert.Equal(3, Field<PacmanLife>(page, "m_Life").getLife());
		}

		// what Yokai Sweeper's scene joins under its page: the game root and its parts (singletons found by Instance)
		static void WireYokai(YokaiSweeperController page)
		{
			var root = Field<Com.Soft.Samurai.Oosouji.GameRootController>(page, "m_GameRoot");
			SetField(page.m_Define.m_PlayerStatusData, "Debug_MissionDifficulty", 1); // the scene's stand-alone setting: the first class
			SetField(root, "_yokaiSweeperController", page);
			foreach (var t in new[] { typeof(Com.Soft.Samurai.Oosouji.MasterDataManager), typeof(Com.Soft.Samurai.Oosouji.GameResourceManager), typeof(Com.Soft.Samurai.Oosouji.ReadyGoController),
				typeof(Com.Soft.Samurai.Oosouji.PopBlockController), typeof(Com.Soft.Samurai.Oosouji.MainGameController), typeof(Com.Soft.Samurai.Oosouji.BlockDragController),
				typeof(Com.Soft.Samurai.Oosouji.PlayerController), typeof(Com.Soft.Samurai.Oosouji.DeadZoneController), typeof(Com.Soft.Samurai.Oosouji.GameOverController), typeof(Com.Soft.Samurai.Oosouji.ComboController) })
				Child(root, t.Name, t);
			var ready = root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.ReadyGoController>(true);
			Field<GameObject>(ready, "_readyGoAnimationGameObject").AddComponent<Com.Soft.Samurai.Oosouji.ReadyGoAnimationController>();
			Field<GameObject>(root.GetComponentInChildren<Com.Soft.Samurai.Oosouji.PopBlockController>(true), "_normalBlock").AddComponent<Com.Soft.Samurai.Oosouji.NormalBlockController>();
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
		static void DrawLine(params Com.Soft.Samurai.Oosouji.NormalBlockController[] blocks)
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
				SetField(status, "Debug_MiniGame", MiniGameType.YOKAI);
				SetField(status, "Debug_Skill_Body_EffectType", SkillEffectType.YOKAI_CIRCLE_DELETE);
				SetField(status, "Debug_Skill_Body_Parameter", 3);
				SetField(status, "Debug_Skill_Body_MaxUseInAGame", 1);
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
			node.AddComponent<NodeController>();
			var pool = new GameObject("NodePool");
			pool.SetActive(false);
			pool.transform.SetParent(scene.transform, false);
			SetField(pool.AddComponent<NodePool>(), "m_FieldNodePrefab", node);
			pool.SetActive(true);
			Child(scene, "Result", typeof(UISprite), typeof(Animation), typeof(ResultManager));
		}

		// the scene opened as the host opens it: the field of the given size laid
		static FieldManager OpenWordBomb(int size)
		{
			Boot();
			WireWordBomb();
			var scene = SSSceneManager.Instance.Screen("WordBombSceneController", size);
			Run(0.5f);
			return Field<FieldManager>(scene, "m_FieldManager");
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
		public void TheBombTimerRemovesTheTakenTilesWhenItRunsOut()
		{
			var field = OpenWordBomb(5);
			var word = Answers(field)[0];
			var tiles = Spelling(field, word);
			Trace(tiles);
			Assert.Equal("quiz_correct", ResultManager.Instance.GetComponent<UISprite>().spriteName);
			Until(() => ResultManager.Instance.GetComponent<UISprite>().spriteName == "time_up", 10f);
			Run(0.5f);
			Assert.Equal(FieldStatus.Hiding, field.Status);
			Assert.All(tiles, t => Assert.Equal("", t.GetLabel())); // blown up, one after the other
		}
	}
}
