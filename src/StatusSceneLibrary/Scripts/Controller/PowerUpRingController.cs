/*
 * Runs the power-up ring sequence. The rings speed up, the gauge fills once per whole unit of time
 * plus a final partial fill, and then the rings slow down before the curtain and result screen.
 * Set supplies the fill count and level-ups before ShowEffect starts the coroutine. SkipTap can
 * cut the loop short.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PowerUpRingController : ItemUpRingController {

    [SerializeField]
    private CurtainController m_Curtain;

    [SerializeField]
    private GameObject m_LevelUpLabel;

    /// <summary>
    /// Fills still to play. The whole part counts full fills, and the fraction is the final gauge
    /// level.
    /// </summary>
    private float m_Times;
    private bool m_AllowSkip;
    /// <summary>
    /// Counts down once per loop pass. The level-up sound and label play only while it is above
    /// zero.
    /// </summary>
    private int m_LevelUp;
    private float m_ShowLightTime = 1.0f;
    private float m_ShowNewIconTime = 0.5f;

    public override void Init () {
        base.Init();

        if (m_LevelUpLabel.activeSelf) {
            m_LevelUpLabel.SetActive(false);
        }
    }

    public void Set(float time, int levelUp) {
        m_Times = time;
        m_AllowSkip = false;
        m_LevelUp = levelUp;
    }

    public override void ShowEffect () {
        StartCoroutine(IShowAnimPowerUp());
    }

    #region Function

    /// <summary>
    /// Drops all remaining whole fills but keeps the fraction, so 2.4 becomes 0.4. Ignored when one
    /// fill or less is left, or before the first fill has finished.
    /// </summary>
    public void SkipTap () {
        if (m_Times > 1.0f && m_AllowSkip) {
            m_AllowSkip = false;
            m_Times -= Mathf.Floor(m_Times);
            Debug.Log(m_Times);
            ZendeTra.PowerUpSceneController.Instance.HideSkipButton();
        }
    }

    #endregion

    #region Anim
    
    IEnumerator IShowAnimPowerUp () {
        SoundManager.Instance.PlaySE("Sound/SE/se_speedUp_02");

        int startDur = 5;
        float endDur = 0.5f;

        m_OutAnim.enabled = true;
        m_InAnim.enabled = true;
        m_OutAnim.duration = startDur;
        m_InAnim.duration = startDur;

        m_Exp.fillAmount = 0;

        Accel(m_OutAnim, endDur);
        Accel(m_InAnim, endDur);
        FillExp(1.0f, m_AccelTime);
        // Example with Set(2.4, 2): the first fill leaves 1.4. The first loop pass fills again,
        // leaving 0.4. The second pass fills the gauge to 0.4 and ends. Both passes show the
        // level-up label.
        m_Times --;

        yield return new WaitForSeconds(m_AccelTime);

        var iconTrans = m_ItemIconController.transform;

        // Skipping is allowed only from here, after the first full fill has played.
        m_AllowSkip = true;

        ZendeTra.PowerUpSceneController.Instance.ShowSkipButton();
        do
        {
        	if(m_LevelUp > 0)
				SoundManager.Instance.PlaySE("Sound/SE/se_rare_item");
            LevelUpFlash();

            m_Exp.fillAmount = 0;
            yield return new WaitForSeconds(m_LevelUpFlashTime*0.8f);

            iconTrans.localScale = Vector3.one*3;
            HOTween.To(iconTrans, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInBack));
            yield return new WaitForSeconds(0.1f);

            if(m_LevelUp > 0) {
                m_LevelUpLabel.SetActive(true);

                var trans = m_LevelUpLabel.transform;
                trans.localScale = Vector3.one*2;
                HOTween.To(trans, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInBack));
                yield return new WaitForSeconds(0.4f);
            }

            if (m_Times > 1) {
                FillExp(1.0f, m_AccelTime);
                yield return new WaitForSeconds(m_AccelTime);
                m_Times --;
            } else {
                // A remainder of 0.1 or less is set without animation. Otherwise the fill time is
                // scaled by the remainder.
                if (m_Times > 0.1f) {
                    FillExp(m_Times, m_AccelTime*m_Times);
                    yield return new WaitForSeconds(m_AccelTime*m_Times);
                } else {
                    m_Exp.fillAmount = m_Times;
                }
                // Forces the loop to end after this pass.
                m_Times = -1.0f;
            }

            m_LevelUpLabel.SetActive(false);
            m_LevelUp --;
        }while(m_Times > 0);
		SoundManager.Instance.PlayBGM("Sound/BGM/jgl_fanA");

        Decel(m_OutAnim, startDur);
        Decel(m_InAnim, startDur);
        // The wait is shorter than the slow-down by m_OnOffTime, so the curtain and TurnOff start
        // before the rings stop.
        yield return new WaitForSeconds(m_DecelTime - m_OnOffTime);

        m_Curtain.ScaleUp(m_OnOffTime+0.3f);
        TurnOff();

        ZendeTra.PowerUpSceneController.Instance.ShowPowerUpResult();

        yield return new WaitForSeconds(2.0f);

		SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);
    }
    
    #endregion
}
