/*
 * Window that hosts a Frame and holds back the base Window initialization until the first
 * navigation chain started by Navigation.GetNavigationWindow finishes.
 */
using UnityEngine;

namespace Beltelio.UI
{
    public class NavigationWindow : Window
    {
        #region Properties

        public Frame Frame { get; private set; }

        #endregion Properties

        /// <summary>
        /// Reuses a Frame on this object or its children; otherwise it creates a child "Frame"
        /// aligned to the window.
        /// </summary>
        protected override void Initialize()
        {
            var f = GetComponentInChildren<Frame>();
            if (f == null)
            {
                var go = new GameObject("Frame");
                var t = go.transform;
                t.parent = transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;

                f = go.AddComponent<Frame>();
            }

            Frame = f;
        }

        internal void OnFirstNavigationCompleted()
        {
            base.Initialize();
        }
    }
}
