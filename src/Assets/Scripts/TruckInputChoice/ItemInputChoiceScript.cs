/*
 * A choice button that locks itself after one use. m_IsSelected is set by pressing, selecting or
 * disabling the button, and while it is set later clicks do nothing. Start, Init or ResetState
 * clears it.
 */
using UnityEngine;
using Solnelix.MiniGames;
using System;


public class ItemInputChoiceScript : TruckBaseChoiceItemController
{    
	private bool m_IsSelected;

    protected override void Start()
    {
        base.Start();

        m_IsSelected = false;
    }

    public override void Init(int index, string label, Action<int> onSelectItem)
    {
        base.Init(index, label, onSelectItem);
        m_IsSelected = false;
    }

    public override void ResetState()
    {
        m_Label.color = TruckQuizController.Instance.NormalStateColor;
        m_IsSelected = false;
        
        m_StoneButton.ReturnToNormal();
    }

    /// <summary>
    /// Clicks are blocked first; then the button is shown pressed and its label recoloured.
    /// </summary>
    public override void SetPressState()
    {
        SetDisableState();
        m_StoneButton.SetClickState();

        m_Label.color = TruckQuizController.Instance.PressStateColor;
        
        m_IsSelected = true;
    }
    
    public override void Select(TruckRunnerData data)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        SetPressState();
        m_IsSelected = true;
    }

    public override void SetDisableState()
    {
        base.SetDisableState();
        m_IsSelected = true;
    }

    /// <summary>
    /// The item is marked pressed before the base class reports Index, so a second click is
    /// ignored.
    /// </summary>
    protected override void OnItemClick()
    {
        if(m_IsSelected)
        {
            return;
        }

        SetPressState();
        base.OnItemClick();
    }
}
