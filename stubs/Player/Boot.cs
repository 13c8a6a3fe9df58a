// Stand-in for the Unity player's start: the game server stand-in, the network setting pointed at it, and the boot
// scene: one GameObject carrying ZendeTra.ZendeTra, whose route table lists every concrete Page as res://<type>, with
// the scene's objects that the game finds but never creates as its children (blank, as placeholders fill them).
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

		// name in the scene, component: objects the game reaches by Instance or by path, set up by no code of its own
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
		};

		public static string DefaultDataDir
		{
			get { return Path.Combine(Engine.SourceRoot, "stubs", "GameServer", "data"); }
		}

		public static GameObject Start(string dataDir = null)
		{
			Engine.Reset();
			if (Server != null) Server.Dispose();
			Server = new GameServer.Server();
			Server.Start(dataDir ?? DefaultDataDir);
			var config = Beltelio.Configuration.Current.Entries;
			config.Clear();
			config.Add(new Beltelio.ConfigurationEntry { Key = "HostUri", Value = Server.Uri.ToString() });
			config.Add(new Beltelio.ConfigurationEntry { Key = "CdnDomain", Value = Server.Uri.ToString().TrimEnd('/') });
			Solnelix.Net.NetworkSettings.HostUri = Server.Uri;

			var assembly = typeof(Beltelio.UI.Page).Assembly;
			var go = new GameObject("ZendeTra");
			go.SetActive(false);
			var app = (Beltelio.UI.App)go.AddComponent(assembly.GetType("ZendeTra.ZendeTra", true));
			foreach (var page in assembly.GetTypes().Where(t => typeof(Beltelio.UI.Page).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
			{
				app.Routes.AddEntry(page.FullName, "res://" + page.FullName);
			}
			foreach (var child in SceneObjects)
			{
				var obj = new GameObject(child[0]);
				obj.transform.SetParent(go.transform, false);
				obj.AddComponent(assembly.GetType(child[1], true));
			}
			go.SetActive(true);
			Engine.Frame();
			return go;
		}
	}
}
