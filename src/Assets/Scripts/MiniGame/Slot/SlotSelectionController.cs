/*
 * Animates the shutters, result marks and indicator lights of four slot reels. Each reel has a
 * pair of shutter transforms with three states: open at zero, select at y 145 and closed at y 190.
 * Every mode change tweens the pair over 0.2 seconds. Init resets all four reels to open with
 * hidden marks. ShowResultAtReel blinks a right or wrong mark. ShowResultSelectAnime switches
 * every indicator between the normal and result animations and retunes the sign decoration tweens
 * to match.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class SlotSelectionController : MonoBehaviour
{
    private const string SELECT_RESULT_ANIM = "SlotSelectionCheckResultAnim";

    private const string SELECT_ANIM = "SlotSelectionNormalAnim";


    #region IN_PCHVIEW

    [SerializeField]
    /// <summary>
    /// Top shutters.
    /// </summary>
    private Transform[] m_TopShatters;

    [SerializeField]
    /// <summary>
    /// Bottom shutters.
    /// </summary>
    private Transform[] m_BottomShatters;

    [SerializeField]
    /// <summary>
    /// Indicator objects.
    /// </summary>
    private GameObject[] m_Indicators;

    [SerializeField]
    /// <summary>
    /// Alpha tweens of the sign decoration.
    /// </summary>
    private TweenAlpha[] m_SignDeco;

    [SerializeField]
    /// <summary>
    /// Answer result marks.
    /// </summary>
    private UISprite[] m_AnswerResultMarks;

    [SerializeField]
    /// <summary>
    /// Answer result backgrounds.
    /// </summary>
    private GameObject[] m_AnswerResultBGs;
    #endregion

    /// <summary>
    /// The shutter tweens move between these heights and zero, which is the open position.
    /// </summary>
    private static readonly Vector3 SHATTER_CLOSE_POS = new Vector3(0, 190, 0);

    private static readonly Vector3 SHATTER_SELECT_POS = new Vector3(0, 145, 0);

    /// <summary>
    /// Chooses the slow or fast settings in UpdateSignDecoAnim.
    /// </summary>
    private bool m_IsNormalLightAnim;

    #region IN_PUBLIC_METHODS

    /// <summary>
    /// Assumes at least four entries in the mark and shutter arrays.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            m_AnswerResultMarks[i].alpha = 0f;
            m_TopShatters[i].localPosition = Vector3.zero;
            m_BottomShatters[i].localPosition = Vector3.zero;
        }

        m_IsNormalLightAnim = true;
        UpdateSignDecoAnim();
    }

    public void ShatterCloseMode(int reelIndex)
    {
        m_AnswerResultMarks[reelIndex].alpha = 0;
        m_AnswerResultBGs[reelIndex].SetActive(false);

        // m_TopShatters goes into showBottomShatter and m_BottomShatters into showTopShatter; both
        // take the same target, so each pair moves together.
        var showBottomShatter = m_TopShatters[reelIndex];
        var showTopShatter = m_BottomShatters[reelIndex];

        HOTween.To(showBottomShatter, .2f, new TweenParms().Prop("localPosition", SHATTER_CLOSE_POS).Ease(EaseType.EaseOutBack));

        HOTween.To(showTopShatter, .2f, new TweenParms().Prop("localPosition", SHATTER_CLOSE_POS).Ease(EaseType.EaseOutBack));

    }

    /// <summary>
    /// Snapping both shutters to zero first means the tween always starts from open, whatever state
    /// the reel was in.
    /// </summary>
    public void ShatterSelectMode(int reelIndex)
    {
        m_AnswerResultMarks[reelIndex].alpha = 0;
        m_AnswerResultBGs[reelIndex].SetActive(true);

        var showBottomShatter = m_TopShatters[reelIndex];
        var showTopShatter = m_BottomShatters[reelIndex];

        showBottomShatter.localPosition = Vector3.zero;

        showTopShatter.localPosition = Vector3.zero;

        HOTween.To(showBottomShatter, .2f, new TweenParms().Prop("localPosition", SHATTER_SELECT_POS).Ease(EaseType.EaseOutBack));
        HOTween.To(showTopShatter, .2f, new TweenParms().Prop("localPosition", SHATTER_SELECT_POS).Ease(EaseType.EaseOutBack));
    }

    /// <summary>
    /// Snaps the pair to the closed height, then tweens it open. onFinish hangs only on the
    /// m_TopShatters tween and may be null. Both tweens share one duration, so it fires when the
    /// pair is open.
    /// </summary>
    public void ShatterOpenMode(int reelIndex, Action onFinish)
    {
        var showBottomShatter = m_TopShatters[reelIndex];
        var showTopShatter = m_BottomShatters[reelIndex];

        m_AnswerResultMarks[reelIndex].alpha = 0;

        showBottomShatter.localPosition = SHATTER_CLOSE_POS;

        showTopShatter.localPosition = SHATTER_CLOSE_POS;

        HOTween.To(showBottomShatter, .2f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(()=>
            {
                if (onFinish != null)
                {
                    onFinish();
                }

            }));
        HOTween.To(showTopShatter, .2f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack));
    }

    public void ShowResultAtReel(int reelIndex, bool result)
    {
        var resultMark = m_AnswerResultMarks[reelIndex];
        resultMark.spriteName = result ? "img_right" : "img_wrong";
        resultMark.MakePixelPerfect();
        resultMark.alpha = 1;

        // Ten yoyo legs of 0.1 seconds make the mark blink for about one second. With an even
        // count it ends back at full alpha.
        HOTween.To(resultMark, 0.1f, new TweenParms().Prop("alpha", 0).Loops(10, LoopType.Yoyo));
        
    }

    /// <summary>
    /// true plays the normal animation on every indicator, and false plays the check-result
    /// animation.
    /// </summary>
    public void ShowResultSelectAnime(bool isNormal)
    {
        if (isNormal)
        {
            for (int i = 0; i < m_Indicators.Length; i++)
            {
                GameObject item = m_Indicators[i];
                PlayAnimation(item, SELECT_ANIM);
            }
        }
        else
        {

            for (int i = 0; i < m_Indicators.Length; i++)
            {
                GameObject item = m_Indicators[i];
                PlayAnimation(item, SELECT_RESULT_ANIM);
            }
        }

        m_IsNormalLightAnim = isNormal;
        UpdateSignDecoAnim();
    }

    #endregion

    #region IN_PRIVATE_METHODS



    private void UpdateSignDecoAnim()
    {
        // Normal mode ping-pongs to alpha 0.5 every 0.3 seconds; result mode ping-pongs to 0 every
        // 0.04 seconds, a fast flicker.
        float toAlpha = m_IsNormalLightAnim ? .5f : .0f;
        float dura = m_IsNormalLightAnim ? .3f : .04f;

        // Only the tween settings change here; the tweens pick them up as they run and are not
        // restarted.
        for (int i = 0; i < m_SignDeco.Length; i++)
        {
            m_SignDeco[i].duration = dura;
            m_SignDeco[i].to = toAlpha;
            m_SignDeco[i].style = UITweener.Style.PingPong;

        }
    }

    /// <summary>
    /// Stopping first rewinds the clip, so a replay starts from its first frame.
    /// </summary>
    private void PlayAnimation(GameObject obj, string anime)
    {
        StopAnimation(obj, anime);
        obj.GetComponent<Animation>().Play(anime);
    }

    /// <summary>
    /// Setting time to 0 and sampling before Stop applies the clip's first-frame pose, so the
    /// object is not left in a mid-animation pose.
    /// </summary>
    private void StopAnimation(GameObject obj, string anime)
    {
        obj.GetComponent<Animation>()[anime].time = 0f;
        obj.GetComponent<Animation>().Sample();
        obj.GetComponent<Animation>().Stop(anime);
    }

    #endregion
}
