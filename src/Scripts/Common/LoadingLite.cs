/*
 * Shows a loading overlay with a reference count, so nested Show calls need as many Hide calls.
 * Show, Show, Hide leaves the overlay visible; a second Hide hides it. The static methods do
 * nothing when no instance is registered.
 */
using UnityEngine;

namespace Solnelix
{
    sealed class LoadingLite : MonoBehaviour
    {
        static LoadingLite _sInstance;

        [SerializeField]
        UnityEngine.GameObject _objectReference;

        int _showCount;

        void Awake()
        {
            _sInstance = this;

            // Starts hidden; with the count at 0 this only deactivates the object.
            Hide();
        }

        void OnDestroy()
        {
            // Clears the static only if no other instance has replaced this one.
            if (_sInstance == this) _sInstance = null;

            _objectReference = null;
        }

        void ShowImpl()
        {
            _showCount++;

            if (!_objectReference.activeSelf)
            {
                _objectReference.SetActive(true);
            }
        }

        void HideImpl()
        {
            // Extra Hide calls keep the count at 0 rather than letting it go negative.
            if (_showCount > 0)
            {
                _showCount--;
            }

            if (_showCount == 0 && _objectReference.activeSelf)
            {
                _objectReference.SetActive(false);
            }
        }

        public static void Show()
        {
            if (_sInstance == null) return;

            _sInstance.ShowImpl();
        }

        public static void Hide()
        {
            if (_sInstance == null) return;
            
            _sInstance.HideImpl();
        }
    }
}
