using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Beltelio;
using Newtonsoft.Json.Linq;
using Solnelix.Models;
using UnityEngine;
using Xunit;
using ZendeTra;

namespace Game.Tests
{
	public class MissionTests : Play
	{
		string dataDir;

		// the shipped data (the Daifugo class, its mission 4101 of 10 stamina and three normas) with the player's stamina
		string DaifugoData(int stamina = 50)
		{
			dataDir = Path.Combine(Path.GetTempPath(), "mission-tests-" + Guid.NewGuid().ToString("N"));
			Copy(Player.Boot.DefaultDataDir, dataDir);
			var userinfo = Path.Combine(dataDir, "api", "userinfo.json");
			File.WriteAllText(userinfo, File.ReadAllText(userinfo).Replace("\"stamina\": 50", "\"stamina\": " + stamina));
			return dataDir;
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		// the title's own steps once a registered player taps it: master data, sign-in; then the home's mission button
		// (`wire` sets what the scenes reached later hold, before any page wakes)
		internal static MissionSceneController ToMissionScreen(string data, Action wire = null)
		{
			SignIn(data);
			WireMissionScene((MissionSceneController)Resources.Load(PagePath(typeof(MissionSceneController2)), typeof(Beltelio.UI.Page)));
			if (wire != null) wire();
			NavigationHelper.Instance.Navigate(typeof(MissionSceneController), null);
			Until(() => MissionSceneController.Instance != null && typeof(MissionSceneController).IsAssignableFrom(CurrentPage), 10f);
			var scene = MissionSceneController.Instance;
			Until(() => Field<object>(scene, "m_ListClassData") != null, 10f);
			return scene;
		}

		// the title's own steps, with the boot scene's objects the screens after the home use
		static void SignIn(string data)
		{
			Boot(data);
			PlayerPrefs.SetString("SolnelixSessionContext_PlayerToken", "token");
			Until(() => CurrentPage == typeof(TitleSceneController), 10f);
			Done(SystemManager.Instance.App.BootAsync());
			Done(SystemManager.Instance.Model.SignInAsync());
			// the global UI's popups as its scene gives them: the shortcut popup
			var shortcut = new GameObject("ShortcutPopup").AddComponent<GlobalUIShortcutPopupController>();
			shortcut.transform.SetParent(GlobalUIController.Instance.transform, false);
			Set(GlobalUIController.Instance, "m_Popups", new GlobalUIPopupBaseController[] { shortcut });
			// the avatar atlas packed from the avatar art bundles, which are not shipped: a blank atlas
			var atlas = new GameObject("share");
			atlas.transform.SetParent(ShareTexture.Instance.transform, false);
			typeof(ShareTexture).GetProperty("Atlas").SetValue(ShareTexture.Instance, atlas.AddComponent<UIAtlas>());
			Rig(Field<AvatarController>(LiveThumbTexture.Instance, "m_AvatarController"));
			// the thumbnail's alpha masks (art): as large as any crop
			Set(LiveThumbTexture.Instance, "m_Sample", new Texture2D(512, 512));
			Set(LiveThumbTexture.Instance, "m_SmallSample", new Texture2D(512, 512));
			// the boot scene's mission model handle (a scene object that no code creates)
			new GameObject("MissionModelHandle").AddComponent<MissionModelHandle>().transform.SetParent(GameObject.Find("ZendeTra").transform, false);
		}

		// the page prefab that the navigation loads for a page type (its route res://<type> read as PageHelper reads it)
		static string PagePath(Type page)
		{
			return new Uri("res://" + page.FullName).GetComponents(UriComponents.Host | UriComponents.Path, UriFormat.Unescaped);
		}

		// what the mission scene's prefab holds: the class wheel's six items and its scrolling panel, the list's item prefab
		static void WireMissionScene(MissionSceneController scene)
		{
			var circle = Field<CircleMissionController>(scene, "m_ListMinigameCtrl");
			foreach (Transform child in circle.transform.Cast<Transform>().ToArray()) child.SetParent(circle.transform.parent, false);
			for (int i = 0; i < 6; i++)
			{
				var wheelItem = new GameObject("Class" + i);
				wheelItem.transform.SetParent(circle.transform, false);
				wheelItem.AddComponent<UISprite>();
				var state = wheelItem.AddComponent<MissionStateController>();
				Field<UISprite>(state, "_titleSprite").gameObject.AddComponent<TweenScale>();
			}
			var slider = Field<UIPanel>(circle, "_sliderPanel").gameObject;
			slider.AddComponent<UIScrollView>();
			slider.AddComponent<UICenterOnChild>();
			var counter = Field<TimeDisplayController>(Field<MissionMatchingController>(scene, "m_MatchingController"), "m_TimeCounter");
			Child<UIGrid>(counter, "m_Grid");
			Set(counter, "m_NumberPrefab", Digit());
			// the matching's four player slots
			var matching = Field<MissionMatchingController>(scene, "m_MatchingController");
			Set(matching, "m_Slots", Enumerable.Range(0, 4).Select(i =>
			{
				var slot = new GameObject("Slot" + i);
				slot.transform.SetParent(matching.transform, false);
				var c = slot.AddComponent<MatchingSlot>();
				Fill(slot, 4);
				return c;
			}).ToArray());
			var chara = AvatarPrefab();
			Set(Field<MissionCharaAvatar>(scene, "m_Charas"), "m_CharaPrefab", chara);
			Set(Field<MissionCharaAvatar>(Field<MissionMatchingController>(scene, "m_MatchingController"), "m_Charas"), "m_CharaPrefab", chara);
			var prefab = new GameObject("MissionItem");
			prefab.SetActive(false);
			var item = prefab.AddComponent<MissonItemController>();
			Set(item, "m_Widget", prefab.transform.Find("m_Widget").gameObject.AddComponent<UISprite>());
			var list = Field<MissionListController>(Field<MinigameClassController>(scene, "m_ClassController"), "m_MissionList");
			Set(list, "m_Prefab", prefab);
			Child<UIScrollView>(list, "m_ScrollView");
			Child<UIScrollBar>(list, "m_SrollBar");
			Set(list, "m_Class", Field<MinigameClassController>(scene, "m_ClassController"));
			// the classroom's platforms and its three NPC avatars
			Set(scene, "m_PlatformPosition", Enumerable.Repeat(Vector3.zero, 6).ToList());
			Set(scene, "m_NPCs", Enumerable.Range(0, 3).Select(_ => UnityEngine.Object.Instantiate(AvatarPrefab()).GetComponent<AvatarController>()).ToArray());
		}

		// the sprite-digit prefab of the scenes' number displays
		static GameObject Digit()
		{
			var digit = new GameObject("Digit");
			digit.SetActive(false);
			digit.AddComponent<UISprite>();
			return digit;
		}

		// an avatar rig as the scenes' avatar prefab holds it: each part's sprite under its limb's sprite
		static GameObject AvatarPrefab()
		{
			// an active prefab root (its copies wake) kept in an inactive holder (the prefab itself does not)
			var holder = new GameObject("CharaPrefab");
			holder.SetActive(false);
			var go = new GameObject("Chara");
			go.transform.SetParent(holder.transform, false);
			Rig(go.AddComponent<AvatarController>());
			go.AddComponent<Animation>();
			go.AddComponent<CharacterAnimeController>().charaObj = go;
			return go;
		}

		// a prefab carrying a behaviour with all its parts
		static GameObject Prefab<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.AddComponent<T>();
			Fill(go, 6);
			return go;
		}

