/*
 * Creates windows as new GameObjects parented under a persistent navigation root, then fills them
 * with pages that PageHelper loads asynchronously. GetWindow is the single construction point. The
 * single-page helpers return the window at once and attach the page only when the load completes.
 * The navigation-window helpers walk the requested page types one after another through the
 * window's Frame. The static methods reach the root through App.Current.Navigation, so App.Current
 * must be set before any window is requested.
 */
using System;
using System.Collections;
using Beltelio.Util;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// Manager of navigation contexts, e.g. windows and popups.
    /// </summary>
    [AddComponentMenu("Beltelio/Navigation/Navigation Manager")]
    public class Navigation : MonoBehaviour
    {
        #region Fileds

        /// <summary>
        /// Parent for every window created by GetWindow; when null, windows stay at the scene root
        /// with their default transform.
        /// </summary>
        [SerializeField]
        private Transform _navigationRoot;

        #endregion Fileds

        #region Properties

        public Window MainWindow { get; set; }

        #endregion Properties

        #region Methods

        public void SetNavigationRoot(Transform sceneRoot)
        {
            _navigationRoot = sceneRoot;
            if (_navigationRoot != null)
            {
                DontDestroyOnLoad(_navigationRoot.gameObject);
            }
        }

        /// <summary>
        /// Keeps the manager alive across scene loads; an overriding subclass loses this unless it
        /// calls base.Awake().
        /// </summary>
        protected virtual void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        #endregion Methods

        #region Static methods

        /// <summary>
        /// Gets a window of the specified type.
        /// </summary>
        /// <typeparam name="TWindow">The type of the <see cref="Window"/> to get.</typeparam>
        /// <returns>The window of the specified type.</returns>
        public static TWindow GetWindow<TWindow>() where TWindow : Window
        {
            // The cast cannot fail, since GetWindow adds a component of exactly this type.
            return (TWindow) GetWindow(typeof(TWindow));
        }

        /// <summary>
        /// Gets a window of the specified type.
        /// </summary>
        /// <param name="windowType">The type to initialize.</param>
        /// <returns>A <see cref="Window"/> object.</returns>
        /// <exception cref="ArgumentException">The specified type is not derived from <see cref="Window"/>.</exception>
        public static Window GetWindow(Type windowType)
        {
            // Rejects Window itself as well as unrelated types, because IsSubclassOf is false for
            // the type itself.
            if (!windowType.IsSubclassOf(typeof(Window)))
            {
                throw new ArgumentException(string.Format("{0} is not subclass of Window.", windowType));
            }

            // Each call creates a new GameObject named after the type, e.g. "NavigationWindow"; no
            // existing window is looked up.
            var window = new GameObject(windowType.Name);

            var sceneRoot = App.Current.Navigation._navigationRoot;
            if (sceneRoot != null)
            {
                var windowTransform = window.transform;
                // Parenting first and then resetting local position, rotation and scale places the
                // window exactly on the root, whatever the root's world transform.
                windowTransform.parent = sceneRoot;
                windowTransform.localPosition = Vector3.zero;
                windowTransform.localRotation = Quaternion.identity;
                windowTransform.localScale = Vector3.one;
            }

            // AddComponent runs the component's Awake immediately, since the new GameObject is
            // active.
            return (Window) window.AddComponent(windowType);
        }

        /// <summary>
        /// Gets a window with a single page content.
        /// </summary>
        /// <typeparam name="TWindow">The window type to get.</typeparam>
        /// <typeparam name="TPage">The page type to navigate.</typeparam>
        /// <returns>The single page window object.</returns>
        public static TWindow GetSinglePageWindow<TWindow, TPage>() where TWindow : SinglePageWindow<TPage> where TPage : Page
        {
            // The window is returned before its page exists; the callback later parents the page
            // into it, or passes null after a failed load so SetPage still initializes the window
            // and logs a warning.
            var win = GetWindow<TWindow>();
            PageHelper.LoadPage(typeof(TPage))
                .OnCompleted(loadPage =>
                             {
                                 Page p = null;
                                 if (loadPage.Success)
                                 {
                                     p = loadPage.Result;
                                 }

                                 // win has static type TWindow, constrained to
                                 // SinglePageWindow<TPage>, so this binds to the hiding SetPage
                                 // that also fills the typed Content.
                                 win.SetPage(p);
                             });

            return win;
        }

        public static Window GetSinglePageWindow(Type windowType, Type pageType)
        {
            // Throws InvalidCastException if windowType derives from Window but not from
            // SinglePageWindow.
            var win = (SinglePageWindow) GetWindow(windowType);

            PageHelper.LoadPage(pageType)
                .OnCompleted(loadPage =>
                             {
                                 Page p = null;
                                 if (loadPage.Success)
                                 {
                                     p = loadPage.Result;
                                 }

                                 win.SetPage(p);
                             });

            return win;
        }

        public static SinglePageWindow<TPage> GetSinglePageWindow<TPage>() where TPage : Page
        {
            // Uses the closed generic SinglePageWindow<TPage> as the component type.
            var win = GetWindow<SinglePageWindow<TPage>>();
            PageHelper.LoadPage(typeof(TPage))
                .OnCompleted(loadPage =>
                             {
                                 Page p = null;
                                 if (loadPage.Success)
                                 {
                                     p = loadPage.Result;
                                 }

                                 win.SetPage(p);
                             });

            return win;
        }

        /// <summary>
        /// Gets a window with a single page content.
        /// </summary>
        /// <param name="pageType">The page type to load.</param>
        /// <returns>The loaded single page window.</returns>
        public static SinglePageWindow GetSinglePageWindow(Type pageType)
        {
            // A plain SinglePageWindow, so only the untyped Content is set.
            var win = GetWindow<SinglePageWindow>();
            PageHelper.LoadPage(pageType)
                .OnCompleted(loadPage =>
                             {
                                 Page p = null;
                                 if (loadPage.Success)
                                 {
                                     p = loadPage.Result;
                                 }

                                 win.SetPage(p);
                             });

            return win;
        }

        /// <summary>
        /// Gets a window with navigating pages.
        /// </summary>
        /// <param name="pageTypes">The page types to navigating.</param>
        /// <returns>The navigating window.</returns>
        public static NavigationWindow GetNavigationWindow(params Type[] pageTypes)
        {
            return GetNavigationWindow(typeof(NavigationWindow), pageTypes);
        }

        private static NavigationWindow GetNavigationWindow(Type windowType, params Type[] pageTypes)
        {
            var win = (NavigationWindow) GetWindow(windowType);

            // An enumerator rather than an index carries the position across the asynchronous
            // callbacks.
            IEnumerator types = pageTypes.GetEnumerator();
            NavigateRecursively(win, types);

            return win;
        }

        /// <summary>
        /// Navigates the frame to each remaining type in order, starting the next one from the
        /// previous navigation's continuation. Example: types [A, B] navigates A, then B, then
        /// finds the enumerator empty and calls OnFirstNavigationCompleted. When a navigation
        /// reports failure, the OnCompleted handler calls OnFirstNavigationCompleted itself, so the
        /// window still gets initialized.
        /// </summary>
        private static void NavigateRecursively(NavigationWindow naviWin, IEnumerator types)
        {
            if (types.MoveNext())
            {
                var pageType = (Type) types.Current;
                naviWin.Frame.Navigate(pageType)
                    .ContinueWith(navi =>
                                  {
                                      NavigateRecursively(naviWin, types);
                                  })
                    .OnCompleted(navi =>
                                 {
                                     if (!navi.Success)
                                     {
                                         naviWin.OnFirstNavigationCompleted();
                                     }
                                 });
            }
            else
            {
                // Also the path for an empty pageTypes array, which initializes the window without
                // navigating any page.
                naviWin.OnFirstNavigationCompleted();
            }
        }

        public static TWindow GetNavigationWindow<TWindow>(params Type[] pageTypes) where TWindow : NavigationWindow
        {
            return (TWindow) GetNavigationWindow(typeof(TWindow), pageTypes);
        }

        #endregion Static methods
    }
}
