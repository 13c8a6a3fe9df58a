/*
 * Base MonoBehaviour for screens that windows and frames host. In play mode each page deactivates
 * itself in Awake and joins a static list of new pages, which PageHelper reads after a scene load
 * to find the page that scene brought in; SetParent or destruction removes it from the list. Awake
 * then optionally injects dependencies and calls Initialize, which raises OnLoaded and locks the
 * cache mode. Navigation hooks are protected virtuals with public wrappers, and on Android the
 * Escape key can drive back navigation or close the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beltelio.Diagnostics;
using Beltelio.Practices.ServiceLocation;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// Represents a user interface, with visual content, navigation logic.
    /// </summary>
    public abstract class Page : MonoBehaviour, IInjectable
    {
        [SerializeField]
        private NavigationCacheMode _navigationCacheMode;

        /// <summary>
        /// When set in the inspector, Awake runs dependency injection before Initialize, so
        /// OnLoaded can use injected members.
        /// </summary>
        [SerializeField]
        private bool _injectable;

        private Transform _transform;

        private bool _transiting;
        
        /// <summary>
        /// Opt-in flag for the Android back-key handling in Update.
        /// </summary>
        public bool IsBackEnable;
        

        /// <summary>
        /// Pages created since their last SetParent, in play mode only; the list is shared by all
        /// pages.
        /// </summary>
        private static readonly List<Page> _sNewPages = new List<Page>();

        void IInjectable.InjectDependencies()
        {
            Injector.InjectDependencies(this);
        }

        #region Properties

        public Frame Frame { get; private set; }

        public bool IsLoaded { get; private set; }

        public bool IsInDesignMode
        {
            // True whenever App.Current is null; Awake then keeps the page active and calls
            // OnNavigatedTo itself.
            get { return App.Current == null; }
        }

        public bool IsTransiting
        {
            get
            {
                return _transiting;
            }

            internal set
            {
                // OnTransitionStateChanged fires only on a real change, so setting the same value
                // twice raises it once.
                bool change = _transiting != value;
                if (change)
                {
                    _transiting = value;
                    OnTransitionStateChanged();
                }
            }
        }

        private Transform Content
        {
            get
            {
                if (_transform == null)
                {
                    _transform = GetComponent<Transform>();
                }

                return _transform;
            }
        }

        public Transform Parent
        {
            get { return Content.parent; }
        }

        public NavigationCacheMode NavigationCacheMode
        {
            get
            {
                return _navigationCacheMode;
            }

            set
            {
                // The cache mode is locked once Initialize has set IsLoaded.
                if (IsLoaded)
                {
                    throw new InvalidOperationException("Cache mode can't be changed after page is loaded.");
                }

                _navigationCacheMode = value;
            }
        }

        #endregion Properties

        #region Methods

        protected void Awake()
        {
            if (!IsInDesignMode)
            {
                // Pages start inactive, so a loaded prefab or scene page stays hidden until its
                // host activates it, as SinglePageWindow.SetPage does.
                gameObject.SetActive(false);
                _sNewPages.Add(this);
            }

            if (_injectable)
            {
                ((IInjectable)this).InjectDependencies();
            }

            Initialize();

            if (IsInDesignMode)
            {
                // With no App there is no navigation, so the page receives a New navigation whose
                // other values are all null.
                OnNavigatedTo(new NavigationEventArgs(null, NavigationMode.New, null, null, null, null));
            }
        }

        /// <summary>
        /// Overrides must call base to keep OnLoaded and IsLoaded. OnLoaded runs before IsLoaded
        /// turns true, so the cache mode can still be set inside it.
        /// </summary>
        protected virtual void Initialize()
        {
            OnLoaded();
            IsLoaded = true;
        }

        protected virtual void Update()
        {
            DetectBackButton();
        }

        private void DetectBackButton()
        {
            if (!IsBackEnable)
            {
                return;
            }
            
            // Escape is how Unity reports the Android back key; other platforms ignore it here.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnBackButtonPressed();
                }
            }
        }

        protected virtual void OnBackButtonPressed()
        {
            // Inside a frame, back navigates the frame history and does nothing when there is no
            // history. Outside a frame, it closes the hosting window, as a Cancel close for
            // popups.
            if (Frame != null)
            {
                if (Frame.CanGoBack)
                {
                    Frame.GoBack();
                }
            }
            else
            {
                var win = Window.GetWindow(this);
                if (win != null)
                {
                    if (win.IsPopup)
                    {
                        win.ClosePopup(CloseType.Cancel);
                    }
                    else
                    {
                        win.Close();
                    }
                }
            }
        }

        internal void SetParent(Transform parent)
        {
            Dbg.Assert(parent != null, "parent should not be null.");
            // Leaving the new-pages list first keeps a later scene load from taking this page as
            // that scene's new page.
            RemoveFromNewPages();
            Content.parent = parent;
            Content.localPosition = Vector3.zero;
            Content.localRotation = Quaternion.identity;
            Content.localScale = Vector3.one;

            // Only the direct parent is checked, so a page nested deeper under a Frame gets a null
            // Frame.
            var frame = Content.parent.GetComponent<Frame>();
            if (frame != null)
            {
                Frame = frame;
            }
            else
            {
                Frame = null;
            }
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// These public wrappers let frames and windows raise the protected hooks from outside the
        /// class hierarchy.
        /// </summary>
        public void OnNavigatedFroms(NavigationEventArgs e) 
        {
            OnNavigatedFrom(e);
        }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTos(NavigationEventArgs e) 
        {
            OnNavigatedTo(e);
        }

        protected virtual void OnNavigatingFrom(NavigationCancelEventArgs e)
        {
        }

        public void OnNavigatingFroms(NavigationCancelEventArgs e) 
        {
            OnNavigatingFrom(e);
        }

        protected virtual void OnTransitionStateChanged()
        {
        }

        protected virtual void OnDestory()
        {
            RemoveFromNewPages();
        }

        /// <summary>
        /// Unity calls this private OnDestroy, which forwards to the overridable OnDestory so
        /// subclasses can extend cleanup.
        /// </summary>
        private void OnDestroy()
        {
            OnDestory();
        }

        private void RemoveFromNewPages()
        {
            _sNewPages.Remove(this);
        }

        #endregion Methods

        internal static Page[] GetNewPages()
        {
            // Pages that gained a parent are dropped for good before the snapshot, so only
            // root-level pages are returned.
            _sNewPages.RemoveAll(p => p.Parent != null);
            Page[] result = _sNewPages.ToArray();

            return result;
        }

        public static Page GetPage(Component component)
        {
            // GetComponentInParent checks the component's own GameObject first, then its
            // ancestors.
            return component.GetComponentInParent<Page>();
        }
    }
}
