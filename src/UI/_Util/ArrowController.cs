/*
 * Drives a pair of previous and next arrow buttons for a paged view. SetValue hides the whole
 * control when there is one page or none. Otherwise it enables each arrow depending on whether the
 * current index sits at either end, and hooks the buttons to OnClickPrev and OnClickNext. Those
 * handlers can play a select sound, then call the onClickPrev or onClickNext action when one is
 * set.
 */
using UnityEngine;
using System;

public class ArrowController : MonoBehaviour
{
    #region Editor params
    [SerializeField]
    private UIButton m_PrevArrow;
    [SerializeField]
    private UIButton m_NextArrow;
    #endregion

    #region Internal params
    public Action onClickPrev;
    public Action onClickNext;
    private bool m_Enable;
    #endregion

    #region Private params
    private bool m_PlaySE;
    #endregion
    #region Mono behaviour functions
    private void Start()
    {
        // m_Enable stays false until Start has run on an active object, and while it is false,
        // SetValue and both click handlers do nothing.
        m_Enable = gameObject.activeSelf;
    }

    private void Update()
    {

    }
    #endregion

    #region Public functions
    public void SetValue(int now, int max, bool se = false)
    {
        if (!m_Enable)
            return;

        if (max <= 1)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        var maxIndex = max - 1;
        // now is a zero-based index. With max 5, an index of 0 disables Prev, 4 disables Next, and
        // 1 to 3 enable both.
        if (now == 0) {
            m_PrevArrow.isEnabled = false;
            if (max > 1) {
                m_NextArrow.isEnabled = true;
            }
        } 
        else if (now == maxIndex) {
            m_NextArrow.isEnabled = false;
            if (max > 1) {
                m_PrevArrow.isEnabled = true;
            }
        } else {
            m_PrevArrow.isEnabled=true;
            m_NextArrow.isEnabled=true;
        }
        // The button clicks reach OnClickPrev and OnClickNext through this registration, so
        // SetValue must be called before the arrows do anything.
        EventDelegate.Add(m_PrevArrow.onClick,OnClickPrev);
        EventDelegate.Add(m_NextArrow.onClick,OnClickNext);

        m_PlaySE = se;
    }

    public void OnClickPrev()
    {
        if (!m_Enable)
            return;

        if (m_PlaySE)
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
        if (onClickPrev != null)
            onClickPrev();
    }

    public void OnClickNext()
    {
        if (!m_Enable)
            return;

        if (m_PlaySE)
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
        if (onClickNext != null)
            onClickNext();
    }
    #endregion
}
