/*
 * Slides the question panel between a hidden spot at y 140 and a shown spot at y −195. Each time
 * it is shown, it fills in the question text, the team's question number and the correctness rate.
 */
using UnityEngine;
using Solnelix.MiniGames;


/// <summary>
/// Truck question display.
/// - Display question + question index.
/// </summary>
public class TruckQuestionDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite    m_QuestionIndexBG;
    [SerializeField]
    private NumberController    m_QuestionIndex;
    [SerializeField]
    private UILabel     m_CorrectRate;
    [SerializeField]
    private UILabel     m_Question;

    private Transform   m_Trans;
    private Vector3     m_HidePosition;
    
    void OnEnable()
    {
        // Runs on every enable, so the panel always starts hidden until ShowQuestion moves it.
        m_Trans = transform;
        m_HidePosition = new Vector3(0.0f, 140.0f, 0.0f);
        m_Trans.localPosition = m_HidePosition;
    }

    public void ShowQuestion(TruckRunnerData data)
    {
        m_Question.text = data.Quiz.Content;
        SetQuestionIndex(data.TeamTotalQuestion);
        SetCorrectRate(data.TeamCorrectnessRate);
        Holoville.HOTween.HOTween.To(m_Trans, 0.3f, new Holoville.HOTween.TweenParms()
            .Prop("localPosition", new Vector3(0.0f, -195.0f, 0.0f))
            .Ease(Holoville.HOTween.EaseType.EaseOutBack));
    }

    public void HideQuestion()
    {
        Holoville.HOTween.HOTween.To(m_Trans, 0.3f, new Holoville.HOTween.TweenParms()
            .Prop("localPosition", m_HidePosition)
            .Ease(Holoville.HOTween.EaseType.EaseInBack));
    }

    public void SetCorrectRate(float rate)
    {
        if(rate >= 0.0f)
        {
            // The rate is printed as given with two decimals, so it must already be a percentage;
            // for example, 45.5 becomes 45.50%. Negative rates show 0%.
            m_CorrectRate.text = string.Format("{0:0.00}%", rate);
        }
        else
        {
            m_CorrectRate.text = "0%";
        }
    }

    private void SetQuestionIndex(int index)
    {
        m_QuestionIndex.SetNumber(index);
        // The badge widens by 20 per extra digit: 7 gives 86, 12 gives 106 and 123 gives 126.
        m_QuestionIndexBG.width = 86 + (index.ToString().Length - 1) * 20;
    }
}
