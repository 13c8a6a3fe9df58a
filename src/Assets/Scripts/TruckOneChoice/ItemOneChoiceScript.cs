/*
 * A single-answer choice button. When chosen it shows as pressed with a right or wrong badge
 * scaling from 2 to 1 over 0.4s, and it hides itself when removed by a skill.
 */
using UnityEngine;
using System;
using Solnelix.MiniGames;
using Solnelix.Net.Services;


public class ItemOneChoiceScript : TruckBaseChoiceItemController
{
    [SerializeField]
    public UISprite m_AnswerResult;

    public override void Init(int index, string label, Action<int> onSelectItem)
    {
        base.Init(index, label, onSelectItem);
        m_AnswerResult.enabled = false;
    }

    public override void Select(TruckRunnerData data)
    {
        // Only Right counts as correct here; any other result, Continue included, shows the wrong
        // badge.
        Select(data.LastAnswerResult == AnsweringResult.Right);
    }

    public override void Select(bool isCorrect)
    {
        SetPressState();

        // The label is recoloured here because the base press state only changes the button.
        m_Label.color = TruckQuizController.Instance.PressStateColor;
        m_AnswerResult.spriteName = isCorrect ? "img_right" : "img_wrong";
        m_AnswerResult.enabled = true;
        m_AnswerResult.transform.localScale = Vector3.one * 2.0f;

        Holoville.HOTween.HOTween.To(m_AnswerResult.transform, 0.4f,
            new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
    }

    public override void RemoveWhileUsingSkill()
    {
        gameObject.SetActive(false);
    }
}
