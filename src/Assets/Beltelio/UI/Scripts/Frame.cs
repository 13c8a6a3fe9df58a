using System;
using System.Collections;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// Shows one page at a time: navigates to a page type (from the cache or loaded by its route),
    /// keeps the history to go back, and keeps left pages by their cache mode.
    /// </summary>
    [AddComponentMenu("Beltelio/Navigation/Frame")]
    public class Frame : MonoBehaviour
    {
        [SerializeField]
        private int _cacheSize = 10;

        private NavigationStack _stack;
        private PageCache _cache;
        private Page _currentPage;
        private bool _navigating;

        private NavigationStack Stack
        {
            get { return _stack ?? (_stack = new NavigationStack()); }
        }

        private PageCache Cache
        {
            get { return _cache ?? (_cache = new PageCache(_cacheSize)); }
        }

        #region Properties

        public bool CanGoBack
        {
            get { return Stack.CanGoBack; }
        }

        public Type CurrentPageType
        {
            get { return Stack.CurrentPage != null ? Stack.CurrentPage.PageType : null; }
        }

        public Page Content
        {
            get { return _currentPage; }
        }

        public bool IsNavigating
        {
            get { return _navigating; }
        }

        #endregion Properties

        #region Methods

        public Operation Navigate(Type pageType)
        {
            return Navigate(pageType, null, null);
        }

        public Operation Navigate(Type pageType, object parameter)
        {
            return Navigate(pageType, parameter, null);
        }

        public Operation Navigate(Type pageType, object parameter, INavigationTransition transition)
        {
            if (pageType == null)
            {
                throw new ArgumentNullException("pageType");
            }

            return StartNavigation(pageType, parameter, transition, NavigationMode.New);
        }

        public Operation GoBack()
        {
            return GoBack(null);
        }

        public Operation GoBack(INavigationTransition transition)
        {
            if (!CanGoBack)
            {
                return Operation.Fault(new InvalidOperationException("There is no page to go back to."));
            }

            var entry = Stack.BackStack[Stack.BackStack.Count - 1];
            return StartNavigation(entry.PageType, entry.Parameter, transition, NavigationMode.Back);
        }

        /// <summary>
        /// Forgets the pages before and after the current one.
        /// </summary>
        public void ClearNavigationHistory()
        {
            Stack.Clear();
        }

        private Operation StartNavigation(Type pageType, object parameter, INavigationTransition transition, NavigationMode mode)
        {
            if (_navigating)
            {
                if (transition != null)
                {
                    transition.End();
                }
                return Operation.Fault(new InvalidOperationException("A navigation is in progress."));
            }

            _navigating = true;
            return this.Run(NavigateImpl(pageType, parameter, transition, mode));
        }

        private IEnumerator NavigateImpl(Type pageType, object parameter, INavigationTransition transition, NavigationMode mode)
        {
            bool ended = false;
            try
            {
                var current = _currentPage;
                if (current != null)
                {
                    var cancelArgs = new NavigationCancelEventArgs(pageType, parameter, mode);
                    current.OnNavigatingFroms(cancelArgs);
                    if (cancelArgs.Cancel)
                    {
                        throw new OperationCanceledException();
                    }
                }

                if (transition != null)
                {
                    transition.Begin();
                }

                Page page;
                if (!Cache.TryGet(pageType, out page))
                {
                    var load = PageHelper.LoadPage(pageType);
                    while (!load.IsCompleted)
                    {
                        yield return null;
                    }

                    if (!load.Success || load.Result == null)
                    {
                        throw new InvalidOperationException(string.Format("Page '{0}' could not be loaded.", pageType),
                                                            load.Exception);
                    }

                    page = load.Result;
                }

                if (current != null)
                {
                    current.IsTransiting = true;
                    if (transition != null)
                    {
                        yield return StartCoroutine(transition.Hide(current.transform));
                    }
                }

                var args = new NavigationEventArgs(page.transform, mode, pageType, parameter, transition,
                                                   PageHelper.GetPageUri(pageType));
                if (current != null)
                {
                    current.IsTransiting = false;
                    current.OnNavigatedFroms(args);
                    current.gameObject.SetActive(false);
                    if (current.NavigationCacheMode != NavigationCacheMode.Disabled)
                    {
                        Cache.Add(current.GetType(), current);
                    }
                    else
                    {
                        Destroy(current.gameObject);
                    }
                }

                if (mode == NavigationMode.Back)
                {
                    Stack.MoveCurrentBack();
                }
                else
                {
                    Stack.Push(new PageStackEntry(pageType, parameter));
                }

                _currentPage = page;
                page.SetParent(transform);
                page.IsTransiting = true;
                page.gameObject.SetActive(true);
                // the page navigated to is told the page it came from (RegistrationScene reads it)
                page.OnNavigatedTos(new NavigationEventArgs(page.transform, mode, current != null ? current.GetType() : null, parameter, transition, args.Uri));

                if (transition != null)
                {
                    yield return StartCoroutine(transition.Show(page.transform));
                }

                page.IsTransiting = false;
                ended = true;
                _navigating = false;
                if (transition != null)
                {
                    transition.End();
                }
            }
            finally
            {
                if (!ended)
                {
                    _navigating = false;
                    if (transition != null)
                    {
                        transition.End();
                    }
                }
            }
        }

        protected virtual void OnDestroy()
        {
            if (_cache != null)
            {
                _cache.Clear();
            }
        }

        #endregion Methods
    }
}
