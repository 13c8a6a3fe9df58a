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
		string GameData(string match, MiniGameType type)
		{
			var dataDir = DataCopy();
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
		T ToGame<T>(string match, MiniGameType type) where T : Beltelio.UI.Page
		{
			Boot(GameData(match, type));
			PlayerPrefs.SetString("SolnelixSessionContext_PlayerToken", "token");
			Until(() => CurrentPage == typeof(TitleSceneController), 10f);
			Done(SystemManager.Instance.App.BootAsync());
			Done(SystemManager.Instance.Model.SignInAsync());
			// the avatar atlas packed from the avatar art bundles, which are not shipped: a blank atlas
			var atlas = new GameObject("share");
			atlas.transform.SetParent(ShareTexture.Instance.transform, false);
			typeof(ShareTexture).GetProperty("Atlas").SetValue(ShareTexture.Instance, atlas.AddComponent<UIAtlas>());
			// the boot scene's thumbnail camera's avatar rig: each part's sprite under its limb's sprite
			Rig(Field<AvatarController>(LiveThumbTexture.Instance, "m_AvatarController"));
			Set(LiveThumbTexture.Instance, "m_Sample", new Texture2D(300, 300));
			Set(LiveThumbTexture.Instance, "m_SmallSample", new Texture2D(50, 50));
			// the mission screen's choice
			var mission = GameDb.From<MissionData>().Get((int)type * 1000 + 101);
			SystemManager.Instance.CurrentMission = mission;
			var team = MissionModel.Instance.StartMission(mission);
			team.ToggleReadyStatus();
			Until(() => team.CanStart, 20f);
			Assert.Equal(typeof(T), TimeWarpSceneController.GetGamePage(team.MissionData.MiniGameType));
			WirePage<T>();
			NavigationHelper.Instance.Navigate(typeof(T), team, true);
			Until(() => CurrentPage == typeof(T), 10f);
			return Find<T>();
		}

		static void Rig(AvatarController avatar)
		{
			foreach (var f in typeof(AvatarController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(f => f.FieldType == typeof(UISprite)))
			{
				var part = (UISprite)f.GetValue(avatar);
				if (part == null || part.transform.parent.GetComponent<UISprite>() != null) continue;
				var limb = new GameObject(f.Name + "Base");
				limb.AddComponent<UISprite>();
				limb.transform.SetParent(avatar.transform, false);
				part.transform.SetParent(limb.transform, false);
			}
		}

		static void Done(Operation op)
		{
			Until(() => op.IsCompleted, 10f);
			Assert.True(op.Success, op.Exception == null ? "failed" : op.Exception.ToString());
		}


		static void Set(object o, string name, object value)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(o, value); return; }
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		// the page's prefab as its scene holds it: each part the page reaches through its parts' serialized fields is there
		// (the engine's placeholders stop three levels down)
		static void WirePage<T>() where T : Beltelio.UI.Page
		{
			Wire(Prefab<T>(), 0, new System.Collections.Generic.HashSet<object>());
		}

		// the parts the scenes' prefab fields carry, by "Class.field" or field name
		static readonly System.Collections.Generic.Dictionary<string, Type[]> Prefabs = new System.Collections.Generic.Dictionary<string, Type[]>
		{
			{ "m_NumberPrefab", new[] { typeof(UISprite) } },
			{ "m_MissionIntroPrefab", new[] { typeof(MissionIntroAnim) } },
			{ "m_StartAnimPrefab", new[] { typeof(ScaleInAnim), typeof(ScaleOutAnim) } },
			{ "m_TimeUpPrefab", new[] { typeof(ScaleInAnim) } },
			{ "m_HPGaugeEffect", new[] { typeof(ParticleSystem) } },
			{ "m_PlayerStatusPrefab", new[] { typeof(TacticsBingoPlayerStatus) } },
			{ "BingoSelectionController.m_ItemPrefab", new[] { typeof(Bingo.BingoSelectionItemController) } },
			{ "m_SoldierPrefab", new[] { typeof(Bingo.BingoSoldierController) } },
			{ "m_PlattonPrefab", new[] { typeof(Bingo.BingoPlattonController) } },
			{ "m_BlockPrefab", new[] { typeof(Bingo.BingoBlockController) } },
			{ "m_ReachPrefab", new[] { typeof(Bingo.BingoReachEffectController), typeof(NumberDisplaySet) } },
			{ "m_Reach", new[] { typeof(Bingo.BingoReachEffectController), typeof(NumberDisplaySet) } },
			{ "m_Bingo", new[] { typeof(Bingo.BingoReachEffectController), typeof(NumberDisplaySet) } },
			{ "m_LossCutin", new[] { typeof(LossCutin) } },
			{ "smokePrefab", new[] { typeof(UISprite) } },
			{ "m_OrbPrefab", new[] { typeof(LightOrbController) } },
			{ "SlotMachineAnimation.lstLight", new[] { typeof(UISprite) } },
			{ "SlotMachineAnimation.lstLightLeft", new[] { typeof(UISprite) } },
			{ "SlotMachineAnimation.lstLightRight", new[] { typeof(UISprite) } },
			{ "SlotMachineAnimation.lstLightPlayerAnswer", new[] { typeof(UISprite) } },
			{ "AnswerGrid.m_ItemPrefab", new[] { typeof(ItemOneChoiceScript) } },
			{ "TruckQuestionTypeSelectController.m_Prefab", new[] { typeof(TruckQuestionTypeItemController) } },
			{ "m_LetterPrefab", new[] { typeof(FireLetterController), typeof(BoxCollider) } },
		};

		static Type[] PartsOf(FieldInfo f)
		{
			Type[] parts;
			if (Prefabs.TryGetValue(f.DeclaringType.Name + "." + f.Name, out parts) || Prefabs.TryGetValue(f.Name, out parts)) return parts;
			return new Type[0];
		}

		static GameObject Part(Component owner, string name, Type[] parts, int depth, System.Collections.Generic.HashSet<object> seen, GameObject go = null)
		{
			if (parts.Length > 0 && (name.Contains("Prefab") || name.StartsWith("m_Reach") || name.StartsWith("m_Bingo") || name == "m_LossCutin"))
			{
				// a prefab: an asset carrying its parts (not a live object of the scene)
				go = (GameObject)Resources.Load(parts[0].FullName, typeof(GameObject));
				if (go.GetComponent<Animation>() != null) return go;
				depth = -1; // wired from its own root
			}
			if (go == null) { go = new GameObject(name); go.transform.SetParent(owner.transform, false); }
			if (go.GetComponent<Animation>() == null) go.AddComponent<Animation>();
			foreach (var part in parts) Wire(go.GetComponent(part) ?? go.AddComponent(part), depth + 1, seen);
			return go;
		}

		static void Wire(Component c, int depth, System.Collections.Generic.HashSet<object> seen)
		{
			if (c == null || depth > 8 || !seen.Add(c)) return;
			if (c is AvatarController) Rig((AvatarController)c);
			if (c is Bingo.BingoCardBase && c.GetComponent<UIPanel>() == null) c.gameObject.AddComponent<UIPanel>();
			if (c is StoneButton && c.GetComponent<BoxCollider>() == null) c.gameObject.AddComponent<BoxCollider>();
			if (c is MFFogController && c.GetComponent<UIWidget>() == null) c.gameObject.AddComponent<UISprite>();
			if (c.GetComponent<Animation>() == null) c.gameObject.AddComponent<Animation>();
			WirePath.Add(c.GetType());
			try { WireFields(c, depth, seen); } finally { WirePath.RemoveAt(WirePath.Count - 1); }
			if (c is SlotQuestionDisplay)
				foreach (var label in c.GetComponentsInChildren<UILabel>(true)) if (label.GetComponent<TypewriterEffect>() == null) label.gameObject.AddComponent<TypewriterEffect>();
		}

		static readonly System.Collections.Generic.List<Type> WirePath = new System.Collections.Generic.List<Type>();

		static void WireFields(Component c, int depth, System.Collections.Generic.HashSet<object> seen)
		{
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.FieldType == typeof(GameObject))
					{
						f.SetValue(c, Part(c, f.Name, PartsOf(f), depth, seen, (GameObject)f.GetValue(c)));
						continue;
					}
					if (f.FieldType == typeof(GameObject[]))
					{
						var gos = (GameObject[])f.GetValue(c);
						if (gos == null || gos.Length == 0) gos = new GameObject[4];
						for (int i = 0; i < gos.Length; i++) gos[i] = Part(c, f.Name + i, PartsOf(f), depth, seen, gos[i]);
						f.SetValue(c, gos);
						continue;
					}
					if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					{
						var et = f.FieldType.GetGenericArguments()[0];
						var list = (System.Collections.IList)f.GetValue(c);
						if (list == null) { list = (System.Collections.IList)Activator.CreateInstance(f.FieldType); f.SetValue(c, list); }
						if (list.Count == 0 && !WirePath.Contains(et) && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract))
							for (int i = 0; i < 4; i++)
							{
								var go = new GameObject(f.Name + i);
								go.transform.SetParent(c.transform, false);
								list.Add(et == typeof(GameObject) ? (object)go : go.AddComponent(et));
							}
						foreach (var e in list) if (e is Component) Wire((Component)e, depth + 1, seen);
						continue;
					}
					if (f.FieldType.IsArray && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) && !f.FieldType.GetElementType().IsAbstract)
					{
						var a = (Array)f.GetValue(c);
						if ((a == null || a.Length == 0) && !WirePath.Contains(f.FieldType.GetElementType()))
						{
							a = Array.CreateInstance(f.FieldType.GetElementType(), f.Name.Contains("Skill") ? 3 : 4);
							for (int i = 0; i < a.Length; i++)
							{
								var go = new GameObject(f.Name + i);
								go.transform.SetParent(c.transform, false);
								a.SetValue(go.AddComponent(f.FieldType.GetElementType()), i);
							}
							f.SetValue(c, a);
						}
						if (a != null) foreach (Component e in a) Wire(e, depth + 1, seen);
						continue;
					}
					var type = f.FieldType == typeof(MinigameHUDBase) ? typeof(MinigameMultiHUD) : f.FieldType == typeof(SkillUIBase) ? typeof(SkillUI)
						: f.FieldType == typeof(MinigameQuestionTypeItemBase) ? typeof(TruckQuestionTypeItemController) : f.FieldType;
					if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) continue;
					var v = (Component)f.GetValue(c);
					if (v == null && WirePath.Contains(type)) continue; // a link back up (the game sets it at run time)
					if (v == null)
					{
						var go = new GameObject(f.Name);
						go.transform.SetParent(c.transform, false);
						v = go.AddComponent(type);
						f.SetValue(c, v);
					}
					Wire(v, depth + 1, seen);
				}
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
		public void ABingoRoundMarksTheCardsThenReachesAndBingos()
		{
			var page = ToGame<Bingo.BingoQuizSceneController>("bingo", MiniGameType.BINGO);
			var selection = Field<Bingo.BingoSelectionController>(page, "m_SelectionCtrl");
			Until(() => Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items") != null && page.m_RecvData.Selections != null && !page.m_Define.Get_NowCommunication(), 60f);
			Assert.Equal(new[] { 5, 1, 9 }, Bingo.BingoRuleController.Instance.Selections);
			Assert.Equal(new[] { 4, 5, 6 }, Bingo.BingoRuleController.Instance.Boards[0][1]);
			// my turn: a tap on the first ball (5)
			Field<Bingo.BingoSelectionItemController[]>(selection, "m_Items")[0].SendMessage("OnClick");
			Until(() => Bingo.BingoRuleController.Instance.ReachCount[0] == 2, 30f);
			Assert.Equal("icon_soldier_01", Field<UISprite>(Cell(5), "m_Mark").spriteName);
			// a number lies in row (n-1)/3 of every card, at the column that card holds it
			Assert.Equal(new[] { 1, 1 }, Bingo.BingoRuleController.Instance.CheckCallvalue(0, 5));
			Assert.Equal(new[] { 1, 2 }, Bingo.BingoRuleController.Instance.CheckCallvalue(1, 5));
			Assert.Equal(new[] { 2, 0 }, Bingo.BingoRuleController.Instance.CheckCallvalue(1, 9));
			// the next player's pick (9) makes my bingo, and the time-up ends the game
			Until(() => Bingo.BingoRuleController.Instance.BingoCount[0] == 1, 30f);
			ToResult();
		}

		[Fact]
		public void MagicalFireDealsTheLettersOfTheChosenQuizAndASwapAnswersIt()
		{
			var page = ToGame<MagicalFireSceneController>("magicalfire", MiniGameType.MagicalWord);
			Until(() => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData") != null && Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData").AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			var letters = Field<FireLetterListController>(page, "m_LetterListCtrl");
			Until(() => letters.GetHandString() == "ミス" && !page.m_Define.Get_NowCommunication(), 30f);
			// a drag of the hand's ス onto the river's カ (the list swaps them and tells the page), then OK
			letters.ExchangeData(1, 2);
			letters.OnExchanged(1, 2);
			Assert.Equal("ミカ", letters.GetHandString());
			Run(1);
			page.SendMessage("OnOkTap");
			Until(() => Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData") != null && Field<Solnelix.MiniGames.MagicalFireData>(page, "m_RecvData").Score == 100, 30f);
			ToResult();
		}

		[Fact]
		public void TruckRunnerSpeedsUpOnARightAnswerAndSlowsOnAWrongOne()
		{
			var page = ToGame<TruckQuizController>("truckrunner", MiniGameType.TruckRunner);
			Until(() => page.m_RecvData != null && page.m_RecvData.AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(0);
			Until(() => page.GetCurrentActiveSelection() == 4, 30f);
			page.SendChooseAnswer(1);
			Until(() => page.m_RecvData.Distance == 150f, 30f);
			Assert.Equal(2f, page.m_RecvData.Speed);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Right, page.m_RecvData.LastAnswerResult);
			// the next question answered wrong slows the truck down
			Until(() => page.m_RecvData.TurnCount == 2 && !page.m_Define.Get_NowCommunication(), 30f);
			page.SendChooseQuiz(0);
			Until(() => page.m_RecvData.TurnCount == 3 && page.GetCurrentActiveSelection() == 4, 30f);
			page.SendChooseAnswer(0);
			Until(() => page.m_RecvData.Distance == 220f, 30f);
			Assert.Equal(1f, page.m_RecvData.Speed);
			Assert.Equal(Solnelix.Net.Services.AnsweringResult.Wrong, page.m_RecvData.LastAnswerResult);
			ToResult();
		}

		[Fact]
		public void ChainSlotReelsSelectCancelAndScore()
		{
			var page = ToGame<SlotQuizController>("chainslot", MiniGameType.ChainSlot);
			Func<Solnelix.MiniGames.ChainSlotData> data = () => Field<Solnelix.MiniGames.ChainSlotData>(page, "m_RecvData");
			Until(() => data() != null && data().AvailableQuizTypes != null && !page.m_Define.Get_NowCommunication(), 60f);
			page.SendChooseQuiz(1);
			var reels = Field<System.Collections.Generic.List<SlotReelController>>(page, "m_ReelCtrls");
			Until(() => data().Quiz != null && !page.m_Define.Get_NowCommunication(), 30f);
			Run(2);
			Assert.True(reels[0].IsMyHandle && !reels[1].IsMyHandle);
			page.SendChooseAnswer(0, 2);
			Until(() => data().SelectedAnswers[0] == 2, 10f);
			Run(2);
			page.SendCancelAnswer(0);
			Until(() => data().SelectedAnswers[0] == -1, 10f);
			Run(2);
			page.SendChooseAnswer(0, 1);
			Until(() => data().SelectedAnswers[3] == 3, 10f);
			Run(2);
			page.SendChooseAnswer(2, 2);
			Until(() => data().Score == 30, 30f);
			Assert.Equal(new[] { true, true, true, false }, data().ResultPerReel);
			ToResult();
		}

		public override void Dispose()
		{
			if (Solnelix.MiniGames.MiniGame.Current != null) Solnelix.MiniGames.MiniGame.Current.Dispose();
			base.Dispose();
		}
	}
}
