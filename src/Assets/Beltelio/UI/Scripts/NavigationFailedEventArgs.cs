/*
 * Describes a failed navigation by pairing the exception with the page type it targeted;
 * construction is limited to this assembly.
 */
using System;

namespace Beltelio.UI
{
    public sealed class NavigationFailedEventArgs : EventArgs
    {
        #region Constructors

        internal NavigationFailedEventArgs(Exception error, System.Type pageType)
        {
            Exception = error;
            TargetPageType = pageType;
        }

        #endregion Constructors

        #region Properties

        public Exception Exception { get; private set; }

        public System.Type TargetPageType { get; private set; }

        #endregion Properties
    }
}
