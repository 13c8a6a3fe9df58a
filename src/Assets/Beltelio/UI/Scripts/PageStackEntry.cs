/*
 * History record of one navigation: the page type and the parameter passed with it, created only
 * inside this assembly.
 */
using System;

namespace Beltelio.UI
{
    public class PageStackEntry
    {
        internal PageStackEntry(Type pageType, object parameter)
        {
            PageType = pageType;
            Parameter = parameter;
        }

        public Type PageType { get; private set; }

        public object Parameter { get; private set; }
    }
}
