// Scene data of the realtime games (Tactics Bingo, Magical Fire, Truck Runner, Chain Slot) area. See SceneData.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ZendeTra;

namespace Player
{
	static partial class SceneData
	{
		static void RealtimeGames()
		{
			// each game page's prefab as its scene holds it: each part the page reaches through its parts' serialized fields
			// is there (the engine's placeholders stop three levels down)
			gamePrefabs.Clear();
			var pages = new Component[] { Page<Bingo.BingoQuizSceneController>(), Page<MagicalFireSceneController>(), Page<TruckQuizController>(), Page<SlotQuizController>() };
			foreach (var page in pages) WireGame(page, 0, new HashSet<object>());
			// the frame's (Mission.cs) digits and HP gauge effects in the parts wired here
			foreach (var part in pages.Select(p => p.gameObject).Concat(gamePrefabs.Values))
			{
				foreach (var n in part.GetComponentsInChildren<NumberDisplayController>(true))
					if (Field<GameObject>(n, "m_NumberPrefab").GetComponent<UISprite>() == null) Set(n, "m_NumberPrefab", Digit());
				Animations(part);
			}

			// Magical Fire's UI camera (NGUI's: orthographic, a unit a pixel, its near plane behind the UI) and its letters' touch boxes
			var eye = new GameObject("UICamera");
			eye.transform.SetParent(Page<MagicalFireSceneController>().transform, false);
			var camera = eye.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			camera.nearClipPlane = -10f;
			eye.AddComponent<UICamera>();
			gamePrefabs[typeof(FireLetterController)].GetComponent<BoxCollider>().size = new Vector3(90f, 90f, 1f);

			// each Chain Slot reel's up and down buttons
			foreach (var reel in Page<SlotQuizController>().GetComponentsInChildren<SlotReelController>(true))
			{
				foreach (var old in Field<GameObject[]>(reel, "m_Buttons")) UnityEngine.Object.DestroyImmediate(old);
				Set(reel, "m_Buttons", new[] { Tap(NewChild(reel.transform, "UpButton"), reel, "OnScrollUp"), Tap(NewChild(reel.transform, "DownButton"), reel, "OnScrollDown") });
			}
		}

		// the parts the game scenes' prefab fields carry, by "Owner.Class.field", "Class.field" or field name
		static readonly Dictionary<string, Type[]> GameParts = new Dictionary<string, Type[]>
		{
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
			{ "SlotMachineAnimation.lstSignArrow", new[] { typeof(UISprite) } },
			{ "AnswerGrid.m_ItemPrefab", new[] { typeof(ItemOneChoiceScript) } },
			{ "TruckMultiChoiceController.AnswerGrid.m_ItemPrefab", new[] { typeof(ItemMultiChoiceScript) } },
			{ "TruckQuestionTypeSelectController.m_Prefab", new[] { typeof(TruckQuestionTypeItemController) } },
			{ "TruckInputWordController.m_ItemPrefab", new[] { typeof(ItemInputChoiceScript) } },
			{ "m_WordItemPrefab", new[] { typeof(WordItemScript) } },
			{ "m_LetterPrefab", new[] { typeof(FireLetterController), typeof(BoxCollider) } },
		};

		// the classes whose parts are being wired, outermost first (a field of one of them further down links back up)
		static readonly List<Type> wiring = new List<Type>();

		// the prefabs of the game scenes, one a first part's type
		static readonly Dictionary<Type, GameObject> gamePrefabs = new Dictionary<Type, GameObject>();

		static Type[] PartsOf(FieldInfo f)
		{
			Type[] parts;
			if (wiring.Count > 1 && GameParts.TryGetValue(wiring[wiring.Count - 2].Name + "." + f.DeclaringType.Name + "." + f.Name, out parts)) return parts;
			if (GameParts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out parts) || GameParts.TryGetValue(f.Name, out parts)) return parts;
			return new Type[0];
		}

		static GameObject GamePart(Component owner, string name, Type[] parts, int depth, HashSet<object> seen, GameObject go = null)
		{
			if (parts.Length > 0 && (name.Contains("Prefab") || name.StartsWith("m_Reach") || name.StartsWith("m_Bingo") || name == "m_LossCutin"))
			{
				// a prefab (not a live object of the scene): its copies come live, wired from its own root
				if (gamePrefabs.TryGetValue(parts[0], out go)) return go;
				go = Shelved(parts[0].Name);
				gamePrefabs[parts[0]] = go;
				depth = -1;
			}
			if (go == null) { go = new GameObject(name); go.transform.SetParent(owner.transform, false); }
			if (go.GetComponent<Animation>() == null) go.AddComponent<Animation>();
			foreach (var part in parts) WireGame(go.GetComponent(part) ?? go.AddComponent(part), depth + 1, seen);
			return go;
		}