		// the scene's objects below the depth where the engine's placeholders stop: every empty object field of the
		// prefab's behaviours gets its own child object (carrying the field's component), as the scene's data would
		internal static void Fill(GameObject root, int depth)
		{
			if (depth == 0) return;
			foreach (var c in root.GetComponents<MonoBehaviour>())
			{
				for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
						var ft = f.FieldType;
						var et = ft.IsArray ? ft.GetElementType() : null;
						if (et != null && (et == typeof(GameObject) || (typeof(Component).IsAssignableFrom(et) && !et.IsAbstract)) && ((Array)f.GetValue(c) ?? new object[0]).Length == 0)
						{
							var items = Array.CreateInstance(et, 4);
							for (int i = 0; i < 4; i++)
							{
								var go = new GameObject(f.Name + i);
								go.transform.SetParent(c.transform, false);
								items.SetValue(et == typeof(GameObject) ? go : (object)go.AddComponent(et), i);
							}
							f.SetValue(c, items);
							continue;
						}
						if (f.GetValue(c) as UnityEngine.Object != null) continue;
						if (ft == typeof(GameObject) || ft == typeof(Transform) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
						{
							var go = new GameObject(f.Name);
							go.transform.SetParent(c.transform, false);
							f.SetValue(c, ft == typeof(GameObject) ? go : ft == typeof(Transform) ? (object)go.transform : go.AddComponent(ft));
						}
					}
				}
			}
			foreach (Transform child in root.transform.Cast<Transform>().ToArray()) Fill(child.gameObject, depth - 1);
		}

