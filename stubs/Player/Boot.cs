// Stand-in for the Unity player's start: the game server stand-in, the network setting pointed at it, and the boot
// scene (one GameObject carrying ZendeTra.ZendeTra, whose route table lists every concrete Page as res://<type>).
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
			Solnelix.Net.NetworkSettings.HostUri = Server.Uri;

			var assembly = typeof(Beltelio.UI.Page).Assembly;
			var go = new GameObject("ZendeTra");
			go.SetActive(false);
			var app = (Beltelio.UI.App)go.AddComponent(assembly.GetType("ZendeTra.ZendeTra", true));
			foreach (var page in assembly.GetTypes().Where(t => typeof(Beltelio.UI.Page).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
			{
				app.Routes.AddEntry(page.FullName, "res://" + page.FullName);
			}
			go.SetActive(true);
			Engine.Frame();
			return go;
		}
	}
}
