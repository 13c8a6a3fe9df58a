using System;
using System.Collections;
using Beltelio;
using Beltelio.UI;
using Beltelio.SemanticEvent;
using Beltelio.SemanticEvent.Runtime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoreTests : Play
	{
		static IEnumerator Wait(float seconds, Action<int> step)
		{
			step(1);
			yield return new WaitForSeconds(seconds);
			step(2);
		}

		static IEnumerator Throw()
		{
			yield return null;
			throw new InvalidOperationException("boom");
		}

		[Fact]
		public void OperationRunsOverGameTimeThenContinues()
		{
			int reached = 0, continued = 0;
			var op = ScriptRunner.Run(Wait(1f, s => reached = s)).ContinueWith(o => continued++);
			Assert.Equal(1, reached);
			Run(0.5f);
			Assert.False(op.IsCompleted);
			Run(0.6f);
			Assert.Equal(2, reached);
			Assert.Equal(OperationStatus.RanToCompletion, op.Status);
			Assert.Equal(1, continued);
		}

		[Fact]
		public void OperationFaultsAndCancels()
		{
			var faulted = ScriptRunner.Run(Throw());
			var token = new Beltelio.CancellationToken();
			int reached = 0;
			var canceled = ScriptRunner.Run(Wait(1f, s => reached = s), token);
			token.Cancel();
			Run(2f);
			Assert.Equal(OperationStatus.Faulted, faulted.Status);
			Assert.IsType<InvalidOperationException>(faulted.Exception);
			Assert.True(canceled.IsCanceled);
			Assert.Equal(1, reached);
		}

		class Handle
		{
			public string Calls = "";
			void ShowPlayers() { Calls += "players;"; }
			void ShowQuizAndTryAnswer(int quiz) { Calls += "quiz " + quiz + ";"; }
		}

		[Fact]
		public void SemanticEventPhrasesBecomeCalls()
		{
			var behaviors = new Compilation("when game start, show players", "show quiz and' try answer when begin answering.").Compile();
			var sites = Array.ConvertAll(behaviors, b => new CallSite(typeof(Handle), b, _ => { }));
			var handle = new Handle();
			foreach (var site in sites)
			{
				site.GetEventDelegate("begin answering", new object[] { 3 })(handle);
				site.GetEventDelegate("game start", new object[0])(handle);
				site.GetEventDelegate("turn start", new object[0])(handle);
			}
			Assert.Equal("players;quiz 3;", handle.Calls);
			Assert.Throws<FormatException>(() => new Compilation("show players").Compile());
		}

		static void AtTitle()
		{
			Boot();
			Until(() => CurrentPage == typeof(ZendeTra.TitleSceneController), 10f);
		}

		static Frame Frame
		{
			get { return ((NavigationWindow)App.Current.MainWindow).Frame; }
		}

		[Fact]
		public void BackReturnsThroughTheHistoryToARebuiltPageAndTheMenuClearsIt()
		{
			BootToHome();
			CloseHomePopups();
			var home = Find<ZendeTra.TopSceneController>();
			var room = Field<UIButton>(home, "m_RoomButton");
			Until(() => room.isEnabled, 5f);
			Tap(room);
			Until(() => CurrentPage == typeof(RoomSelectSceneController) && !NavigationHelper.Instance.IsNavigating, 5f);
			Assert.True(Frame.CanGoBack);
			Assert.True(home == null);

			Tap(Find<RoomSelectSceneController>().transform.Find("Back"));
			UntilHome();
			Assert.NotNull(Find<ZendeTra.TopSceneController>());
			Assert.False(Frame.CanGoBack);

			CloseHomePopups();
			Tap(Field<GameObject[]>(GlobalUIController.Instance, "m_Buttons")[3]);
			Until(() => CurrentPage == typeof(ZendeTra.MenuPage) && !NavigationHelper.Instance.IsNavigating, 5f);
			Assert.False(Frame.CanGoBack);
		}

		[Fact]
		public void APopupOpensAsASinglePageWindowAndItsAnswerReachesTheCaller()
		{
			AtTitle();
			Until(() => !Find<ZendeTra.TitleSceneController>().ServerSelect.activeSelf, 10f);
			System.Action contact = () =>
			{
				Tap(Find<ZendeTra.TitleSceneController>().transform.Find("Menu"));
				Until(() => Find<CommonScrollListPopupSceneController>() != null, 2f);
				Tap(Field<GameObject>(Find<CommonScrollListPopupSceneController>(), "m_Parent").GetComponentsInChildren<TitleMenuCellController>()[2]);
				Until(() => Find<CommonPopupController>() != null && PopUp.GetPopupList().Count == 1, 3f);
			};
			contact();
			var popup = Find<CommonPopupController>();
			var window = Beltelio.UI.Window.GetWindow(popup);
			Assert.True(window.IsPopup);
			Assert.Equal(Solnelix.SR.ContactTitle, Field<UILabel>(popup, "m_Title").text);

			Tap(Field<GameObject>(popup, "m_NoButton"));
			Run(1f);
			Assert.Empty(PopUp.GetPopupList());
			Assert.True(window == null);
			Assert.DoesNotContain("Application.OpenURL", Printed);

			contact();
			Tap(Field<GameObject>(Find<CommonPopupController>(), "m_YesButton"));
			Run(1f);
			Assert.Empty(PopUp.GetPopupList());
			Assert.Contains("Application.OpenURL: https://help.partyapp.example/faq/contact-term/", Printed);
		}

		[Fact]
		public void SoundManagerPlaysAndStopsBgmAndSe()
		{
			Boot();
			var bgm = Resources.Load<AudioClip>("Sound/BGM/jgl_title");
			var se = Resources.Load<AudioClip>("Sound/SE/se_btn_tap");
			var sound = SoundManager.Instance;
			sound.PlayBGM(bgm);
			sound.PlaySE(se);
			Func<AudioSource> playingSe = () => Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip == se && a.isPlaying);
			Assert.Same(bgm, sound.Source.clip);
			Assert.True(sound.Source.isPlaying);
			Assert.NotNull(playingSe());

			UserSettings.IsBGMOn = false;
			Assert.False(sound.Source.isPlaying);
			UserSettings.IsBGMOn = true;
			Assert.True(sound.Source.isPlaying);

			sound.StopSE();
			Assert.Null(playingSe());
			Assert.True(sound.Source.isPlaying);
			Field<System.Collections.Generic.Dictionary<string, AudioClip>>(sound, "audioDict")["Sound/BGM/jgl_title"] = bgm; // the resource's clip, which the stand-in's untyped load has not
			sound.PlayBGM("Sound/BGM/jgl_title");
			sound.SendMessage("OnMute"); // the device muted, then unmuted: the music comes back
			Assert.False(sound.Source.isPlaying);
			sound.SendMessage("OnUnmute");
			Assert.True(sound.Source.isPlaying);
			sound.StopBGM();
			Assert.False(sound.Source.isPlaying);
		}

		[Fact]
		public void ResourceManagerDownloadsABundleToTheCacheAndRequestsItFromThere()
		{
			var dir = DataCopy();
			var served = System.IO.Path.Combine(dir, "product", "Android", "Textures", "Core", "Sample.assetbundle.json");
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(served));
			System.IO.File.WriteAllText(served, "{\"bundle\":1}");
			Boot(dir);

			var resources = ResourceManager.Instance;
			resources.RequestDownLoad("Textures/Core/Sample");
			Assert.False(resources.isDownloaded());
			Until(resources.isDownloaded, 5f);
			Assert.Equal("{\"bundle\":1}", System.IO.File.ReadAllText(resources.getCachePath("Textures/Core/Sample.assetbundle")));

			var load = resources.LoadRequestStr("Textures/Core/Sample");
			Assert.True(load.isLocal);
			Assert.Equal("file://" + resources.getCachePath("Textures/Core/Sample.assetbundle"), load.path);
			Assert.Same(load, resources.LoadRequestStr("Textures/Core/Sample"));
		}

		[Fact]
		public void ANavigationThatFailsKeepsThePageAndLetsTheNextOneGo()
		{
			AtTitle();
			var title = UnityEngine.Object.FindObjectOfType<ZendeTra.TitleSceneController>();
			NavigationHelper.Instance.Navigate(typeof(MiniGameSceneBase), null);
			Until(() => !NavigationHelper.Instance.IsNavigating, 5f);
			Assert.Equal(typeof(ZendeTra.TitleSceneController), CurrentPage);
			Assert.True(title.isActiveAndEnabled);
			NavigationHelper.Instance.Navigate(typeof(MaintenanceSceneController), true);
			Until(() => CurrentPage == typeof(MaintenanceSceneController) && !NavigationHelper.Instance.IsNavigating, 5f);
		}
	}
}
