/*
 * Base for one gift icon. IsTouchable turns on or off the BoxCollider that receives clicks, and
 * subclasses override UpdateGiftData and OnClick to fill the icon and respond to taps. The
 * two-argument UpdateGiftData sets touchability first and then calls the virtual overload.
 */
using UnityEngine;

public class BasicGiftController : MonoBehaviour
{

    protected int _indentifier;

    [SerializeField]
    protected UISprite _iconSprite;

    [SerializeField]
    protected UILabel _numberLabel;

    private bool _isTouchable = true;

    public bool IsTouchable
    {
        set
        {
            _isTouchable = value;
            // Requires a BoxCollider on the same GameObject.
            gameObject.GetComponent<BoxCollider>().enabled = _isTouchable;
        }

        get
        {
            return _isTouchable;
        }
    }

    public void UpdateGiftData(BasicGiftData basicData, bool isTouchable)
    {
        IsTouchable = isTouchable;
        UpdateGiftData(basicData);
    }

    public virtual void UpdateGiftData(BasicGiftData basicData)
    {
    }

    protected virtual void OnClick()
    {
        Debug.Log("Gift with id: " + _indentifier + " has been touched.");
    }

    protected virtual void OnDestroy()
    {
        _iconSprite.atlas = null;
    }
}
