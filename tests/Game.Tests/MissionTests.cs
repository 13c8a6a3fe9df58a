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
		static MissionSceneController ToMissionScreen(string data)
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
			WireMissionScene((MissionSceneController)Resources.Load(PagePath(typeof(MissionSceneController2)), typeof(Beltelio.UI.Page)));
			NavigationHelper.Instance.Navigate(typeof(MissionSceneController), null);
			Until(() => MissionSceneController.Instance != null && typeof(MissionSceneController).IsAssignableFrom(CurrentPage), 10f);
			var scene = MissionSceneController.Instance;
			Until(() => Field<object>(scene, "m_ListClassData") != null, 10f);
			return scene;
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
		static void Fill(GameObject root, int depth)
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
		static T Child<T>(Component owner, string field) where T : Component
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
		static MissonItemController[] OpenDaifugoClass(MissionSceneController scene)
		{
			var classes = Field<System.Collections.Generic.List<ClassData>>(scene, "m_ListClassData");
			var index = classes.FindIndex(c => c.MiniGameType == MiniGameType.DAIFUGO);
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
		static DaifugoSceneController WireDaifugo()
		{
			var page = (DaifugoSceneController)Resources.Load(PagePath(typeof(DaifugoSceneController)), typeof(Beltelio.UI.Page));
			Child<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD");
			Set(page.m_Define, "m_PlayerStatusPrefab", Prefab<WesternDaifugoPlayerState>());
			Set(page.m_Desk, "m_CardPrefab", Prefab<CardBase>());
			Fill(page.gameObject, 8);
			var digit = new GameObject("Digit");
			digit.SetActive(false);
			digit.AddComponent<UISprite>();
			foreach (var n in page.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", digit);
			foreach (var a in page.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			foreach (var h in page.GetComponentsInChildren<MinigameHUDBase>(true)) Field<GameObject>(h, "m_LoadCover").AddComponent<Animation>();
			foreach (var g in page.GetComponentsInChildren<MinigameGuideController>(true)) Set(g, "m_MissionIntroPrefab", Prefab<MissionIntroAnim>());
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
		static void Animations(Component page)
		{
			foreach (var t in page.GetComponentsInChildren<Transform>(true))
				if (t.GetComponent<Animation>() == null) t.gameObject.AddComponent<Animation>();
			foreach (var g in page.GetComponentsInChildren<MiniGameHPGauge>(true)) Field<GameObject>(g, "m_HPGaugeEffect").AddComponent<ParticleSystem>();
		}

		// from the mission screen through matching and the shipped match to its end and the return to the mission scene
		static void PlayTheMatch(string data)
		{
			var scene = ToMissionScreen(data);
			var page = WireDaifugo();
			// the HUD's skill bar (the scene's SkillUI)
			Fill(Child<SkillUI>(Field<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD"), "m_Skill").gameObject, 6);
			foreach (var g in page.GetComponentsInChildren<MinigameGuideController>(true)) Field<GameObject>(g, "m_TimeUpPrefab").AddComponent<ScaleInAnim>();
			Animations(page);
			var items = OpenDaifugoClass(scene);
			Field<UIButton>(items[0], "m_Button").SendMessage("OnClick");
			Run(1);
			Field<MinigameClassController>(scene, "m_ClassController").OnStartTap();
			Until(() => CurrentPage == typeof(DaifugoSceneController), 30f);
			// the mission scene's result panel (a prefab of the scene's data)
			var panel = Prefab<MissionResultController>();
			foreach (var b in panel.GetComponentsInChildren<MissionGetItemBoardController>(true)) b.gameObject.AddComponent<UIWidget>();
			panel.GetComponentInChildren<MissionResultStatisticsController>(true).gameObject.AddComponent<UIWidget>();
			panel.GetComponentInChildren<MissionAddFriendController>(true).gameObject.AddComponent<UIWidget>();
			var digit = new GameObject("Digit");
			digit.SetActive(false);
			digit.AddComponent<UISprite>();
			foreach (var n in panel.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", digit);
			Set(panel.GetComponentInChildren<MissionQuotaController>(true), "m_ItemPrefab", Prefab<QuotaItemController>());
			var missionPrefab = Resources.Load(PagePath(typeof(MissionSceneController2)), typeof(Beltelio.UI.Page));
			Set(missionPrefab, "m_ResultPanelPrefab", panel);
			Set(missionPrefab, "m_PlatformPosition", Enumerable.Repeat(Vector3.zero, 6).ToList());
			Set(missionPrefab, "m_NPCs", Enumerable.Range(0, 3).Select(_ => UnityEngine.Object.Instantiate(AvatarPrefab()).GetComponent<AvatarController>()).ToArray());
			// the match plays out to the server's time up; the game end posts the finish and goes back with its result
			Until(() => typeof(MissionSceneController).IsAssignableFrom(CurrentPage) && MissionSceneController.Instance != null, 120f);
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

		public override void Dispose()
		{
			if (Solnelix.MiniGames.MiniGame.Current != null) Solnelix.MiniGames.MiniGame.Current.Dispose();
			base.Dispose();
			if (dataDir != null) try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
