/*
 * Slides an answer and explanation panel in from the right, keeps it up for 2 s, then slides it
 * out. ShowAnswer uses either a single multiple-choice explanation label or a separate answer
 * label plus explanation label, which it lays out by which strings are empty, and then starts
 * IShow. Two flags link the parts: m_IsHiding stays true while the panel is off-screen or leaving,
 * and m_IsShowingAnime while it slides in. HideAnswer does nothing while m_IsHiding is set.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MinigameAnswerDisplayController : MonoBehaviour
{
    [SerializeField] GameObject m_BaseObj;
    [SerializeField] UILabel    m_CorrectAnswer;
    [SerializeField] UILabel    m_Description;
    [SerializeField] UILabel    m_DescriptMultiChoice;

    bool m_IsHiding;
    bool m_IsShowingAnime;
    bool m_IsMultiChoiceQuestion = true;

    Vector3 displayPos = Vector3.zero;
    Vector3 displayPosMultiChoice = new Vector3(234f, 0, 0);
    Vector3 hideLeftPos = new Vector3(-958, 0, 0);
    Vector3 hideRightPos = new Vector3(958, 0, 0);
    /// <summary>
    /// In these four, x is the label's local y position and y is its height. An answer alone or an
    /// explanation alone gets one 52-tall label at y 0; with both, the answer sits at y 12 and the
    /// explanation at y -14, each 28 tall.
    /// </summary>
    Vector2 sizeShowAnswerOnly = new Vector2(0, 52f);
    Vector2 sizeShowDescriptOnly = new Vector2(0, 52f);
    Vector2 sizeShowAnswer = new Vector2(12f, 28f);
    Vector2 sizeShowDescript = new Vector2(-14f, 28f);

	// Use this for initialization
	void Start () {
        // Starts off-screen on the right, the same point IShow slides in from.
        m_BaseObj.transform.localPosition = hideRightPos; 
	}

    /// <summary>
    /// 解答と解説を開示する
    /// </summary>
    /// <param name="correctAnswer"></param>
    /// <param name="description"></param>
    public void ShowAnswer(string correctAnswer, string description, bool isMultiChoice)
    {
        m_IsMultiChoiceQuestion = isMultiChoice;

        m_DescriptMultiChoice.gameObject.SetActive(isMultiChoice); 
        m_CorrectAnswer.gameObject.SetActive(!isMultiChoice);
        m_Description.gameObject.SetActive(!isMultiChoice);
        if (isMultiChoice)
        {
            // An empty explanation leaves the panel where it is and starts no animation.
            if (description.Length == 0)
            {
                return;
            }
            m_DescriptMultiChoice.text = description;
            m_CorrectAnswer.text = string.Empty;
            m_Description.text = string.Empty;
        }
        else
        {
            // The explanation label's x and z are reused when placing either label, so only y
            // changes.
            Vector3 temp = m_Description.transform.localPosition;

            if ( correctAnswer.Length == 0)
            {
                // 解説だけしかないケース
                m_CorrectAnswer.gameObject.SetActive(false);
                m_Description.gameObject.SetActive(true);

                if (description.Length != 0)
                {  
                    m_Description.height = (int)sizeShowDescriptOnly.y;
                    m_Description.transform.localPosition = new Vector3(temp.x, sizeShowDescriptOnly.x, temp.z);
                    m_Description.text = description; 
                }
                else
                {
                    // 解説も正解もない　表示しない 
                    m_IsHiding = true;
                    return; 
                }
            }
            else
            {
                m_CorrectAnswer.gameObject.SetActive(true);
                m_CorrectAnswer.text = correctAnswer; 

                if (description.Length == 0)
                {
                    // 解答しかないケース
                    m_Description.gameObject.SetActive(false);
                    m_CorrectAnswer.height = (int)sizeShowAnswerOnly.y;
                    m_CorrectAnswer.transform.localPosition = new Vector3(temp.x, sizeShowAnswerOnly.x, temp.z);
                }
                else
                {
                    // 解答と解説が、両方ある
                    m_Description.gameObject.SetActive(true);
                    m_Description.text = description;
                    m_Description.height = (int)sizeShowDescript.y;
                    m_Description.transform.localPosition = new Vector3(temp.x, sizeShowDescript.x, temp.z);
                    m_CorrectAnswer.height = (int)sizeShowAnswer.y;
                    m_CorrectAnswer.transform.localPosition = new Vector3(temp.x, sizeShowAnswer.x, temp.z);
                }
            }
        }

        // Marked hidden during the slide-in, so HideAnswer calls are ignored until IShow clears
        // the flag.
        m_IsHiding = true;
        m_IsShowingAnime = true;
        StartCoroutine(IShow(isMultiChoice)); 
    }

    /// <summary>
    /// 解答開示を閉じる
    /// </summary>
    public void HideAnswer()
    {
        if (m_IsHiding)
        {
            return;
        }

        if ( m_IsShowingAnime)
        {
            HideAnswer(); 
        }
        else
        {
            m_IsHiding = true;
            // Multiple-choice panels leave to the right and all others to the left.
            Vector3 to = (m_IsMultiChoiceQuestion) ? hideRightPos : hideLeftPos; 
            HOTween.To(m_BaseObj.transform, 0.3f, new TweenParms().Prop("localPosition", to).Ease(EaseType.Linear)); 
        }
    }

    /// <summary>
    /// 解答開示のアニメーション
    /// </summary>
    /// <returns></returns>
    IEnumerator IShow(bool isMultiChoice)
    {
        yield return new WaitForSeconds(0.05f);
        Vector3 des = (isMultiChoice) ? displayPosMultiChoice : displayPos ; 
        // Snaps to the right edge first, so a panel left on the far left by an earlier hide still
        // enters from the right.
        m_BaseObj.transform.localPosition = hideRightPos;
        HOTween.To(m_BaseObj.transform, 0.3f, new TweenParms().Prop("localPosition", des).Ease(EaseType.EaseOutQuad));
        yield return new WaitForSeconds(0.3f);
        // Only from this point can HideAnswer close the panel.
        m_IsHiding = false;
        m_IsShowingAnime = false;
        yield return new WaitForSeconds(2f);

        // Closes automatically after 2 s unless HideAnswer already did.
        if (!m_IsHiding)
        {
            HideAnswer();
        }
    }
}
