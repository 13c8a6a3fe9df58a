// Stand-in for the Unity player's start: the game server stand-in, the network setting pointed at it, and the boot
// scene: one GameObject carrying ZendeTra.ZendeTra, whose route table lists every concrete Page as res://<type>, with
// the scene's objects that the game finds but never creates as its children, and the scenes' and prefabs' data
// (Scenes/, applied once before anything wakes).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Player
{
	public static class Boot
	{
		public static GameServer.Server Server { get; private set; }
		public static string DataDir { get; private set; }

		// name in the scene, components: objects the game reaches by Instance or by path, set up by no code of its own
		static readonly string[][] SceneObjects =
		{
			new[] { "YConnectController", "Yahoo.Games.Core.YConnectWrapper" },
			new[] { "SoundManager", "SoundManager" },
			new[] { "GlobalUI", "GlobalUIController" },
			new[] { "Loading", "LoadingController" },
			new[] { "TouchEffect", "TouchEffect" },
			new[] { "AvatarPartsLoader", "AvatarPartsLoader" },
			new[] { "ShareTexture", "ShareTexture" },
			new[] { "LiveTexture", "LiveTexture" },
			new[] { "LiveThumbTexture", "LiveThumbTexture" },
			new[] { "MiniChat", "UIPanel", "MiniChatController" },
		};

		// resource path, component: prefabs under the game's Resources folders that carry a component of a type not named by their path
		static readonly string[][] ResourcePrefabs =
		{
			new[] { "BlankAtlas", "UIAtlas" },
		};

		public static string DefaultDataDir
		{
			get { return Path.Combine(Engine.SourceRoot, "stubs", "GameServer", "data"); }
		}

		static bool started;

		// the app's start on a new device, or again on the same one (restart: its PlayerPrefs kept)
		public static GameObject Start(string dataDir = null, bool restart = false)
		{
			// the app's services end with it: the service locator's registrations (the net hub's MLN client and services) go
			if (restart) Beltelio.Practices.ServiceLocation.ServiceLocator.Current.Reset();
			Engine.Reset(restart);
			FreshStatics(typeof(Beltelio.UI.Page).Assembly, started);
			started = true;
			if (Server != null) Server.Dispose();
			Server = new GameServer.Server();
			DataDir = dataDir ?? DefaultDataDir;
			Server.Start(DataDir);
			var config = Beltelio.Configuration.Current.Entries;
			config.Clear();
			config.Add(new Beltelio.ConfigurationEntry { Key = "HostUri", Value = Server.Uri.ToString() });
			config.Add(new Beltelio.ConfigurationEntry { Key = "CdnDomain", Value = Server.Uri.ToString().TrimEnd('/') });
			Solnelix.Net.NetworkSettings.HostUri = Server.Uri;

			var assembly = typeof(Beltelio.UI.Page).Assembly;
			foreach (var prefab in ResourcePrefabs)
			{
				Resources.Load<GameObject>(prefab[0]).AddComponent(assembly.GetType(prefab[1], true));
			}
			var go = new GameObject("ZendeTra");
			go.SetActive(false);
			var app = (Beltelio.UI.App)go.AddComponent(assembly.GetType("ZendeTra.ZendeTra", true));
			var art = Resources.Load<UIAtlas>("BlankArt");
			art.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			foreach (var page in assembly.GetTypes().Where(t => typeof(Beltelio.UI.Page).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
			{
				var uri = "res://" + page.FullName;
				app.Routes.AddEntry(page.FullName, uri);
				// the page's prefab, as the game loads it (PageHelper); its sprites draw with blank art
				var prefab = (Component)Resources.Load(new Uri(uri).GetComponents(UriComponents.Host | UriComponents.Path, UriFormat.Unescaped), typeof(Beltelio.UI.Page));
				foreach (var sprite in prefab.GetComponentsInChildren<UISprite>(true)) if (sprite.atlas == null) sprite.atlas = art;
			}
			foreach (var child in SceneObjects)
			{
				var obj = new GameObject(child[0]);
				obj.transform.SetParent(go.transform, false);
				foreach (var component in child.Skip(1)) obj.AddComponent(assembly.GetType(component, true));
			}
			// what the scenes and prefabs hold beyond the blank placeholders
			SceneData.Apply(go);
			go.SetActive(true);
			Engine.Frame();
			return go;
		}

		// Each start of the Unity player is a new process: the first start here runs every static constructor of the game;
		// a later one sets the game's static fields back to their defaults and runs them again. A read-only field keeps its
		// object (compiled code may hold it), a collection refilled with what the constructor gave.
		static void FreshStatics(System.Reflection.Assembly assembly, bool again)
		{
			const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
			types.AddRange(types.SelectMany(t => Bases(t)).Where(t => t.IsGenericType && !t.ContainsGenericParameters).Distinct().ToList());
			if (!again)
			{
				foreach (var t in types)
					try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (Exception e) { Engine.OnException(e); }
				return;
			}
			var kept = new System.Collections.Generic.Dictionary<System.Reflection.FieldInfo, object>();
			foreach (var f in types.SelectMany(t => t.GetFields(Static)).Where(f => !f.IsLiteral))
			{
				if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				else if (!f.FieldType.IsValueType) kept[f] = f.GetValue(null);
			}
			foreach (var t in types)
				if (t.TypeInitializer != null)
					try { Call(t.TypeInitializer, null, null); } catch (Exception) { } // one that fails again keeps what it had (a generic helper it set up)
			foreach (var kv in kept)
			{
				var fresh = kv.Key.GetValue(null);
				if (kv.Value == null || fresh == kv.Value) continue;
				Call(null, kv.Key, kv.Value);
				var clear = kv.Value.GetType().GetMethod("Clear", Type.EmptyTypes);
				var add = kv.Value.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
				if (clear == null || !(fresh is System.Collections.IEnumerable)) continue;
				clear.Invoke(kv.Value, null);
				if (kv.Value is System.Collections.IDictionary d) foreach (System.Collections.DictionaryEntry e in (System.Collections.IDictionary)fresh) d[e.Key] = e.Value;
				else if (add != null) foreach (var item in (System.Collections.IEnumerable)fresh) add.Invoke(kv.Value, new[] { item });
			}
		}

		// runs a static constructor again, or sets a read-only static field (neither can be done by reflection's Invoke)
		static void Call(System.Reflection.ConstructorInfo cctor, System.Reflection.FieldInfo field, object value)
		{
			var m = new System.Reflection.Emit.DynamicMethod("fresh", null, new[] { typeof(object) }, typeof(Boot).Module, true);
			var il = m.GetILGenerator();
			if (cctor != null) il.Emit(System.Reflection.Emit.OpCodes.Call, cctor);
			else
			{
				il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
				il.Emit(System.Reflection.Emit.OpCodes.Castclass, field.FieldType);
				il.Emit(System.Reflection.Emit.OpCodes.Stsfld, field);
			}
			il.Emit(System.Reflection.Emit.OpCodes.Ret);
			((Action<object>)m.CreateDelegate(typeof(Action<object>)))(value);
		}

		static System.Collections.Generic.IEnumerable<Type> Bases(Type t)
		{
			for (var b = t.BaseType; b != null; b = b.BaseType) yield return b;
		}
	}
}