		static void WireGame(Component c, int depth, HashSet<object> seen)
		{
			if (c == null || depth > 8 || !seen.Add(c)) return;
			if (c is AvatarController) Rig((AvatarController)c);
			if (c is Bingo.BingoCardBase && c.GetComponent<UIPanel>() == null) c.gameObject.AddComponent<UIPanel>();
			if ((c is StoneButton || c is UIButton) && c.GetComponent<BoxCollider>() == null) c.gameObject.AddComponent<BoxCollider>();
			if (c is MFFogController && c.GetComponent<UIWidget>() == null) c.gameObject.AddComponent<UISprite>();
			if (c.GetComponent<Animation>() == null) c.gameObject.AddComponent<Animation>();
			// (the parts a tap goes to: a quiz type item, a decide button, a ball or cell, a reel's item, a skill button)
			if (c is MinigameQuestionTypeItemBase || c is FireDecideButton || c is Bingo.BingoBlockController || c is SlotReelItemController || c is SkillButton) OwnCollider(c);
			if (c is MinigameQuestionTypeItemBase) Tap(c.gameObject, (MonoBehaviour)c, "OnTap");
			wiring.Add(c.GetType());
			try { WireFields(c, depth, seen); } finally { wiring.RemoveAt(wiring.Count - 1); }
			if (c is SlotQuestionDisplay)
				foreach (var label in c.GetComponentsInChildren<UILabel>(true)) if (label.GetComponent<TypewriterEffect>() == null) label.gameObject.AddComponent<TypewriterEffect>();
		}

		static void WireFields(Component c, int depth, HashSet<object> seen)
		{
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(Instance | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.FieldType == typeof(GameObject))
					{
						f.SetValue(c, GamePart(c, f.Name, PartsOf(f), depth, seen, (GameObject)f.GetValue(c)));
						continue;
					}
					if (f.FieldType == typeof(GameObject[]))
					{
						var gos = (GameObject[])f.GetValue(c);
						if (gos == null || gos.Length == 0) gos = new GameObject[4];
						for (int i = 0; i < gos.Length; i++) gos[i] = GamePart(c, f.Name + i, PartsOf(f), depth, seen, gos[i]);
						f.SetValue(c, gos);
						continue;
					}
					if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						var et = f.FieldType.GetGenericArguments()[0];
						var list = (IList)f.GetValue(c);
						if (list == null) { list = (IList)Activator.CreateInstance(f.FieldType); f.SetValue(c, list); }
						if (list.Count == 0 && !wiring.Contains(et) && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract))
							for (int i = 0; i < 4; i++)
							{
								var go = new GameObject(f.Name + i);
								go.transform.SetParent(c.transform, false);
								list.Add(et == typeof(GameObject) ? (object)go : go.AddComponent(et));
							}
						foreach (var e in list) if (e is Component) WireGame((Component)e, depth + 1, seen);
						continue;
					}
					if (f.FieldType.IsArray && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) && !f.FieldType.GetElementType().IsAbstract)
					{
						var a = (Array)f.GetValue(c);
						if ((a == null || a.Length == 0) && !wiring.Contains(f.FieldType.GetElementType()))
						{
							a = Array.CreateInstance(f.FieldType.GetElementType(), f.Name.Contains("Skill") || f.Name == "Opponents" ? 3 : 4);
							for (int i = 0; i < a.Length; i++)
							{
								var go = new GameObject(f.Name + i);
								go.transform.SetParent(c.transform, false);
								a.SetValue(go.AddComponent(f.FieldType.GetElementType()), i);
							}
							f.SetValue(c, a);
						}
						if (a != null) foreach (Component e in a) WireGame(e, depth + 1, seen);
						continue;
					}
					var type = f.FieldType == typeof(MinigameHUDBase) ? typeof(MinigameMultiHUD) : f.FieldType == typeof(SkillUIBase) ? typeof(SkillUI)
						: f.FieldType == typeof(MinigameQuestionTypeItemBase) ? typeof(TruckQuestionTypeItemController) : f.FieldType;
					if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) continue;
					var v = (Component)f.GetValue(c);
					if (v == null && wiring.Contains(type)) continue; // a link back up (the game sets it at run time)
					if (v == null)
					{
						var go = new GameObject(f.Name);
						go.transform.SetParent(c.transform, false);
						v = go.AddComponent(type);
						f.SetValue(c, v);
					}
					WireGame(v, depth + 1, seen);
				}
		}
	}
}
