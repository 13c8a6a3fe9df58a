using System;
using System.Collections;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// A navigation context (a screen or a popup) holding pages; created by Navigation.GetWindow.
    /// </summary>
    public class Window : MonoBehaviour
    {
        private EventHandler _loaded;
        private PopupResult _popupResult;
        private bool _closed;

        /// <summary>
        /// Raised once the window has its content; a handler added later is called at once.
        /// </summary>
        public event EventHandler Loaded
        {
            add
            {
                if (IsLoaded)
                {
                    value(this, EventArgs.Empty);
                }
                else
                {
                    _loaded += value;
                }
            }
            remove { _loaded -= value; }
        }

        public bool IsLoaded { get; private set; }

        public bool IsPopup { get; private set; }

        protected void Awake()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoaded = true;
            var loaded = _loaded;
            _loaded = null;
            if (loaded != null)
            {
                loaded(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            IsPopup = false;
            gameObject.SetActive(true);
            if (App.Current != null && App.Current.Navigation != null)
            {
                App.Current.Navigation.MainWindow = this;
            }
        }

        /// <summary>
        /// Shows the window as a popup; the operation gives the result when it is closed.
        /// </summary>
        public Operation<PopupResult> ShowPopup()
        {
            IsPopup = true;
            gameObject.SetActive(true);
            return ScriptRunner.Run<PopupResult>(WaitForPopupResult());
        }

        public void ClosePopup(CloseType type)
        {
            ClosePopup(type, null);
        }

        public void ClosePopup(CloseType type, object userData)
        {
            _popupResult = new PopupResult(type, userData);
            Close();
        }

        public void Close()
        {
            if (_closed)
            {
                return;
            }

            _closed = true;
            if (App.Current != null && App.Current.Navigation != null && App.Current.Navigation.MainWindow == this)
            {
                App.Current.Navigation.MainWindow = null;
            }

            Destroy(gameObject);
        }

        private IEnumerator WaitForPopupResult()
        {
            while (_popupResult == null)
            {
                if (this == null)
                {
                    yield return new PopupResult(CloseType.Cancel, null);
                    yield break;
                }

                yield return null;
            }

            yield return _popupResult;
        }

        public static Window GetWindow(Component component)
        {
            return component != null ? component.GetComponentInParent<Window>() : null;
        }
    }
}
