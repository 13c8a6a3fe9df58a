// The tests' one helper: a fresh engine for each test (the engine is one static world, so tests run one at a time).
using System;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class Play : IDisposable
	{
		protected Play()
		{
			if (Engine.SourceRoot == null) Engine.SourceRoot = RootOf();
			Engine.Reset();
		}

		// the checkout's root from this file's place, for a build whose output lies outside it
		static string RootOf([System.Runtime.CompilerServices.CallerFilePath] string file = null)
		{
			return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), "..", ".."));
		}

		// the program's start (stubs/Player): game server stand-in, boot scene; a test may serve its own data folder
		protected static void Boot(string dataDir = null)
		{
			Player.Boot.Start(dataDir);
		}

		protected static System.Type CurrentPage
		{
			get { return NavigationHelper.Instance != null ? NavigationHelper.Instance.CurrentSceneType : null; }
		}

		protected static void Run(float seconds)
		{
			Engine.Run(seconds);
		}

		protected static void Until(Func<bool> done, float maxSeconds = 30f)
		{
			Assert.True(Engine.RunUntil(done, maxSeconds), "not reached in " + maxSeconds + " s of game time");
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			if (Player.Boot.Server != null) Player.Boot.Server.Dispose();
		}
	}
}
