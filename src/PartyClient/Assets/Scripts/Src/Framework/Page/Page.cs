/*
 * Defines the app entry point and the shared page base. On launch the app registers services, the
 * error context and a Unity synchronization context, and builds the navigation root. It then shows
 * the window, initializes NavigationHelper with it and navigates to IntroSceneController, clearing
 * history once that navigation completes. TorlaNorPage records the most recently initialized page
 * as Instance and routes the back button through NavigationHelper.
 */
using Beltelio.Practices.ServiceLocation;
using Beltelio.UI;
using UnityEngine;
using Solnelix;

namespace ZendeTra
{
	sealed class ZendeTra : App
	{
		Solnelix.Models.AppModel _app;
		
		protected override void OnLaunched()
		{
			base.OnLaunched();

			Application.targetFrameRate = 60;

			ServiceLocator.Current.Register<SmartBeat.SmartBeatBehaviour>(createImmediately: true);
			GPG.Initialize();
			Beltelio.GameServices.AddServiceHub(new Solnelix.Net.Services.SolnelixServiceHub());
			Beltelio.GameServices.Register();
			
			Beltelio.ErrorContext.SetErrorContext(new SolnelixErrorContext());
			System.Threading.SynchronizationContext.SetSynchronizationContext(
				new Beltelio.Threading.UnitySynchronizationContext());
			Solnelix.SR.Initialize();
			_app = new Solnelix.Models.AppModel();

			GetOrCreateNavigationRoot();

			var win = Navigation.GetNavigationWindow();
			win.Show();
			// NavigationHelper.Instance exists only from this point onward.
			NavigationHelper.Initialize(win);
			win.Frame.Navigate(typeof(IntroSceneController), null).ContinueWith(op => {
				win.Frame.ClearNavigationHistory();
			});
		}
		
		protected override void OnResuming()
		{
			base.OnResuming();
			// Resyncs the model's time when the app resumes.
			_app.SyncTime();
		}
		
		protected override void OnSuspending()
		{
			base.OnSuspending();
		}
	}

	public class TorlaNorPage : Page
	{
		public static TorlaNorPage Instance { get; private set; }

		protected override void Initialize ()
		{
			if (IsInDesignMode)
			{
				Solnelix.SR.Initialize();
			}

			base.Initialize ();

			// Set after base initialization, so each newly initialized page replaces the previous
			// Instance.
			Instance = this;
		}

		public string GetCurrentSceneName()
		{
			string sceneName = gameObject.name;
			return sceneName;
		}

		protected override void OnBackButtonPressed()
		{
			Debug.Log (this.name + ":OnBackButtonPressed : " + GlobalUIController.Instance.EnableBackKey);

			/// チュートリアル中はバックキー無効
			if(CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
			{
				return;
			}
			
			// GoBack returns false when there is no history, so falling back to the top page skips
			// hiding popups and leaves IsBackEnable unchanged.
			if (GlobalUIController.Instance.EnableBackKey
			    && NavigationHelper.Instance.GoBack(1.0f))
			{//戻った先のページでもBackキー押せるように
				GlobalUIController.Instance.HideAllPopup();
				IsBackEnable = false;
			}
		}

		protected void OnDestroyImple()
		{
			Debug.Log("TorlaNorPage:OnDestroy(" + gameObject.name + ")");
			base.OnDestory();
		}
	}
}
