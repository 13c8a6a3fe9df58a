/*
 * Shows a user's thumbnail on a UITexture and shows a fallback sprite when no texture could be
 * loaded. SetIcon stores the thumbnail name and loads it at once. While the texture is still
 * empty, Update retries the load every frame unless the static WaitLoading flag is set. OnDestroy
 * clears the texture reference.
 */
using UnityEngine;

public class AvatarIconController : MonoBehaviour
{

    /// <summary>
    /// Static, so one flag pauses the per-frame retries of every instance at once.
    /// </summary>
    public static bool WaitLoading = false;
    [SerializeField]
    private UITexture _userIconTexture;
    [SerializeField]
    protected UISprite _userIconSprite;

    string _thumbName;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (WaitLoading)
        {
            return;
        }

        if (_userIconTexture == null)
        {
            return;
        }

        if (_userIconTexture.mainTexture == null && _thumbName != null)
        {
            this.UpdateIcon();
        }

    }

    void UpdateIcon()
    {
        if (_userIconTexture == null)
        {
            return;
        }

        // The sprite is shown only when Load returns null and is hidden otherwise, so exactly one
        // of the two shows the icon.
        _userIconTexture.mainTexture = LiveThumbTexture.Instance.Load(_thumbName);

        if (_userIconTexture.mainTexture == null)
        {
            if (_userIconSprite != null)
            {
                _userIconSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            if (_userIconSprite != null)
            {

                _userIconSprite.gameObject.SetActive(false);
            }
        }

    }

    public void SetIcon(string name)
    {
        _thumbName = name;
        this.UpdateIcon();
    }

    void OnDestroy()
    {
        if (_userIconTexture != null)
        {

            _userIconTexture.mainTexture = null;
        }
    }
}
