/*
 * Carries the page type, parameter and mode of a pending navigation to handlers such as
 * Page.OnNavigatingFrom. Cancel is the only property those handlers can set.
 */
using System;

namespace Beltelio.UI
{
    public sealed class NavigationCancelEventArgs : EventArgs
    {
        #region Constructors

        internal NavigationCancelEventArgs(Type pageType, object parameter, NavigationMode mode)
        {
            PageType = pageType;
            Parameter = parameter;
            NavigationMode = mode;
        }

        #endregion Constructors

        #region Properties

        public bool Cancel { get; set; }

        public NavigationMode NavigationMode { get; private set; }

        public Type PageType { get; private set; }

        public object Parameter { get; private set; }

        #endregion Properties
    }
}
