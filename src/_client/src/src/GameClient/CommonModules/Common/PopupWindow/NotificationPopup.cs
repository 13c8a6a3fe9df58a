/*
 * Opens a notification popup by growing its base from 0.2 to full size and then switching on the
 * notification list object. OnNoTap shrinks the base to zero and then closes with Cancel.
 * Initialize publishes the most recently initialized popup through the static Instance property.
 * Config offsets the camera depth by the caller's base depth and sets the local position.
 */
using UnityEngine;
using Holoville.HOTween;

namespace ZendeTra
{
public class NotificationPopup : PopupBase
{
    protected System.Action m_YesCallback;
    protected bool          m_IsYesCallback;

    [SerializeField]
    protected GameObject    m_Base;

    [SerializeField]
    protected Camera        m_Camera;

    /// <summary>
    /// Reassigned by each Initialize call, so it refers to the last popup of this type that was
    /// initialized.
    /// </summary>
    public static NotificationPopup Instance { get; private set; }

    [SerializeField] 
    private GameObject m_NotificationListGO;
    
    public override void Config(int baseCameraDepth, Vector3 position)
    {
        m_Camera.depth += baseCameraDepth;
        transform.localPosition = position;
    }

    public override void OnSet (object data)
    {
 
    }

    protected override void Initialize ()
    {
        base.Initialize ();
        // The base setup runs first, and only then does the popup become reachable through
        // Instance.
        Instance = this;
    }

    // Use this for initialization
    void Start () {

        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(() => 
        {
            // The list stays inactive until the opening tween ends, so it first appears at full
            // size.
            if (!m_NotificationListGO.activeSelf)
            {
                m_NotificationListGO.SetActive(true);
            }
        }));
    }

    public void OnNoTap ()
    {
        // Cleared before the close animation begins.
        m_IsYesCallback = false;
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() => 
                                                                                                                                           {
            Close(Beltelio.UI.CloseType.Cancel);
        }));
    }
}
}
