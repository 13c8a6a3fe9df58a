using UnityEngine;
using System;

public class SlotReelItemController : MonoBehaviour
{

    private const string FOCUS_ANIMATION = "SlotCenterItemAnime";

    /// <summary>
    /// Added while the item is centred. m_DepthRaised pairs each raise with one lowering so
    /// repeated calls never stack.
    /// </summary>
    private const int DEPTH_DELTA = 10;

    private bool m_DepthRaised;

    #region IN_PCHCVIEW

    [SerializeField]
    /// <summary>
    /// Background sprite.
    /// </summary>
    private UISprite m_Background;

    [SerializeField]
    /// <summary>
    /// Border sprite.
    /// </summary>
    private UISprite m_Border;

    [SerializeField]
    /// <summary>
    /// Content label.
    /// </summary>
    private UILabel m_Content;

    [SerializeField]
    /// <summary>
    /// Box collider.
    /// </summary>
    private BoxCollider m_BoxCollider;

    [SerializeField]
    /// <summary>
    /// m_anim.
    /// </summary>
    private Animation m_Anim;

    /// <summary>
    /// Transform of the border sprite
    /// </summary>
    private Transform m_BorderTrans;

    /// <summary>
    /// Transform of the background sprite
    /// </summary>
    private Transform m_BackgroundTrans;

    /// <summary>
    /// Item selecting callback event
    /// </summary>
    private Action<int> m_SelectItemCallback;

    #endregion

    #region IN_GLOBAL_VARIABLE

    /// <summary>
    /// If this item is selected or not
    /// </summary>
    public bool IsSelected;

    /// <summary>
    /// It saves the index of the Item
    /// </summary>
    [HideInInspector]
    public int ItemIndex;
    /// <summary>
    /// Gets a value indicating whether this item can be selected by the local player.
    /// </summary>
    /// <value>true if this instance is my handle; otherwise, false.</value>
    public bool IsMyHandle
    {
        get
        {
            // Derived from the collider state SetData sets, so it only holds after SetData.
            return m_BoxCollider.enabled;
        }
    }

    /// <summary>
    /// Gets the index of the reel which contains this reel item.
    /// </summary>
    /// <value>The index of the reel.</value>
    public int ReelIndex
    {
        get;
        private set;
    }

    /// <summary>
    /// Determines whether this instance is use.
    /// </summary>
    /// <returns><c>true</c> if this instance is use; otherwise, <c>false</c>.</returns>
    public bool IsUse()
    {
        // Turns false after DeleteBySkill disables the background.
        return m_Background.enabled;
    }
    #endregion

    #region IN_PUBLIC_METHODS

    /// <summary>
    /// Sets the value and the look of this item
    /// </summary>
	public void SetData(int id, int reelIndex, string option, int handleIndex, bool isMyHandle, Action<int> onSelectItem)
    {
        ItemIndex = id;
        ReelIndex = reelIndex;

        m_Content.enabled = true;
        m_Content.text = option;
        // handleIndex must be a valid index into Define.PlayerColors. The background name ends in
        // 2 and the border name in 1.
        m_Background.spriteName = string.Format("btn_dial_{0}2", Define.PlayerColors[handleIndex]);
        m_Border.spriteName = string.Format("btn_dial_{0}1", Define.PlayerColors[handleIndex]);
		
        m_Background.enabled = true;
        m_Background.MakePixelPerfect();
        m_Border.enabled = true;
        m_Border.MakePixelPerfect();

        m_Background.color = Color.white;
        m_Border.color = Color.white;
		
        if (isMyHandle)
        {
            m_SelectItemCallback = onSelectItem;
            m_BoxCollider.enabled = true;
        }
        else
        {
            m_BoxCollider.enabled = false;
        }
		
    }

    /// <summary>
    /// Sets where the item has to be displayed
    /// </summary>
    public void UpdatePosition(int pivot, float bgHeight, Vector2 borderSizeRate)
    {
        float posYBg = 0;
        switch (pivot)
        {
            // 1 pins the top and -1 the bottom, keeping the current position. Any other value
            // centres the pivot and also resets the background to the origin.
            case 1:
                m_Background.pivot = UIWidget.Pivot.Top;
                break;
            case -1:
                m_Background.pivot = UIWidget.Pivot.Bottom;
                break;
            default:
                m_Background.pivot = UIWidget.Pivot.Center;
                m_BackgroundTrans.localPosition = Vector3.zero;
                break;
        }


        var pos = m_BorderTrans.localPosition;
        // x is the border's y offset and y its height, truncated to an int.
        pos.y = borderSizeRate.x;
        m_BorderTrans.localPosition = pos;
        m_Border.height = (int)borderSizeRate.y;
    }

    public void SetSelected()
    {
        // Stops the focus pulse, and MoveToCenter will not replay it for a selected item.
        IsSelected = true;
        StopAnimation(FOCUS_ANIMATION);
    }

    public void MoveToCenter()
    {
        // While any clip plays, the depth raise is skipped as well.
        if (m_Anim.isPlaying)
        {
            return;
        }

        if (!m_DepthRaised)
        {
            m_Border.depth += DEPTH_DELTA;
            m_Background.depth += DEPTH_DELTA;
            m_Content.depth += DEPTH_DELTA;
            m_DepthRaised = true;
        }

        if (IsMyHandle && ! IsSelected)
        {
            m_Anim.Play(FOCUS_ANIMATION);
        }
    }

    public void MoveOutCenter()
    {
        if (m_DepthRaised)
        {
            m_Border.depth -= DEPTH_DELTA;
            m_Background.depth -= DEPTH_DELTA;
            m_Content.depth -= DEPTH_DELTA;
            m_DepthRaised = false;
        }

        if (m_Anim.isPlaying)
        {
            StopAnimation(FOCUS_ANIMATION);
        }
    }

    public void DeleteBySkill()
    {
        m_Background.enabled = false;
        m_Border.enabled = false;
        m_Content.enabled = false;
    }

    #endregion

    #region IN_PRIVATE_METHODS
    /// <summary>
    /// UpdatePosition relies on these cached transforms, so it only works after the object has been
    /// enabled once.
    /// </summary>
    void OnEnable()
    {
        // Store the border and background transforms
        m_BorderTrans = m_Border.transform;
        m_BackgroundTrans = m_Background.transform;
    }

    private void StopAnimation(string anime)
    {
        // Rewinds and samples so the item returns to the clip's first-frame pose.
        m_Anim[anime].time = 0f;
        m_Anim.Sample();
        m_Anim.Stop(anime);
    }

    #endregion

    #region EVENT_NGUI

    void OnClick()
    {
		// Items removed by DeleteBySkill have their content disabled and ignore clicks.
		if (! m_Content.enabled)
		{
		    return;
		}
		
        if (m_SelectItemCallback != null)
        {
            m_SelectItemCallback(ItemIndex);
        }

    }

    #endregion
}
