/*
 * Base class for one answer button. Init sets its text, normal colour, index and select callback,
 * and a StoneButton click reaches that callback with the index by way of OnItemClick. Subclasses
 * override the Select, press, disable and reset hooks to show results and lock clicks.
 */
using UnityEngine;
using System;
using Solnelix.MiniGames;
using Solnelix.Net.Services;



public class TruckBaseChoiceItemController : MonoBehaviour
{
    [SerializeField]
    protected StoneButton      m_StoneButton;

    [SerializeField]
    protected UISprite m_Background;
    
    [SerializeField]
    protected UILabel       m_Label;

    protected Action<int> m_OnSelectItem;

    public int Index
    {
        get;
        protected set;
    }

    protected virtual void Start()
    {
        // The button is hooked to the virtual OnItemClick, so subclasses can filter clicks before
        // they are reported.
        m_StoneButton.OnButtonClick = OnItemClick;
    }

    public void SetBackgroundSize(Vector2 size)
    {
        // The size is truncated to whole pixels for the sprite, while the collider gets the exact
        // values.
        m_Background.width = (int)size.x;
        m_Background.height = (int)size.y;

        m_StoneButton.SetBoxColliderSize(size.x, size.y);
    }

    public virtual void Init(int index, string label, Action<int> onSelect)
    {
        m_Label.text = label;
        m_Label.color = TruckQuizController.Instance.NormalStateColor;
        Index = index;
        m_OnSelectItem = onSelect;
    }

    public virtual void RemoveWhileUsingSkill()
    {
        gameObject.SetActive(false);
    }

    public virtual void Select(TruckRunnerData data)
    {
        
    }

    public virtual void Select(bool isCorrect)
    {
    }

    public virtual void SetDisableState()
    {
        m_StoneButton.AllowClick(false);
    }

    public virtual void SetPressState()
    {
        m_StoneButton.SetClickState();
    }

    public virtual void ResetState()
    {

    }

    protected virtual void OnItemClick()
    {
        // An item never given a callback through Init ignores clicks.
        if(m_OnSelectItem != null)
        {
            m_OnSelectItem(Index);
        }
    }
}
