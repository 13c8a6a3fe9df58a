/*
 * Keeps a stack of UINavigationItem pages above a root page and slides pages horizontally across
 * the parent panel's width. A push places the new page at the right edge and tweens it to the
 * centre while the current page moves left, and a pop slides the top page right and destroys it.
 * _isAnimating rejects pushes and pops during the 0.2 second animation. The root must be set
 * through RootNavigationItem before any push, and ClearNavigation tears the stack back down to a
 * root.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIAnchor))]
[ExecuteInEditMode]
public class UINavigation : UnityEngine.MonoBehaviour
{
    #region External Objects
    [SerializeField]
    private UIPanel _parentPanel;
    #endregion

    #region Member value

    /// <summary>
    /// Read from the parent panel in Start. The edge positions are plus or minus its width, so a
    /// 640-wide panel gives (-640,0) and (640,0).
    /// </summary>
    private Vector2 _screenSize;

    #endregion

    #region Sub-object references
    [SerializeField]
    private UIButton _backButton;
    #endregion

    #region Member objects
    private Stack<UINavigationItem> _navItemStack;
    private UINavigationItem _rootNavigationItem;

    private bool _isAnimating;
    #endregion

    #region Properties
    public IUINavigationDelegate DelegateTarget { get; set; }
    /// <summary>
    /// The setter works only while the stack is empty, creating the stack if needed, activating the
    /// item and pushing it as the bottom entry; later sets are logged and ignored.
    /// </summary>
    public UINavigationItem RootNavigationItem
    {
        get
        {
            return _rootNavigationItem;
        }
        set
        {
            if (_navItemStack == null) _navItemStack = new Stack<UINavigationItem>();

            if (_navItemStack.Count <= 0)
            {
                _rootNavigationItem = value;

                if (!_rootNavigationItem.gameObject.activeSelf)
                    _rootNavigationItem.gameObject.SetActive(true);

                _navItemStack.Push(_rootNavigationItem);
            }
            else Debug.Log("Root Navigation Item has already been set.");
        }
    }

    private Vector3 _centerActivePosition { get { return new Vector3(0, 0); } }
    private Vector3 _leftEdgePosition { get { return new Vector3(-_screenSize.x, 0); } }
    private Vector3 _rightEdgePosition { get { return new Vector3(_screenSize.x, 0); } }

    #endregion

    #region MonoBehaviour methods
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (_backButton != null)
        {
            // The back button pops the top page and stays hidden until a push leaves more than one
            // page.
            UIEventListener.Get(_backButton.gameObject).onClick = PopNavigationItem;
            _backButton.gameObject.SetActive(false);
        }

        _screenSize = _parentPanel.GetViewSize();
    }

    #endregion

    #region Navigation methods
    /// <summary>
    /// The prefab must carry both T and NavigationItemIndentifier; the text goes to T, and
    /// menuTitle becomes the title reported to the delegate.
    /// </summary>
    public void PushNavigationItemWithText<T>(GameObject prefabNavItem, string title, string text, string menuTitle) where T : LongTextNaviItemBase
    {
        if (_isAnimating)
        {
            Debug.Log("UINavgation is busying now!");
            return;
        }

        if (_rootNavigationItem == null)
        {
            Debug.Log("You should set Root Navigation Item first!");
            return;
        }

        GameObject navItem = NGUITools.AddChild(gameObject, prefabNavItem);
        navItem.GetComponent<T>().SetText(title, text);
        navItem.GetComponent<NavigationItemIndentifier>().TitleName = menuTitle;

        PushNavigationItemAfterInit(navItem);
    }

    public void PushNavigationItem<T>(GameObject prefabNavItem, System.Object data, string menuTitle = null) where T : NaviItemBase
    {
        if (_isAnimating)
        {
            Debug.Log("UINavgation is busying now!");
            return;
        }

        if (_rootNavigationItem == null)
        {
            Debug.Log("You should set Root Navigation Item first!");
            return;
        }

        GameObject navItem = NGUITools.AddChild(gameObject, prefabNavItem);
        // The data goes to T before the push, and menuTitle, when given, replaces the identifier's
        // title.
        navItem.GetComponent<T>().SetData(data);

        if (menuTitle != null)
            navItem.GetComponent<NavigationItemIndentifier>().TitleName = menuTitle;

        PushNavigationItemAfterInit(navItem);
    }

    public void PushNavigationItem(GameObject PrefabNavItem)
    {
        if (_isAnimating)
        {
            Debug.Log("UINavgation is busying now!");
            return;
        }

        if (_rootNavigationItem == null)
        {
            Debug.Log("You should set Root Navigation Item first!");
            return;
        }

        GameObject navItem = NGUITools.AddChild(gameObject, PrefabNavItem);
        PushNavigationItemAfterInit(navItem);
    }

    public void PopNavigationItem()
    {
        PopNavigationItem(null);
    }
    #endregion

    #region Activation methods
    private void PushNavigationItemAfterInit(GameObject navItemGameObject)
    {
        // The page starts inactive and off screen to the right until PushAnimate activates it. The
        // stack is updated now, before the animation, so the new page is the top at once.
        navItemGameObject.transform.localPosition = _rightEdgePosition;

        if (navItemGameObject.activeSelf) navItemGameObject.SetActive(false);

        var fadeInItem = navItemGameObject.transform.GetComponent<UINavigationItem>();
        var fadeOutItem = _navItemStack.Peek();

        _navItemStack.Push(fadeInItem);
        StartCoroutine(PushAnimate(0.2f, fadeInItem, fadeOutItem));
    }

    private void PopNavigationItem(GameObject go)
    {
        if (_isAnimating)
        {
            Debug.Log("UINavgation is busying now!");
            return;
        }

        // A stack of one holds only the root, which is never popped.
        if (_navItemStack.Count <= 1)
        {
            Debug.LogWarning("There is no more UINavigation Item to pop.");
            return;
        }

        var fadeOutItem = _navItemStack.Pop();
        var fadeInItem = _navItemStack.Peek();
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

        StartCoroutine(PopAnimate(0.2f, fadeInItem, fadeOutItem));

        // Count is already reduced here, so returning to the root re-enables the global back key.
        if (_navItemStack.Count <= 1)
        {
            GlobalUIController.Instance.EnableBackKey = true;
        }
    }

    private IEnumerator PushAnimate(float animateTime, UINavigationItem fadeInItem, UINavigationItem fadeOutItem)
    {
        _isAnimating = true;

        TweenPosition.Begin(fadeOutItem.gameObject, animateTime, _leftEdgePosition);
        fadeInItem.gameObject.SetActive(true);

        TweenPosition.Begin(fadeInItem.gameObject, animateTime, _centerActivePosition);

        if (DelegateTarget != null)
            DelegateTarget.NavigationItemWillAppear(fadeInItem.gameObject.GetComponent<NavigationItemIndentifier>().TitleName);

        yield return new WaitForSeconds(animateTime);

        // Uses the stack count at the end of the animation. The old page is only hidden and stays
        // on the stack for a later pop.
        if (_backButton != null) _backButton.gameObject.SetActive(_navItemStack.Count > 1 ? true : false);
        
        fadeOutItem.gameObject.SetActive(false);

        _isAnimating = false;
    }

    private IEnumerator PopAnimate(float animateTime, UINavigationItem fadeInItem, UINavigationItem fadeOutItem)
    {
        _isAnimating = true;

        TweenPosition.Begin(fadeOutItem.gameObject, animateTime, _rightEdgePosition);
        fadeInItem.gameObject.SetActive(true);

        if (DelegateTarget != null)
            DelegateTarget.NavigationItemWillAppear(fadeInItem.gameObject.GetComponent<NavigationItemIndentifier>().TitleName);

        TweenPosition.Begin(fadeInItem.gameObject, animateTime, _centerActivePosition);
        
        yield return new WaitForSeconds(animateTime);

        if (_backButton != null) _backButton.gameObject.SetActive(_navItemStack.Count > 1 ? true : false);
        _isAnimating = false;

        // The popped page is destroyed after the busy flag is cleared.
        NGUITools.Destroy(fadeOutItem.gameObject);
    }
    #endregion

    #region ClearNavigation method
    public void ClearNavigation(UINavigationItem newRootItem = null)
    {
        // Calls are ignored while a clear is running; the coroutine is started by name with
        // newRootItem as its argument.
        if (isClearNavigation) return;

        StartCoroutine("_clearNavigation", newRootItem);
    }

    bool isClearNavigation = false;

    private IEnumerator _clearNavigation(UINavigationItem newRootItem = null)
    {
        isClearNavigation = true;

        // Pushes a page instantiated from newRootItem or the root so a slide plays, then hides
        // newRootItem itself until the swap below.
        if (newRootItem != null)
        {
            PushNavigationItem(newRootItem.gameObject);
            newRootItem.gameObject.SetActive(false);
        }
        else
        {
            PushNavigationItem(_rootNavigationItem.gameObject);
        }

        // ToArray lists the stack top first, so the loop below walks from the bottom. The stack is
        // emptied before the wait, so the finishing PushAnimate sees a count of 0 and hides the
        // back button.
        var resetItems = new List<UINavigationItem>(_navItemStack.ToArray());
        _navItemStack.Clear();

        // アニメーション終了まで待機
        while (_isAnimating)
            yield return 0;
        
        RootNavigationItem.transform.localPosition = Vector3.zero;

        for (int i = resetItems.Count - 1; 0 <= i; i--)
        {
            if (resetItems[i] != _rootNavigationItem )
                Destroy(resetItems[i].gameObject);
        }

        if (newRootItem != null)
        {
            RootNavigationItem.gameObject.SetActive(false);
            newRootItem.gameObject.SetActive(true);

            // The setter accepts the item because the stack is empty, making it the new bottom
            // entry.
            RootNavigationItem = newRootItem;
        }
        else
        {
            RootNavigationItem = _rootNavigationItem;
        }

        isClearNavigation = false;

        yield return 0;
    }
    #endregion

    public bool IsAnimating { get { return _isAnimating; } }
}
