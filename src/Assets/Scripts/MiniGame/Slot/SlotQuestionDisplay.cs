using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Solnelix;
using Solnelix.MiniGames;

public class SlotQuestionDisplay : MonoBehaviour
{
    #region IN_PCHVIEW

    [SerializeField]
    /// <summary>
    /// The m_ question property
    /// </summary>
    private UILabel m_Question;
    [SerializeField]
    /// <summary>
    /// The m_ question index property
    /// </summary>
    private UILabel m_QuestionIndex;
    [SerializeField]
    /// <summary>
    /// The m_ question total property
    /// </summary>
    private UILabel m_QuestionTotal;
    #endregion

    /// <summary>
    /// The m_ trans property
    /// </summary>
    private Transform m_Trans;
    /// <summary>
    /// The m_ hide position property
    /// </summary>
    private Vector3 m_HidePosition;

    #region IN_PRIVATE_METHODS

    /// <summary>
    /// Moves the question panel to its hidden position
    /// </summary>
    void OnEnable()
    {
        // Runs on every enable, so the panel always starts at the hidden spot 300 units above its
        // centre.
        m_Trans = transform;
        m_HidePosition = new Vector3(0f, 300f, 0f);

        m_Trans.localPosition = m_HidePosition;
    }

    #endregion

    #region IN_PUBLIC_METHODS

    /// <summary>
    /// Shows the question of the slot machine
    /// </summary>
    public void ShowQuestion(ChainSlotData data)
    {
        AddTextTypingEffect(m_Question, data.Quiz.Content);
        // The team total fills the total label and the player's own count fills the index label.
        SetQuestionTotal(data.TeamTotalQuestion);
        SetQuestionIndex(data.SelfTotalQuestion);

        // Slides from the hidden spot to the origin. EaseOutBack overshoots slightly before
        // settling.
        HOTween.To(m_Trans, .3f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack));
    }


    /// <summary>
    /// Hides the question of the slot machine
    /// </summary>
    public void HideQuestion()
    {
        HOTween.To(m_Trans, 0.3f, new TweenParms().Prop("localPosition", m_HidePosition).Ease(EaseType.EaseInBack));
    }
    #endregion

    #region IN_PRIVATE_METHODS

    /// <summary>
    /// Sets the question total.
    /// </summary>
    /// <param name="total">Total.</param>
    private void SetQuestionTotal(int total)
    {
        // SR.MinigameQuestionCount must be a format string with a {0} slot.
        m_QuestionTotal.text = string.Format(SR.MinigameQuestionCount, total);
    }

    /// <summary>
    /// Sets the question index.
    /// </summary>
    /// <param name="index">Index.</param>
    private void SetQuestionIndex(int index)
    {
        m_QuestionIndex.text = string.Format("{0}", index);
    }

    /// <summary>
    /// Shows the text with a typewriter effect.
    /// </summary>
    /// <param name="label">Label.</param>
    /// <param name="text">Text.</param>
    private void AddTextTypingEffect(UILabel label, string text)
    {
        label.gameObject.SetActive(true);
        // Hidden before the text changes and the typewriter rewinds, so the full text does not
        // flash. IShowText restores alpha after 0.1 s.
        label.alpha = 0;
        label.text = text;
        // The label needs a TypewriterEffect component.
        label.GetComponent<TypewriterEffect>().ResetToBeginning();
        StartCoroutine(IShowText(label));
    }

    /// <summary>
    /// I show text.
    /// </summary>
    /// <returns>The show text.</returns>
    /// <param name="label">Label.</param>
    private IEnumerator IShowText(UILabel label)
    {
        yield return new WaitForSeconds(0.1f);
        label.alpha = 1;
    }

    #endregion
}
