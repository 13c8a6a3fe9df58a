/*
 * Runs the multi-answer panel: it builds one ItemMultiChoiceScript per option in a grid, sizes
 * them by option count and tracks how many correct answers remain. CreateSelection first resets
 * the grid and the correct count, through the overridden Reset that the base class calls, and then
 * lays out the items. It then seeds the remaining count from the quiz answer box. Each result
 * passed to RecvSelectItem marks the chosen item. A correct result lowers the remaining label and
 * plays a sound that changes with the correct count.
 */
using UnityEngine;
using System;
using Solnelix.MiniGames;
using Solnelix.Net.Services;


public class TruckMultiChoiceController : TruckBaseChoiceController
{
    [SerializeField]
    private GameObject m_RemainCorrectObject;

    [SerializeField]
    private UILabel m_CountRemainLabel;

    [SerializeField]
    private AnswerGrid m_GridObject;

    private Action<bool> m_OnFinishAnswer;

    private int m_TotalRemainCorrect;

    private int m_CountCorrect;

    private static readonly Vector2 SIZE_2_OBJ = new Vector2(580, 105);
    private static readonly Vector2 SIZE_3_4_OBJ = new Vector2(280, 105);
    private static readonly Vector2 SIZE_5_6_OBJ = new Vector2(190, 105);

    public void ShowCheck(bool isShow)
    {
        // Showing pops the remaining-count panel in from zero scale over 0.3s; hiding is
        // immediate.
        if(isShow)
        {
            var transformRemain = m_RemainCorrectObject.transform;
            transformRemain.localScale = Vector3.zero;
            m_RemainCorrectObject.SetActive(true);

            Holoville.HOTween.HOTween.To(transformRemain, 0.3f, new Holoville.HOTween.TweenParms()
                .Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
        }
        else
        {
            m_RemainCorrectObject.SetActive(false);
        }
    }

    public override void FinishAnswer()
    {
        // An inactive panel is skipped entirely, so the check panel is not touched either; the
        // base class repeats the check.
        if(!gameObject.activeSelf)
        {
            return;
        }

        ShowCheck(false);
        base.FinishAnswer();
    }

    public override void Reset()
    {
        base.Reset();
        m_GridObject.Reset();
        // m_CountCorrect restarts at 0, so the sound sequence begins again from its first clip.
        m_CountCorrect = 0;
    }

    public override void CreateSelection(TruckRunnerData data)
    {
        base.CreateSelection(data);
        // Starts at the number of correct answers; for example, an answer box of length 3 shows 3.
        m_TotalRemainCorrect = data.Quiz.AnswerBox.Length;
        m_CountRemainLabel.text = data.Quiz.AnswerBox.Length.ToString();
    }

    public override void HideWhenGameOver()
    {
        ShowCheck(false);

        base.HideWhenGameOver();
    }

    public override void RecvSelectItem(int index, TruckRunnerData data)
    {
        m_Items[index].Select(data);
        
        // Continue and Right both count as correct. With 3 remaining, the first correct pick shows
        // 2 and plays the first clip, and the second shows 1 and plays the _02 clip.
        if(data.LastAnswerResult == AnsweringResult.Continue || data.LastAnswerResult == AnsweringResult.Right)
        {
            m_TotalRemainCorrect--;
            // Correct results that would go past zero keep the label at 0 and neither increase the
            // count nor play a sound.
            if(m_TotalRemainCorrect < 0)
            {
                m_TotalRemainCorrect = 0;
                m_CountRemainLabel.text = "0";
            }
            else
            {
                m_CountRemainLabel.text = m_TotalRemainCorrect.ToString();
                m_CountCorrect++;
                // Only the first five correct picks have a clip; later ones are silent.
                switch (m_CountCorrect)
                {
                    case 1: SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1", 1.0f, false);break;
                    case 2: SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1_02", 1.0f, false);break;
                    case 3: SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1_03", 1.0f, false);break;
                    case 4: SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1_04", 1.0f, false);break;
                    case 5: SoundManager.Instance.PlaySERetain("Sound/SE/se_answer_right1_05", 1.0f, false);break;
                }
            }
        }
    }

    protected override void SetItemData(string[] choices)
    {
        m_GridObject.Init();
        // choices is indexed with each grid object's index, so the grid must return no more
        // objects than there are choices.
        var arrObj = m_GridObject.Set(choices.Length);
        for (int index = 0; index < arrObj.Length; index++)
        {
            var item = arrObj[index].GetComponent<ItemMultiChoiceScript>();
            item.Init(index, choices[index], OnSelectItem);
            item.gameObject.SetActive(true);

            m_Items.Add(item);

            // Option counts other than 2 to 6 keep whatever background size the prefab already
            // has.
            switch(choices.Length)
            {
                case 2:
                    item.SetBackgroundSize(SIZE_2_OBJ);
                    break;
                case 3:
                case 4:
                    item.SetBackgroundSize(SIZE_3_4_OBJ);
                    break;
                case 5:
                case 6:
                    item.SetBackgroundSize(SIZE_5_6_OBJ);
                    break;
            }
        }
    }
    
    private void ShowAnswerDescription(int index, TruckRunnerData data)
    {
        // The comment is shown only when the result lists at least one correct index.
        if(data.LastCorrectAnswerIndices != null && data.LastCorrectAnswerIndices.Length > 0)
        {
            var comment = data.LastAnswerComment;

            TruckQuizController.Instance.answerDisplayController
                .ShowAnswer(comment, data.LastAnswerComment, true);
        }
    }
}
