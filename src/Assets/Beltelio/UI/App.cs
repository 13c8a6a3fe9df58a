/*
 * Unity application base that keeps the first instance as App.Current and alive across scene
 * loads, and disables any later duplicate. Focus changes on the current app become Suspending and
 * Resuming events. The injection step creates a "Services" child object and gives it to
 * ServiceLocator.Current as its parent. Navigation comes from the serialized field, or
 * GetOrCreateNavigationRoot finds or creates it under this object.
 */
#region

using System;
using Beltelio.Util;
using Beltelio.Practices.ServiceLocation;
using UnityEngine;

#endregion

namespace Beltelio.UI
{
    public abstract class App : InjectableBehaviour
    {
        /// <summary>
        /// True after a focus loss raised Suspending and before the next focus gain raises
        /// Resuming.
        /// </summary>
        private bool _suspended;

        #region Constructors

        protected App()
        {
        }

        #endregion

        #region Events

        public event EventHandler Resuming;
        public event EventHandler Suspending;

        #endregion

        #region Serialized fields

        [SerializeField] private DebugSettings _debugSettings;
        [SerializeField] private RouteTable _routeTable;
        [SerializeField] private Navigation _navigation;

        #endregion

        #region Properties

        public static App Current { get; private set; }

        public RouteTable Routes
        {
            get { return _routeTable; }
        }

        public Window MainWindow
        {
            // Requires Navigation to be set, either in the inspector or by
            // GetOrCreateNavigationRoot.
            get { return _navigation.MainWindow; }
        }

        public Navigation Navigation
        {
            get { return _navigation; }
            protected set { _navigation = value; }
        }

        public DebugSettings DebugSettings
        {
            get { return _debugSettings; }
        }

        #endregion

        #region Methods

        public void Exit()
        {
            // Only the current app can quit; a call on a disabled duplicate does nothing.
            if (Current != this)
                return;

            Current = null;

            Application.Quit();
        }

        protected virtual void OnDestroy()
        {
            Current = null;
        }

        protected virtual void OnLaunched() {}

        protected override void AwakeOverride()
        {
            // Runs before the duplicate check, so a duplicate is also kept across scene loads,
            // only disabled.
            DontDestroyOnLoad(gameObject);

            if (Current != null)
            {
                // Duplicates also skip OnLaunched.
                enabled = false;
                return;
            }

            Current = this;

            OnLaunched();
        }

        protected override void OnInjecting()
        {
            // Each call creates a new Services object and makes it the locator's parent.
            CreateServiceRoot();
        }

        protected void OnApplicationFocus(bool focus)
        {
            if (Current != this)
                return;

            // Resuming fires only after a recorded suspension, so a focus gain with no prior loss
            // raises nothing. Every focus loss raises Suspending.
            if (focus && _suspended)
            {
                OnResuming();
                _suspended = false;
            }
            else if (!focus)
            {
                OnSuspending();
                _suspended = true;
            }
        }

        protected virtual void OnSuspending()
        {
            if (Suspending != null)
                Suspending(this, EventArgs.Empty);
        }

        protected virtual void OnResuming()
        {
            if (Resuming != null)
                Resuming(this, EventArgs.Empty);
        }
        
        protected Navigation GetOrCreateNavigationRoot()
        {
            if (Navigation == null)
            {
                // Search order: this object, then its children, then a new "NavigationRoot" child.
                var parent = GetComponent<Navigation>();

                if (parent == null)
                {
                    parent = GetComponentInChildren<Navigation>();
                }

                if (parent == null)
                {
                    var obj = new GameObject("NavigationRoot");

                    parent = obj.AddComponent<Navigation>();

                    var transform = obj.GetComponent<Transform>();

                    parent.SetNavigationRoot(transform);

                    // The parent is set before the local values, so the new root sits at this
                    // object's origin with no rotation and unit scale.
                    transform.parent = GetComponent<Transform>();
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    transform.localScale = Vector3.one;
                }

                // Cached, so later calls skip the search.
                Navigation = parent;
            }

            return Navigation;
        }

        private GameObject CreateServiceRoot()
        {
            var obj = new GameObject("Services");
            var transform = obj.GetComponent<Transform>();

            transform.parent = GetComponent<Transform>();
            transform.Reset();

            // GetConstructor passes the locator's parent reference to each ComponentConstructor as
            // it is at that time. Constructors built before the locator first had a parent did not
            // receive this reference.
            ServiceLocator.Current.SetParentGameObject(obj);

            return obj;
        }

        #endregion
    }
}
