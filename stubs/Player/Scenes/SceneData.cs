// Stand-in for the data of the game's Unity scenes and prefabs, beyond the blank placeholders the engine gives a new
// component: the components on objects, the prefab references carrying their components, the cell prefabs, rigs and
// HUDs that the game's code reads and never creates. One file an area; Boot.Start applies them all once, to the page and
// popup prefabs and the boot scene's objects, before the game clones them. These are the shared ways of writing them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		// the boot scene's root object (ZendeTra), its scene objects below it, not yet awake
		static GameObject scene;

		internal static void Apply(GameObject bootScene)
		{
			scene = bootScene;
			Home();
			AvatarShop();
			MyRoomEvents();
			Social();
			Mission();
			RealtimeGames();
			SoloGames();
		}

		// the prefab the game instantiates for a page or popup type (PageHelper's res:// route)
		static T Page<T>() where T : Component
		{
			return (T)Resources.Load(new Uri("res://" + typeof(T).FullName).GetComponents(UriComponents.Host | UriComponents.Path, UriFormat.Unescaped), typeof(Beltelio.UI.Page));
		}

		// a scene object below the boot scene's root
		static T SceneObject<T>() where T : Component
		{
			return scene.GetComponentInChildren<T>(true);
		}

		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static FieldInfo FieldOf(object o, string name)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Instance | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		// a serialized field of a scene object, as the scene's data holds it
		static T Field<T>(object o, string name)
		{
			return (T)FieldOf(o, name).GetValue(o);
		}

		static void Set(object o, string name, object value)
		{
			FieldOf(o, name).SetValue(o, value);
		}

		// a field set to another object of the scene or a prefab: the blank placeholder that the engine gave it (an object
		// named after the field) goes
		static void Link(object owner, string field, object value)
		{
			var blank = Field<object>(owner, field);
			var go = blank is Component ? ((Component)blank).gameObject : blank as GameObject;
			var kept = value is Component ? ((Component)value).gameObject : value as GameObject;
			if (go != null && go != kept && go.name == field) UnityEngine.Object.DestroyImmediate(go);
			Set(owner, field, value);
		}

		// a new child object of the parent's carrying its parts
		static GameObject NewChild(Component parent, string name, params Type[] parts)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			foreach (var part in parts) go.AddComponent(part);
			return go;
		}

		// a new child of the parent's carrying T (a Transform: a plain child), named after T unless named
		static T NewChild<T>(Component parent, string name = null) where T : Component
		{
			return NewChild(parent, name ?? typeof(T).Name, typeof(T)).GetComponent<T>();
		}

		// a field that the scene sets to an object of its own: the one there, else a new child carrying T
		static T Child<T>(Component owner, string field) where T : Component
		{
			var value = Field<UnityEngine.Object>(owner, field);
			if (value != null) return value is GameObject ? ((GameObject)value).GetComponent<T>() ?? ((GameObject)value).AddComponent<T>() : (T)value;
			var go = new GameObject(field);
			go.transform.SetParent(owner.transform, false);
			var c = go.AddComponent<T>();
			Set(owner, field, c);
			return c;
		}

		// a prefab kept as an asset: an inactive object carrying its parts (its copies are set active by the game)
		static GameObject Prefab(string name, params Type[] parts)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (var part in parts) go.AddComponent(part);
			return go;
		}

		// a prefab whose copies are live as they come: active itself, kept under an inactive shelf
		static GameObject Shelved(string name, params Type[] parts)
		{
			var shelf = new GameObject(name + "Shelf");
			shelf.SetActive(false);
			var go = new GameObject(name);
			go.transform.SetParent(shelf.transform, false);
			foreach (var part in parts) go.AddComponent(part);
			return go;
		}

		// an input whose typed text shows on a label of the scene's (its own blank label placeholder goes)
		static UIInput InputOn(UIInput input, UILabel label)
		{
			if (input.label != null && input.label != label && input.label.transform.parent == input.transform) UnityEngine.Object.DestroyImmediate(input.label.gameObject);
			input.label = label;
			return input;
		}

		// an avatar's sprites as its prefab has them: each part's sprite drawn on its limb's base sprite
		static void Rig(AvatarController avatar)
		{
			foreach (var f in typeof(AvatarController).GetFields(Instance).Where(f => f.FieldType == typeof(UISprite)))
			{
				var part = (UISprite)f.GetValue(avatar);
				if (part == null)
				{
					part = new GameObject(f.Name).AddComponent<UISprite>();
					part.transform.SetParent(avatar.transform, false);
					f.SetValue(avatar, part);
				}
				OnBase<UISprite>(part);
			}
		}

		// a scene part placed on a parent that carries T (a sprite's base sprite, a label's animated frame)
		static void OnBase<T>(Component part) where T : Component
		{
			if (part.transform.parent.GetComponent<T>() != null) return;
			var parent = new GameObject(part.name + "Base");
			parent.transform.SetParent(part.transform.parent, false);
			parent.AddComponent<T>();
			part.transform.SetParent(parent.transform, false);
		}

		// the scene's objects below the depth where the engine's placeholders stop: each empty serialized object field of
		// the behaviours under root (depth levels down) gets a child of its own carrying the field's component, an empty
		// array of objects four
		static void Fill(GameObject root, int depth)
		{
			if (depth == 0) return;
			foreach (var c in root.GetComponents<MonoBehaviour>())
				for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var f in t.GetFields(Instance | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
						var ft = f.FieldType;
						var et = ft.IsArray ? ft.GetElementType() : null;
						if (et != null && IsPart(et) && ((Array)f.GetValue(c) ?? new object[0]).Length == 0)
						{
							var items = Array.CreateInstance(et, 4);
							for (int i = 0; i < 4; i++) items.SetValue(NewPart(c, f.Name + i, et), i);
							f.SetValue(c, items);
						}
						else if (et == null && IsPart(ft) && f.GetValue(c) as UnityEngine.Object == null) f.SetValue(c, NewPart(c, f.Name, ft));
					}
			foreach (Transform child in root.transform.Cast<Transform>().ToArray()) Fill(child.gameObject, depth - 1);
		}

		static bool IsPart(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		}

		static object NewPart(Component owner, string name, Type t)
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			return t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.AddComponent(t);
		}
	}
}
