/*
 * A multi-answer choice button. Once Select receives the result, it stays pressed and shows a
 * right or wrong badge that scales from 2 to 1 over 0.4s; after that it ignores clicks.
 */
using UnityEngine;
using System;
using Solnelix.MiniGames;
using Solnelix.Net.Services;


/// <summary>
/// Item multi choice.
/// </summary>
public class ItemMultiChoiceScript : TruckBaseChoiceItemController
{
    [SerializeField]
    private UISprite m_AnswerResult;

    [SerializeField]
    private GameObject m_CorrectObj;

    private bool m_IsSelected;

    protected override void Start()
    {
        base.Start();

        m_CorrectObj.SetActive(false);
        m_IsSelected = false;
    }

    public override void Init(int index, string label, Action<int> onSelectItem)
    {
        base.Init(index, label, onSelectItem);
        m_AnswerResult.enabled = false;
        m_IsSelected = false;
    }

    public override void Select(TruckRunnerData data)
    {
        // set press state 
        SetPressState();
        m_IsSelected = true;

        var isCorrect = false;
        // Continue counts as correct here as well as Right.
        if(data.LastAnswerResult == AnsweringResult.Continue || data.LastAnswerResult == AnsweringResult.Right)
        {
            isCorrect = true;
        }

        m_AnswerResult.spriteName = isCorrect ? "img_right" : "img_wrong";
        m_AnswerResult.transform.localScale = Vector3.one * 2.0f;
        m_AnswerResult.enabled = true;

        Holoville.HOTween.HOTween.To(m_AnswerResult.transform, 0.4f,
            new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
    }

    /// <summary>
    /// A click alone does not lock this item; only Select does. Clicks made before Select runs are
    /// therefore still forwarded.
    /// </summary>
    protected override void OnItemClick()
    {
        if(m_IsSelected)
        {
            return;
        }

        base.OnItemClick();
    }
}