		// the paper doll's sprites as its prefab nests them: each part on its body part's sprite
		static void Rig(AvatarController avatar)
		{
			foreach (var f in typeof(AvatarController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(f => f.FieldType == typeof(UISprite)))
			{
				var part = (UISprite)f.GetValue(avatar);
				if (part == null || part.transform.parent.GetComponent<UISprite>() != null) continue;
				var limb = new GameObject(f.Name + "Base");
				limb.AddComponent<UISprite>();
				limb.transform.SetParent(part.transform.parent, false);
				part.transform.SetParent(limb.transform, false);
			}
		}

		// a field that the scene sets to an object of its own (one the engine's placeholders leave empty this deep)
		internal static T Child<T>(Component owner, string field) where T : Component
		{
			var value = Field<UnityEngine.Object>(owner, field);
			if (value != null) return (T)value;
			var go = new GameObject(field);
			go.transform.SetParent(owner.transform, false);
			var c = go.AddComponent<T>();
			Set(owner, field, c);
			return c;
		}

		static void Done(Operation op)
		{
			Until(() => op.IsCompleted, 10f);
			Assert.True(op.Success, op.Exception == null ? "failed" : op.Exception.ToString());
		}



		// what a tap on the wheel's Daifugo class does (CircleMissionController -> MissionSceneController.OnSelectMinigame)
		internal static MissonItemController[] OpenDaifugoClass(MissionSceneController scene)
		{
			return OpenClass(scene, MiniGameType.DAIFUGO);
		}

		internal static MissonItemController[] OpenClass(MissionSceneController scene, MiniGameType type)
		{
			var classes = Field<System.Collections.Generic.List<ClassData>>(scene, "m_ListClassData");
			var index = classes.FindIndex(c => c.MiniGameType == type);
			typeof(MissionSceneController).GetMethod("OnSelectMinigame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene, new object[] { index });
			Run(1);
			return Field<System.Collections.Generic.List<MissonItemController>>(Field<MissionListController>(Field<MinigameClassController>(scene, "m_ClassController"), "m_MissionList"), "m_Items").ToArray();
		}

		[Fact]
		public void TheDaifugoClassListsItsMissionWithItsStamina()
		{
			var scene = ToMissionScreen(DaifugoData());
			var items = OpenDaifugoClass(scene);
			var classes = Field<MinigameClassController>(scene, "m_ClassController");
			Assert.Equal("大富豪", Field<UILabel>(classes, "m_ClassName").text);
			Assert.Equal(4101, items.Single().GetData().Id);
			Assert.Equal("10", Field<UILabel>(items[0], "m_StaminaLabel").text);
		}

		[Fact]
		public void TooLittleStaminaOpensTheRecoveryPopupInsteadOfMatching()
		{
			var scene = ToMissionScreen(DaifugoData(stamina: 5));
			var items = OpenDaifugoClass(scene);
			Field<UIButton>(items[0], "m_Button").SendMessage("OnClick");
			Run(1);
			var classes = Field<MinigameClassController>(scene, "m_ClassController");
			classes.OnStartTap();
			Run(1);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<StaminaRecoveryPopupController>());
			Assert.Null(MissionModel.Instance.CurrentTeam);
		}

		[Fact]
		public void TimeWarpSendsEachMultiplayerGameToItsPage()
		{
			Assert.Equal(typeof(DaifugoSceneController), TimeWarpSceneController.GetGamePage(MiniGameType.DAIFUGO));
			Assert.Equal(typeof(MagicalFireSceneController), TimeWarpSceneController.GetGamePage(MiniGameType.MagicalWord));
			Assert.Equal(typeof(SlotQuizController), TimeWarpSceneController.GetGamePage(MiniGameType.ChainSlot));
			Assert.Equal(typeof(Bingo.BingoQuizSceneController), TimeWarpSceneController.GetGamePage(MiniGameType.BINGO));
			Assert.Equal(typeof(TruckQuizController), TimeWarpSceneController.GetGamePage(MiniGameType.TruckRunner));
			Assert.Null(TimeWarpSceneController.GetGamePage(MiniGameType.LOBBY));
		}

		// a Daifugo handle that records what the binder calls on it
		class RecordingHandle : DaifugoEventHandle
		{
			public static readonly string[] Behaviors = { SHOW_CHOOSE_CARD, SHOW_PHASE_TIMEUP, SHOW_TURN_USER };
			public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
			protected override void ShowChooseCard(Solnelix.MiniGames.DaifugoData data, int playerIndex, int work1, int work2, int work3, int work4, int flg)
			{
				Calls.Add("card " + playerIndex + ":" + work1 + "," + work2 + "," + work3 + "," + work4 + " " + flg);
			}
			protected override void ShowPhaseTimeUp() { Calls.Add("timeup"); }
			protected override void ShowTurnUser(int playerIndex, string message) { Calls.Add("turn " + playerIndex + " " + message); }
		}

		[Fact]
		public void TheBinderTurnsTheGameEventsIntoTheHandlesCalls()
		{
			Boot();
			var game = Solnelix.MiniGames.MiniGameFactory.Create(MiniGameType.DAIFUGO);
			try
			{
				var handle = new GameObject("Handle").AddComponent<RecordingHandle>();
				Solnelix.MiniGames.MiniGameBinder.BindBehavior(game, handle, RecordingHandle.Behaviors);
				var data = new Solnelix.MiniGames.DaifugoData();
				Solnelix.MiniGames.MiniGameBinder.RaiseEvent(game, "choose card", new object[] { data, 2, 0, 1, -1, -1, 1 });
				Solnelix.MiniGames.MiniGameBinder.RaiseEvent(game, "phase time up", new object[] { data });
				Solnelix.MiniGames.MiniGameBinder.RaiseEvent(game, "turn user", new object[] { data, 3, "go" });
				Solnelix.MiniGames.MiniGameBinder.RaiseEvent(game, "skill used", new object[] { data, 0, 0 });
				Assert.Equal(new[] { "card 2:0,1,-1,-1 1", "timeup", "turn 3 go" }, handle.Calls);
				UnityEngine.Object.DestroyImmediate(handle.gameObject);
				Solnelix.MiniGames.MiniGameBinder.RaiseEvent(game, "phase time up", new object[] { data });
				Assert.Equal(3, handle.Calls.Count);
			}
			finally { game.Dispose(); }
		}

		// what the Daifugo scene's prefab holds
		internal static DaifugoSceneController WireDaifugo()
		{
			var page = (DaifugoSceneController)Resources.Load(PagePath(typeof(DaifugoSceneController)), typeof(Beltelio.UI.Page));
			Child<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD");
			Set(page.m_Define, "m_PlayerStatusPrefab", Prefab<WesternDaifugoPlayerState>());
			Set(page.m_Desk, "m_CardPrefab", Prefab<CardBase>());
			Fill(page.gameObject, 8);
			foreach (var n in page.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", Digit());
			foreach (var a in page.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			foreach (var h in page.GetComponentsInChildren<MinigameHUDBase>(true)) Field<GameObject>(h, "m_LoadCover").AddComponent<Animation>();
			foreach (var g in page.GetComponentsInChildren<MinigameGuideController>(true))
			{
				Set(g, "m_MissionIntroPrefab", Prefab<MissionIntroAnim>());
				Field<GameObject>(g, "m_StartAnimPrefab").AddComponent<ScaleInAnim>();
				Field<GameObject>(g, "m_StartAnimPrefab").AddComponent<ScaleOutAnim>();
			}
			Animations(page);
			Animations(Field<GameObject>(page.m_Define, "m_PlayerStatusPrefab").transform);
			return page;
		}

		[Fact]
		public void AMatchedTeamIsHandedToDaifugoWhichDealsAndPlaysTheShippedMatch()
		{
			var scene = ToMissionScreen(DaifugoData());
			WireDaifugo();
			var items = OpenDaifugoClass(scene);
			Field<UIButton>(items[0], "m_Button").SendMessage("OnClick");
			Run(1);
			Field<MinigameClassController>(scene, "m_ClassController").OnStartTap();
			Until(() => CurrentPage == typeof(TimeWarpSceneController), 20f);
			Until(() => CurrentPage == typeof(DaifugoSceneController), 10f);
			Assert.Equal(4101, MissionModel.Instance.CurrentTeam.MissionData.Id);
			// the realtime stand-in's match: the deal, then player 2 plays three nines
			var desk = DaifugoSceneController.Instance.m_Desk;
			Until(() => desk.OnDeskCards != null && desk.OnDeskCards.Pair == 3, 60f);
			Assert.Equal(new[] { CardNumber.C3, CardNumber.C7, CardNumber.CK },
				desk.m_PlayerCards[0].Where(c => c.m_Card.Player == 0).Select(c => c.m_Card.Number).ToArray());
			Assert.Equal(1, desk.OnDeskCards.GlobalID);
			Assert.Equal(CardNumber.C9, desk.OnDeskCards.Number);
		}

		// the legacy Animation that the scene's art gives each animated object of the game page (clips are art: blank here)
		internal static void Animations(Component page)
		{
			foreach (var t in page.GetComponentsInChildren<Transform>(true))
				if (t.GetComponent<Animation>() == null) t.gameObject.AddComponent<Animation>();
			foreach (var g in page.GetComponentsInChildren<MiniGameHPGauge>(true)) Field<GameObject>(g, "m_HPGaugeEffect").AddComponent<ParticleSystem>();
		}

		// the mission scene's result panel (a prefab of the scene's data)
		internal static void ResultPanelData()
		{
			var panel = Prefab<MissionResultController>();
			foreach (var b in panel.GetComponentsInChildren<MissionGetItemBoardController>(true)) b.gameObject.AddComponent<UIWidget>();
			panel.GetComponentInChildren<MissionResultStatisticsController>(true).gameObject.AddComponent<UIWidget>();
			var addFriend = panel.GetComponentInChildren<MissionAddFriendController>(true);
			addFriend.gameObject.AddComponent<UIWidget>();
			foreach (var item in panel.GetComponentsInChildren<MissionAddFriendItem>(true)) Set(item, "m_MissionAddFriendController", addFriend);
			foreach (var n in panel.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", Digit());
			var quotaItem = Prefab<QuotaItemController>();
			quotaItem.AddComponent<Animation>();
			Set(panel.GetComponentInChildren<MissionQuotaController>(true), "m_ItemPrefab", quotaItem);
			// the stamp card: its panel and animation, five stamps
			var card = Prefab<QuotaBonusCardsController>();
			card.AddComponent<UIPanel>();
			card.AddComponent<Animation>();
			Set(card.GetComponent<QuotaBonusCardsController>(), "m_Stamps", Enumerable.Range(0, 5).Select(i =>
			{
				var stamp = new GameObject("Stamp" + i);
				stamp.transform.SetParent(card.transform, false);
				var c = stamp.AddComponent<GoodStampController>();
				Fill(stamp, 4);
				return c;
			}).ToArray());
			Set(panel.GetComponentInChildren<MissionQuotaController>(true), "m_BonusCardPrefab", card);
			Set(panel.GetComponentInChildren<MissionGetItemBoardController>(true), "m_ItemPrefab", Prefab<MissionGetItemController>());
			Set(Resources.Load(PagePath(typeof(MissionSceneController2)), typeof(Beltelio.UI.Page)), "m_ResultPanelPrefab", panel);
		}

		// from the mission screen through matching to the game's page, the HUD's skill bar and the result panel as the scenes hold them
		static DaifugoSceneController StartMatch(string data)
		{
			var scene = ToMissionScreen(data, () =>
			{
				var page = WireDaifugo();
				// the HUD's skill bar (the scene's SkillUI: its buttons, the recovery button with its collider, the cut-in prefab)
				var skills = Child<SkillUI>(Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill");
				Fill(skills.gameObject, 6);
				Field<UIButton>(skills, "m_RecoverButton").gameObject.AddComponent<BoxCollider>();
				Set(skills, "m_CutInPrefab", Prefab<SkillCutInController>());
				Set(Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD"), "m_RetireButtonColl", new GameObject("Retire").AddComponent<BoxCollider>());
				foreach (var g in page.GetComponentsInChildren<MinigameGuideController>(true)) Field<GameObject>(g, "m_TimeUpPrefab").AddComponent<ScaleInAnim>();
				ResultPanelData();
			});
			var items = OpenDaifugoClass(scene);
			Field<UIButton>(items[0], "m_Button").SendMessage("OnClick");
			Run(1);
			Field<MinigameClassController>(scene, "m_ClassController").OnStartTap();
			Until(() => CurrentPage == typeof(DaifugoSceneController), 30f);
			return DaifugoSceneController.Instance;
		}

		// from the mission screen through matching and the shipped match to its end and the return to the mission scene
		static void PlayTheMatch(string data)
		{
			StartMatch(data);
			// the match plays out to the server's time up; the game end posts the finish and goes back with its result
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 120f);
		}

		// the shipped match with the player holding the Daifugo class's x-ray skill (two uses): the server answers each use
		// with its broadcast and plays on only after it: the next play and turn after the skill, the turn's result after the recovery
		string SkillMatchData()
		{
			var dir = DaifugoData();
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
			// the button opens its description, whose active button uses it: the server's broadcast shows the cut-in
			button.SendMessage("OnClick");
			var description = Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup");
			Assert.Equal("のぞき見", Field<UILabel>(description, "m_SkillName").text);
			description.OnActiveTap();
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
			skills.RecoverySkillTap();
			Until(() => Find<SkillRecoveryPopupController>() != null, 5f);
			Find<SkillRecoveryPopupController>().OnUseMedicineTap();
			Until(() => ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond == 5 && Find<SkillRecoveryPopupController>() == null, 10f);
		}

		[Fact]
		public void TheFrameShowsTheIntroTheTurnsTimeAndHPAndTheRetirePopupLeavesTheMatch()
		{
			// the shipped match up to the other player's turn and a state update in it, where the server waits
			var data = DaifugoData();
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
			hud.OnRetire();
			Until(() => Find<QuitMiniGamePopupController>() != null, 5f);
			Assert.False(hud.IsBotton());
			Find<QuitMiniGamePopupController>().btnContinue.SendMessage("OnClick");
			Until(() => Find<QuitMiniGamePopupController>() == null, 5f);
			Assert.True(hud.IsBotton());
			// giving up leaves the room and the mission, back to the mission screen
			hud.OnRetire();
			Until(() => Find<QuitMiniGamePopupController>() != null, 5f);
			Find<QuitMiniGamePopupController>().btnGiveup.SendMessage("OnClick");
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 30f);
			Assert.Null(MissionModel.Instance.CurrentTeam);
			Assert.Null(Solnelix.MiniGames.MiniGame.Current);
		}

		[Fact]
		public void TheMatchEndsAtTimeUpAndItsResultOpensOnTheMissionScreen()
		{
			PlayTheMatch(DaifugoData());
			var mission = MissionSceneController.Instance;
			var result = Field<MissionResultController>(mission, "m_ResultController");
			Assert.NotNull(result);
			Assert.Equal(1200, Field<MissionResult>(result, "m_Result").Score);
			Assert.Null(MissionModel.Instance.CurrentTeam);
			// the finish's answer is kept: the mission cleared once, the class's best score
			Assert.Equal(1, Beltelio.Data.GameDb.From<MissionProgress>().Single(p => p.MissionId == 4101).ClearCount);
			Assert.Equal(1200, Beltelio.Data.GameDb.From<MiniGameMastery>().Single(m => m.MiniGameType == MiniGameType.DAIFUGO).HighScore);
			// the result's first step, the statistics (score, coin, friend points), closed by the next button
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			var statistics = Field<MissionResultStatisticsController>(result, "m_Statistics");
			Assert.True(statistics.gameObject.activeSelf);
			Assert.Equal(30, Field<int>(statistics, "m_PlayerCoin"));
			result.OnNextTap();
			// then the norma and experience: the mission's three normas, in their order
			var quota = Field<MissionQuotaController>(result, "m_Quota");
			Until(() => quota.gameObject.activeSelf && !statistics.gameObject.activeSelf && Field<bool>(result, "m_WaitNext"), 30f);
			Assert.Equal(new[] { "1かいクリアする", "スコア1000いじょう", "1いになる" },
				Field<System.Collections.Generic.List<QuotaItemController>>(quota, "m_Items").Select(i => Field<UILabel>(i, "m_Title").text).ToArray());
			// no team mates to thank: the next button closes the result and the mission list comes back
			result.OnNextTap();
			Until(() => result == null, 30f);
			Assert.True(Field<StaminaDisplayer>(mission, "m_StaminaObj").gameObject.activeSelf);
			Until(() => Field<Transform>(mission, "m_BackgroundTrans").localPosition.y == 0f, 5f);
			Assert.True(Field<Camera>(mission, "m_CircleCamera").enabled);
		}

		[Fact]
		public void TheResultShowsTheRewardsTheNormaClearedWithItsExperienceAndTheTeamMatesToBefriendAndThank()
		{
			// a team of three (a friend and a player met in the match); the match drops five diamonds and a skill medicine
			var data = DaifugoData();
			var entryFile = Path.Combine(data, "api", "mission", "entry.json");
			var entry = JObject.Parse(File.ReadAllText(entryFile));
			var finishFile = Path.Combine(data, "api", "mission", "finish.json");
			var finish = JObject.Parse(File.ReadAllText(finishFile));
			var others = new JArray();
			foreach (var (id, name, friend) in new[] { (2, "フレンドA", true), (3, "ライバル", false) })
			{
				var user = entry["result"]["user"][0].DeepClone();
				user["user"]["id"] = id;
				user["user"]["nickname"] = name;
				((JArray)entry["result"]["user"]).Add(user);
				var member = finish["result"]["member"]["self"].DeepClone();
				member["user"]["id"] = id;
				member["user"]["nickname"] = name;
				member["user"]["user_code"] = 100000 + id;
				member["rank"] = id;
				member["is_friend"] = friend;
				others.Add(member);
			}
			finish["result"]["member"]["others"] = others;
			// the norma "1かいクリアする" cleared (the player's first), the class's experience up to 150: level 2
			finish["result"]["user_mission_quota"] = new JArray(new JObject { ["mission_quota_id"] = 2, ["id"] = 2, ["value"] = 1, ["is_cleared"] = 1 });
			finish["result"]["user_mini_game"]["exp"] = 150;
			finish["result"]["user_mini_game"]["lv"] = 2;
			finish["result"]["user"] = JObject.Parse(File.ReadAllText(Path.Combine(data, "api", "userinfo.json")))["result"]["user"].DeepClone();
			finish["result"]["user"]["total_complete_mission_quota"] = 1;
			finish["result"]["drop_bonus"] = new JArray(new JObject { ["item_type"] = 2, ["item_id"] = 0, ["amount"] = 5 }, new JObject { ["item_type"] = 18, ["item_id"] = 0, ["amount"] = 1 });
			File.WriteAllText(entryFile, entry.ToString());
			File.WriteAllText(finishFile, finish.ToString());
			// the player's level in the Daifugo class before the match
			var userinfoFile = Path.Combine(data, "api", "userinfo.json");
			var userinfo = JObject.Parse(File.ReadAllText(userinfoFile));
			((JArray)userinfo["result"]["user_mini_game"]).Add(new JObject { ["mini_game_id"] = 4, ["lv"] = 1, ["exp"] = 4, ["high_score"] = 0, ["monthly_score"] = 0 });
			File.WriteAllText(userinfoFile, userinfo.ToString());
			PlayTheMatch(data);
			var result = Field<MissionResultController>(MissionSceneController.Instance, "m_ResultController");
			// the statistics with the rewards: the diamonds and the medicine on the item board
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			var board = Field<MissionGetItemBoardController>(Field<MissionResultStatisticsController>(result, "m_Statistics"), "m_GetItemBoard");
			var rewards = Field<System.Collections.Generic.List<MissionGetItemController>>(board, "m_GetItems");
			Assert.Equal(new[] { "_icon_item_game_dia", "icon_item_game_02" }, rewards.Select(r => Field<UISprite>(r, "m_IconSprite").spriteName).ToArray());
			result.OnNextTap();
			// the norma: the cleared one stamped; the class's experience bar runs from level 1 up to level 2
			var quota = Field<MissionQuotaController>(result, "m_Quota");
			Until(() => quota.gameObject.activeSelf, 30f);
			var exp = Field<MissionExpProgressController>(quota, "m_ExpProgressCtrl");
			Assert.Equal("1", Field<UILabel>(exp, "m_Level").text);
			Assert.Equal("次のレベルまであと96EXP", Field<UILabel>(exp, "m_NextLevelExp").text);
			Until(() => Field<bool>(result, "m_WaitNext"), 30f);
			Assert.Equal(new[] { true, false, false }, Field<System.Collections.Generic.List<QuotaItemController>>(quota, "m_Items").Select(i => i.IsFinish).ToArray());
			Assert.Equal("2", Field<UILabel>(exp, "m_Level").text);
			Assert.Equal("次のレベルまであと150EXP", Field<UILabel>(exp, "m_NextLevelExp").text);
			result.OnNextTap();
			// the team mates: the friend marked as one, the other with the request button, which sends a request
			var addFriend = Field<MissionAddFriendController>(result, "m_AddFriend");
			Until(() => addFriend.gameObject.activeSelf && Field<bool>(result, "m_WaitNext"), 30f);
			var mates = Field<MissionAddFriendItem[]>(addFriend, "m_Friends");
			Assert.Equal(new[] { "フレンドA", "ライバル" }, mates.Take(2).Select(m => Field<UILabel>(m, "m_PlayerName").text).ToArray());
			Assert.Equal(new[] { "icon_friend", "btn_request" }, mates.Take(2).Select(m => Field<UISprite>(m, "m_FriendIcon").spriteName).ToArray());
			Assert.False(mates[2].gameObject.activeSelf);
			mates[1].SendFriendRequest();
			Until(() => Find<CommonPopupController>() != null, 5f);
			Find<CommonPopupController>().OnYesTap();
			Until(() => Field<UISprite>(mates[1], "m_FriendIcon").spriteName == "btn_request_done", 10f);
			Assert.False(Field<UIButton>(mates[1], "m_AddFriendButton").enabled);
			// a thanks chosen for that mate is sent with the next button, which closes the result
			var thank = Field<UIToggle>(mates[1], "m_ThankToggle");
			Assert.True(thank.gameObject.activeSelf);
			thank.value = true;
			mates[1].OnThanksClick();
			var log = Logged(() =>
			{
				result.OnNextTap();
				Until(() => result == null, 30f);
			});
			Assert.Matches(@"\[HTTP\] POST \S*/api/thanks/send -> ", log);
		}

		// what the program logs (the game's Debug lines, the game server's) while `run` runs
		string Logged(Action run)
		{
			int from = Printed.Length;
			run();
			return Printed.Substring(from);
		}

		[Fact]
		public void AServerMessageTheGameCannotReadIsAnsweredAsAFatalErrorAndTheMatchGoesOn()
		{
			// the shipped match with a state update of broken JSON before the deal
			var data = DaifugoData();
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
		public void ASkillLightsAndIsUsedOnlyWithUsesLeftOutsideCommunicationAndInItsOwnGame()
		{
			Boot();
			var define = new GameObject("Define").AddComponent<WesternDaifugoDefine>();
			var xray = new JObject { ["id"] = 2, ["name"] = "のぞき見", ["icon"] = "skill_xray", ["max_use"] = 2, ["effect_type"] = 401 }.ToObject<SkillData>();
			var used = new System.Collections.Generic.List<int>();
			var button = new GameObject("Skill").AddComponent<SkillButton>();
			Assert.True(button.Init(MiniGameType.DAIFUGO, define, 1, xray, null, null, used.Add));
			// all uses left: it lights, and the recovery has nothing to restore
			button.SetRemain(2);
			button.SetActive(true);
			Assert.True(button.IsActive && button.IsMaxUsage);
			// not while the game waits for the server
			define.NowCommunicationShow(true);
			Assert.False(button.UseSkill());
			define.NowCommunicationShow(false);
			Assert.True(button.UseSkill());
			Assert.Equal(new[] { 1 }, used);
			Assert.False(button.IsActive);
			// a use spent: the recovery can restore it; none left: it no longer lights nor is used
			button.SetRemain(1);
			Assert.False(button.IsMaxUsage);
			button.SetRemain(0);
			button.SetActive(true);
			Assert.False(button.IsActive);
			Assert.False(button.UseSkill());
			Assert.Equal(new[] { 1 }, used);
			// a skill of another class has no button in this game
			var other = new GameObject("Other").AddComponent<SkillButton>();
			other.Init(MiniGameType.DAIFUGO, define, 0, new JObject { ["id"] = 1, ["icon"] = "skill_time", ["max_use"] = 1, ["effect_type"] = 101 }.ToObject<SkillData>(), null, null, used.Add);
			Assert.False(other.CanUseInCurrentMinigame || other.gameObject.activeSelf);
		}

		[Fact]
		public void AMemberAlreadyThankedCannotBeThankedAgain()
		{
			ToMissionScreen(DaifugoData());
			var json = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "api", "mission", "finish.json")))["result"];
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
		public void TheGameLevelPageShowsEachClassAndATapOpensItsLevelPopup()
		{
			SignIn(DaifugoData());
			// the page's scene: the banner of plant pages (five plants a page) on its grid
			var page = (GameLevelSceneController)Resources.Load(PagePath(typeof(GameLevelSceneController)), typeof(Beltelio.UI.Page));
			var level = Field<GameLevelPageController>(page, "m_GameLevel");
			// (an active prefab root kept in an inactive holder, as AvatarPrefab)
			var holder = new GameObject("PlantPagePrefab");
			holder.SetActive(false);
			var plants = new GameObject("PlantPage");
			plants.transform.SetParent(holder.transform, false);
			plants.AddComponent<GamePlantPage>();
			Set(plants.GetComponent<GamePlantPage>(), "m_Plants", Enumerable.Range(0, 5).Select(i =>
			{
				var plant = new GameObject("Plant" + i);
				plant.transform.SetParent(plants.transform, false);
				return plant.AddComponent<GamePlantSet>();
			}).ToList());
			Set(Field<Teldanor.UIPrefabReference>(level, "m_Prefabs"), "m_Prefabs", new[] { plants });
			var bannerBase = Field<GameObject>(level, "m_BannerBase");
			bannerBase.AddComponent<UIGrid>();
			bannerBase.AddComponent<UICenterOnChild>();
			// the level popup's parts, deeper than the engine's placeholders go
			var levelPopup = (Component)Resources.Load(PagePath(typeof(GameLevelPopupController)), typeof(Beltelio.UI.Page));
			Fill(levelPopup.gameObject, 8);
			foreach (var a in levelPopup.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			var cell = Prefab<GameLevelCellController>();
			var check = Field<UIToggle>(cell.GetComponent<GameLevelCellController>(), "_checkBoxToggle").gameObject;
			check.AddComponent<BoxCollider>();
			check.AddComponent<UIButton>();
			Set(Field<GameLevelInfoController>(levelPopup, "m_DisplayController"), "_thankPrefab", cell);
			NavigationHelper.Instance.Navigate(typeof(GameLevelSceneController), null);
			Until(() => CurrentPage == typeof(GameLevelSceneController) && Field<bool>(Find<GameLevelSceneController>(), "m_IsReady"), 20f);
			var shown = Find<GameLevelSceneController>();
			var sets = Field<GameObject>(Field<GameLevelPageController>(shown, "m_GameLevel"), "m_BannerBase").GetComponentsInChildren<GamePlantSet>();
			var classes = Field<System.Collections.Generic.List<ClassData>>(shown, "m_data");
			Assert.Equal(classes.Select(c => c.Name), sets.Select(p => Field<UILabel>(p, "m_Title").text));
			// the plant of the class the player has played: its level popup with the player's rank in it
			sets[classes.FindIndex(c => c.Mastery != null)].OnClick();
			Until(() => Find<GameLevelPopupController>() != null, 10f);
			var popup = Find<GameLevelPopupController>();
			Assert.Equal("2", Field<UILabel>(Field<GameLevelController>(popup, "m_GameLevelController"), "_rankNum").text);
			// and who thanked the player in that class
			var thanks = Field<GameObject>(Field<GameLevelInfoController>(popup, "m_DisplayController"), "_thankBase").GetComponentsInChildren<GameLevelCellController>(true);
			Assert.Equal(new[] { "フレンドB" }, thanks.Select(c => Field<UILabel>(c, "_nameLabel").text).ToArray());
			popup.OnBackTap();
			Until(() => Find<GameLevelPopupController>() == null, 5f);
		}

		public override void Dispose()
		{
			if (Solnelix.MiniGames.MiniGame.Current != null) Solnelix.MiniGames.MiniGame.Current.Dispose();
			base.Dispose();
			if (dataDir != null) try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
