/*
 * Read-only record passed to Page.OnNavigatedTo and OnNavigatedFrom, holding the content
 * transform, mode, page type, parameter, transition and URI; only this assembly can construct it.
 * Page.Awake builds one with NavigationMode.New and all other values null for design mode.
 */
using System;
using UnityEngine;

namespace Beltelio.UI
{
    public sealed class NavigationEventArgs : EventArgs
    {
        #region Constructors

        internal NavigationEventArgs(Transform content, NavigationMode mode, Type pageType, object parameter, INavigationTransition transition, Uri uri)
        {
            Content = content;
            NavigationMode = mode;
            PageType = pageType;
            Parameter = parameter;
            Transition = transition;
            Uri = uri;
        }

        #endregion Constructors

        #region Properties

        public Transform Content { get; private set; }

        public NavigationMode NavigationMode { get; private set; }

        public Type PageType { get; private set; }

        public object Parameter { get; private set; }

        public INavigationTransition Transition { get; private set; }

        public Uri Uri { get; private set; }

        #endregion Properties
    }
}
