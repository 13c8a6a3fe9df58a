// The tests' one helper: a fresh engine for each test (the engine is one static world, so tests run one at a time).
using System;
using System.Linq;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class Play : IDisposable
	{
		readonly System.IO.StringWriter printed = new System.IO.StringWriter();
		readonly System.IO.TextWriter synced, console = Console.Out;

		protected Play()
		{
			synced = System.IO.TextWriter.Synchronized(printed);
			Console.SetOut(synced);
			if (Engine.SourceRoot == null) Engine.SourceRoot = RootOf();
			Engine.Reset();
		}

		// what the program printed since the test began: the game's Debug lines, the game server's log and the realtime
		// stand-in's (what the client sent); shown on the console when the test ends
		protected string Printed { get { lock (synced) return printed.ToString(); } }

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

		// the one live object of type T (a page, a popup, a scene part), or null
		protected static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		// a serialized field of a scene object (declared by its class or a base class), as the scene's data holds it
		protected static T Field<T>(object o, string name)
		{
			return (T)FieldOf(o, name).GetValue(o);
		}

		static System.Reflection.FieldInfo FieldOf(object o, string name)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new System.MissingFieldException(o.GetType().Name, name);
		}

		// a copy of the shipped server data in a temporary folder (removed after the test), for a test to change and Boot(dir)
		protected string DataCopy()
		{
			var from = Player.Boot.DefaultDataDir;
			var to = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gamedata-" + System.Guid.NewGuid().ToString("N"));
			foreach (var file in System.IO.Directory.GetFiles(from, "*", System.IO.SearchOption.AllDirectories))
			{
				var target = System.IO.Path.Combine(to, System.IO.Path.GetRelativePath(from, file));
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
				System.IO.File.Copy(file, target);
			}
			copies.Add(to);
			return to;
		}

		readonly System.Collections.Generic.List<string> copies = new System.Collections.Generic.List<string>();

		// the page prefab the game instantiates for a page type (PageHelper's res:// route), to set what a scene would hold
		protected static T Prefab<T>() where T : UnityEngine.Component
		{
			var path = new System.Uri("res://" + typeof(T).FullName).GetComponents(System.UriComponents.Host | System.UriComponents.Path, System.UriFormat.Unescaped);
			return (T)UnityEngine.Resources.Load(path, typeof(Beltelio.UI.Page));
		}

		// a player's tap on the object, as the Player's click gives it: it must be shown and its collider on
		protected static void Tap(UnityEngine.GameObject go)
		{
			Assert.True(Player.Program.Tap(go), go.name + " is not shown, or its collider is off");
			Engine.Frame();
		}

		protected static void Tap(UnityEngine.Component c)
		{
			Tap(c.gameObject);
		}

		// a line typed into the Player: the finger (press X Y, move X Y [S], release), a click by path
		protected static string Type(string line)
		{
			return Player.Program.Run(line);
		}

		// the title's start tap, through the agreement popup when the server has a new agreement
		protected static void TapStart()
		{
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
			Tap(Find<ZendeTra.TitleSceneController>().transform.Find("TapArea"));
			Until(() => Find<ZendeTra.AgreementPopup>() != null || CurrentPage != typeof(ZendeTra.TitleSceneController));
			var agreement = Find<ZendeTra.AgreementPopup>();
			if (agreement != null) Tap(Field<UIButton>(agreement, "_agreeButton"));
		}

		// a new player's way from the title to registration, the page ready for a name
		internal static ZendeTra.RegistrationScene ToRegistration()
		{
			TapStart();
			Until(() => CurrentPage == typeof(ZendeTra.RegistrationScene) && Field<bool>(Find<ZendeTra.RegistrationScene>(), "m_IsLoaded"));
			return Find<ZendeTra.RegistrationScene>();
		}

		// the registration's name field: the scene's UIInput over the page's name label, typed into
		internal static void TypeName(ZendeTra.RegistrationScene page, string name)
		{
			var input = Field<UILabel>(page, "m_NameInputLabel").GetComponent<UIInput>();
			input.value = name;
			input.Submit();
		}

		// until the home screen is the current page, shown inside the global header and footer
		protected static void UntilHome(float maxSeconds = 60f)
		{
			Until(() => CurrentPage == typeof(ZendeTra.TopSceneController) && HeaderShown, maxSeconds);
		}

		protected static bool HeaderShown
		{
			get { return GlobalUIController.Instance != null && Field<UnityEngine.GameObject>(GlobalUIController.Instance, "m_UIGroup").activeInHierarchy; }
		}

		// sets a serialized field of a scene object, as the scene's data would
		protected static void Set(object o, string name, object value)
		{
			FieldOf(o, name).SetValue(o, value);
		}

		// from the program's start to the home screen as a new player named `name`, through the game's own handlers
		protected static void BootToHome(string name = "Tester", string dataDir = null)
		{
			Boot(dataDir);
			var page = ToRegistration();
			Tap(Field<UnityEngine.GameObject>(page, "m_InputContainer").transform.Find("Random"));
			TypeName(page, name);
			Tap(Field<UnityEngine.GameObject>(page, "m_OKButton"));
			Tap(Field<UnityEngine.GameObject>(page, "m_ResultContainer").transform.Find("Reg"));
			UntilHome();
		}

		// the app closed and started again on the same device (PlayerPrefs kept), as the Player's restart: at the title
		protected static void Restart()
		{
			Player.Boot.Start(Player.Boot.DataDir, true);
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
		}

		// the popups the home opens as it starts (a quest's reward, the review request), each closed by its last button
		protected static void CloseHomePopups()
		{
			Run(1f);
			for (int i = 0; i < 5 && PopUp.IsAnyPopup(); i++)
			{
				var popup = (UnityEngine.Component)PopUp.GetPopupList()[PopUp.GetPopupList().Count - 1];
				Tap(popup.GetComponentsInChildren<UIButton>().Last());
				Run(1f);
			}
		}

		public virtual void Dispose()
		{
			Console.SetOut(console);
			console.Write(Printed);
			if (Solnelix.MiniGames.MiniGame.Current != null) Solnelix.MiniGames.MiniGame.Current.Dispose();
			Engine.Reset();
			if (Player.Boot.Server != null) Player.Boot.Server.Dispose();
			foreach (var dir in copies) System.IO.Directory.Delete(dir, true);
		}
	}
}
