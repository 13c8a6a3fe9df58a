/*
 * Turns a page type into a loaded Page instance through the application's route table. LoadPage
 * checks that the type is routed, looks up its URI and runs a coroutine through ScriptRunner. The
 * coroutine either instantiates a Resources prefab (res scheme) or loads a Unity scene (scene
 * scheme) and then takes the page that scene registered in Page's new-pages list. Query flags on a
 * scene URI choose between synchronous, asynchronous and additive loading.
 */
using System;
using System.Collections;
using Beltelio.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Beltelio.UI
{
    internal static class PageHelper
    {
        public static Operation<Page> LoadPage(Type pageType)
        {
            // A null type throws at once, while an unrouted type returns a faulted operation whose
            // Success callers such as Navigation check.
            if (pageType == null)
            {
                throw new ArgumentNullException("pageType");
            }

            if (!App.Current.Routes.ContainsPage(pageType))
            {
                return Operation<Page>.Fault(new ArgumentException(string.Format("Type '{0}' not exists in the route table.", pageType)));
            }

            Uri pageUri = GetPageUri(pageType);
            return LoadPage(pageUri);
        }

        public static Uri GetPageUri(Type pageType)
        {
            return App.Current.Routes.GetRouteUri(pageType);
        }

        public static void UpdateUriMapping()
        {
            App.Current.Routes.RefreshRouteMapping();
        }

        private static Operation<Page> LoadPage(Uri pageUri)
        {
            return ScriptRunner.Run<Page>(LoadPageImpl(pageUri));
        }

        private static IEnumerator LoadPageImpl(Uri pageUri)
        {
            string scheme = pageUri.Scheme.ToLower();
            bool async;
            bool additive;
            GetSceneLoadingOptions(pageUri, out async, out additive);

            if (scheme == "res")
            {
                string path = pageUri.GetComponents(UriComponents.Host|UriComponents.Path, UriFormat.Unescaped);
                UnityEngine.Object page = Resources.Load(path, typeof(Page));
                // A missing prefab ends the coroutine without yielding a page.
                if (page != null)
                {
                    yield return UnityEngine.Object.Instantiate(page);
                }
                yield break;
            }
            if (scheme == "scene")
            {
                string path = pageUri.GetComponents(UriComponents.Host|UriComponents.Path, UriFormat.Unescaped);
                // The async variants yield their AsyncOperation to the runner; the other two
                // return at once.
                if (async && additive)
                {
                    yield return Application.LoadLevelAdditiveAsync(path);
                }
                else if (async && !additive)
                {
                    yield return Application.LoadLevelAsync(path);
                }
                else if (!async && additive)
                {
                    Application.LoadLevelAdditive(path);
                }
                else if (!async && !additive)
                {
                    Application.LoadLevel(path);
                }

                // Waits a frame so pages from the loaded scene have run Awake and joined Page's
                // new-pages list before the lookup.
                yield return null;
                Page page;
                if (!TryGetNewPageInScene(out page))
                {
                    yield break;
                }

                yield return page;
            }
            else
            {
                // Because this is an iterator, the exception is raised when the runner steps it,
                // not when LoadPage is called.
                throw new ArgumentException(string.Format("Invalid URI scheme '{0}'", scheme));
            }
        }

        internal static void GetSceneLoadingOptions(Uri uri, out bool async, out bool additive)
        {
            // Reads the async and additive query parameters of the URI, each checked against the
            // value "true".
            IDictionary<string, string> param = UriHelper.GetUriParameters(uri);
            async = UriHelper.CheckUriParameter(param, "async", "true");
            additive = UriHelper.CheckUriParameter(param, "additive", "true");
        }

        private static bool TryGetNewPageInScene(out Page page)
        {
            page = null;

            Page[] newPages = Page.GetNewPages();
            if (newPages.Length == 0)
            {
                return false;
            }

            // The first new page is kept and every other one is destroyed; a single warning is
            // logged when a second page exists.
            for (int i = 0; i < newPages.Length; i++)
            {
                if (i == 0)
                {
                    page = newPages[i];
                }
                else
                {
                    if (i == 1)
                    {
                        Debug.LogWarning("Multiple pages exists in the scene." +
                                         "Only one page will be taken, others will be destoryed.");
                    }
                    UnityEngine.Object.Destroy(newPages[i].gameObject);
                }
            }

            return true;
        }
    }
}
