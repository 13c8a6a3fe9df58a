/*
 * Window that shows one page. SetPage parents the page under the window, activates it and only
 * then runs the base Window initialization, which the empty Initialize override holds back. The
 * generic subclass hides SetPage so it can also keep a typed Content, so the SetPage that runs
 * depends on the reference's static type.
 */
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// Represents a window context with a single screen.
    /// </summary>
    public class SinglePageWindow : Window
    {
        #region Properties

        public Page Content { get; private set; }

        #endregion Properties

        #region Methods

        internal void SetPage(Page page)
        {
            Content = page;
            if (page != null)
            {
                page.SetParent(GetComponent<UnityEngine.Transform>());
                page.gameObject.SetActive(true);
            }
            if(Content == null)
            {
                Debug.LogWarning("SinglePageWindow: Set page failed.");
            }
            base.Initialize();
        }

        protected override void Initialize()
        {
        }

        #endregion Methods
    }

    public class SinglePageWindow<TPage> : SinglePageWindow where TPage : Page
    {
        #region Properties

        public new TPage Content { get; private set; }

        #endregion Properties

        #region Methods

        internal new void SetPage(Page page)
        {
            // A page of another type becomes null here, so the base call logs its failure warning.
            Content = page as TPage;
            base.SetPage(Content);
        }

        #endregion Methods
    }
}
