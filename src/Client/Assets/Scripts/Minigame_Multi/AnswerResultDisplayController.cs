/*
 * Plays the answer-result popup. Show picks the correct or wrong sprite, its matching text and an
 * optional combo count, sets the result widget to double scale and starts IShowAnim. The coroutine
 * shrinks the widget in, shows dropped items after a correct answer, then fades and enlarges it
 * out. When the fade completes, the widget is hidden and the define object given to Init refreshes
 * coins and boxes, so Init must run before the first Show.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Solnelix.MiniGames;
using Solnelix.Models;

/// <summary>
/// 正誤結果表示演出
/// </summary>
public class AnswerResultDisplayController : MonoBehaviour
{
    [SerializeField] UISprite      m_Result;
    [SerializeField] GameObject    m_CorrectText;
    [SerializeField] GameObject    m_InCorrectText;
    [SerializeField] GameObject    m_Combo;
    [SerializeField] UILabel       m_ComboLabel;
    [SerializeField] GetItemDisplayController   m_GetItemDisplay;
    MiniGameMultiDefine m_Define;
    /// <summary>
    /// Cached on the first Show and then shared with the coroutine's tweens.
    /// </summary>
    Transform m_Trans;

    public float AnimTime { get { return 1.3f; } }

    public void Init(MiniGameMultiDefine a_Define)
    {
        m_Define = a_Define;
    }

    /// <summary>
    /// 結果を表示する
    /// </summary>
    /// <param name="isCorrect">正誤</param>
    public void Show( bool isCorrect, DropItemData[] dropItems = null, int combo = 0, bool immediate = false)
    {
        if(m_Trans == null)
        {
            m_Trans = m_Result.transform;
        }

        if( isCorrect)
        {
            m_Result.spriteName = "img_right";
            // Combo shows only from 2 upward and never for the MagicalWord game type, e.g. combo 3
            // shows "3" and combo 1 hides it.
            if (combo > 1 && MissionModel.Instance.CurrentTeam.MissionData.MiniGameType != MiniGameType.MagicalWord)
            {
                m_ComboLabel.text = combo.ToString();
                m_Combo.SetActive(true); 
            }
            else
            {
                m_Combo.SetActive(false);
            }
            
        }
        else
        {
            m_Result.spriteName = "img_wrong";
            // Only a wrong answer resets the position to the origin; a correct one keeps the
            // current position.
            m_Trans.localPosition = Vector3.zero;
            m_Combo.SetActive(false);
        }

        m_Result.alpha = 1f;
        m_Result.MakePixelPerfect();
        m_CorrectText.SetActive(isCorrect);
        m_InCorrectText.SetActive(!isCorrect);
        
        // Starts at double size so the coroutine's first tween shrinks it down to normal scale.
        m_Trans.localScale = Vector3.one * 2f; 
        m_Result.gameObject.SetActive(true);

        StartCoroutine(IShowAnim(isCorrect, dropItems));
    }


    /// <summary>
    /// 非表示
    /// </summary>
    public void Hide()
    {
        m_Result.gameObject.SetActive(false);
    }

    private void DisableResult()
    {
        m_Result.gameObject.SetActive(false);
        m_Define.RefreshCoinAndBox();
    }


    /// <summary>
    /// 演出
    /// </summary>
    IEnumerator IShowAnim(bool isCorrect, DropItemData[] dropItems)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_questions_off");
        HOTween.To(m_Trans, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInBack));
        // Items appear only after a correct answer with a non-empty array, 0.4 s after the shrink
        // begins, which delays the fade by that much.
        if (isCorrect && dropItems != null && dropItems.Length > 0)
        {
            yield return new WaitForSeconds(0.4f);
            m_GetItemDisplay.gameObject.SetActive(true);
            m_GetItemDisplay.Show(dropItems);
        }
        else
        {
            m_GetItemDisplay.Hide();
        }
        yield return new WaitForSeconds(0.8f);

        // DisableResult runs when this 0.3 s fade ends, and that is what triggers the coin and box
        // refresh.
        HOTween.To(m_Result, 0.3f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutQuad).OnComplete(DisableResult));
        HOTween.To(m_Trans, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 2f).Ease(EaseType.EaseOutQuad));

        yield return new WaitForSeconds(0.4f);
        // Hides the widget again 0.4 s after the fade starts.
        m_Result.gameObject.SetActive(false);
       
    }
}
