/*
 * Animates the text and rarity stars shown after an evolution. Init makes the texts visible and
 * hides the stars, centers the widget and caches the m_Outside point in the widget's local space.
 * Show either displays the widget at once or runs IShowAnim, which zooms each text in, fades and
 * lifts the widget away, then slides in one star per rarity point from the cached outside
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class EvolResultText : MonoBehaviour
{
    private const float SHOW_TIME = 0.3f;
    private const float HIDE_TIME = 0.2f;

    [SerializeField] private UIWidget m_Widget;
    [SerializeField] private List<UIWidget> m_Texts;
    [SerializeField] private List<UIWidget> m_Stars;
    [SerializeField] private Transform m_Outside;
    private Vector3 m_OutsidePosition;
    private int m_Rare;

    public float DelayTime { get { return 2.5f; } }

    public void Init()
    {
        for (int i = 0; i < m_Texts.Count; i++)
        {
            m_Texts[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < m_Stars.Count; i++)
        {
            m_Stars[i].gameObject.SetActive(false);
        }
        Transform wTrans = m_Widget.transform;
        wTrans.localPosition = Vector3.zero;
        // Taken while the widget sits at its zero position; IShowAnim assigns this value directly
        // as each star's starting localPosition.
        m_OutsidePosition = wTrans.InverseTransformPoint(m_Outside.position);
    }

    /// <summary>
    /// star is kept for the star count. With immediate true the widget just appears at full alpha
    /// and no stars are revealed.
    /// </summary>
    public void Show(int star, bool immediate = true)
    {
        gameObject.SetActive(true);
        m_Widget.alpha = 1.0f;
        gameObject.transform.localScale = Vector3.one;

        m_Rare = star;

        if (!immediate)
        {
            StartCoroutine(IShowAnim());
        }
    }

    private IEnumerator IShowAnim()
    {
        for (int i = 0; i < m_Texts.Count; i++)
        {
            m_Texts[i].alpha = 0.0f;
        }
        for (int i = 0; i < m_Texts.Count; i++)
        {
            m_Texts[i].alpha = 1.0f;
            Transform trans = m_Texts[i].transform;

            // Each text starts at 4x scale and shrinks to 1 over SHOW_TIME, then pulses to 1.1x
            // and back in two 0.1s yoyo loops.
            trans.localScale = Vector3.one * 4;
            var seqZoom = new Sequence();
            seqZoom.Append(HOTween.To(trans, SHOW_TIME, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutSine)));
            seqZoom.Append(HOTween.To(trans, .1f, new TweenParms().Prop("localScale", Vector3.one * 1.1f).Loops(2, LoopType.Yoyo)));
            seqZoom.Play();

            // Stagger between texts: 0.15s after the first, 0.5s after the second and 0.3s after
            // each later one, so the next text starts before the previous pulse ends.
            if (i == 0)
            {
                yield return new WaitForSeconds(SHOW_TIME * 0.5f);
            }
            else if (i == 1)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(SHOW_TIME);
            }
        }

        // After the last text there is a 0.3s hold, then the widget fades out and rises 100 units
        // over HIDE_TIME.
        yield return new WaitForSeconds(SHOW_TIME);
        HOTween.To(m_Widget, HIDE_TIME, new TweenParms().Prop("alpha", 0));
        Vector3 pos = m_Widget.transform.localPosition;
        pos.y += 100;
        HOTween.To(m_Widget.transform, HIDE_TIME, new TweenParms().Prop("localPosition", pos));
        yield return new WaitForSeconds(HIDE_TIME);

        float starDelay = 0.1f;
        // m_Rare must not exceed m_Stars.Count. For example, rarity 3 reveals stars 0 to 2 at 0.1s
        // intervals, each sliding over 0.2s back to the resting position read before it was moved.
        for (int i = 0; i < m_Rare; i++)
        {
            m_Stars[i].gameObject.SetActive(true);
            Transform starTrans = m_Stars[i].transform;
            pos = starTrans.localPosition;
            starTrans.localPosition = m_OutsidePosition;
            HOTween.To(starTrans, HIDE_TIME, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutCubic));
            yield return new WaitForSeconds(starDelay);
        }
    }
}
