/*
 * Runs the ring part of the evolution effect on top of the ItemUpRingController base. ShowEffect
 * starts IShowAnimEvol, which fills the gauge, speeds up the ring animations and swaps the item
 * icon for a white icon that Update scrolls while m_Run is set. It then builds to a burst with
 * heat-up and rainbow overlays and curtain changes, and reveals the result item given by
 * SetResultItem together with its result text. SkipTap sets a flag that the coroutine checks
 * around its waits to drop the long middle stage. At the end it starts
 * EvolutionSceneController.ShowEvolResult through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;

public class EvolRingController : ItemUpRingController
{
    [SerializeField] private GameObject m_WhiteIcon;
    [SerializeField] private EvolCurtainController m_Curtain;
    [SerializeField] private UIWidget m_Rainbow;
    [SerializeField] private UISprite m_HeatUp;
    [SerializeField] private GameObject m_Mask;
    [SerializeField] private UISprite m_IconShine;
    [SerializeField] private EvolResultText m_ResultText;

    /// <summary>
    /// Per-frame upward step of the white icon; it is public so HOTween can tween it by name from
    /// 10 to 50.
    /// </summary>
    [HideInInspector] public float Speed;
    private float m_ChangeIconTime;
    private bool m_Run;
    private Transform m_WhiteTrans;
    private EquipmentData m_ResultData;
    private float m_FillTime = 0.7f;

    /// <summary>
    /// Set by SkipTap and reset by Init and ShowEffect; IShowAnimEvol reads it at several points.
    /// </summary>
    private bool m_Skip;

    /// <summary>
    /// Must be called before ShowEffect, since the coroutine uses this data for the final icon and
    /// its Rarity for the result stars.
    /// </summary>
    public void SetResultItem(EquipmentData data)
    {
        m_ResultData = data;
    }

    /// <summary>
    /// After base.Init it overrides some base timings, then resets the overlays and the skip flag
    /// so the effect can run again; DebugReset reuses this method.
    /// </summary>
    public override void Init()
    {
        base.Init();

        m_Exp.spriteName = "bg_window_evo";
        m_Rainbow.alpha = 0;
        m_OnOffTime = .2f;
        m_ChangeIconTime = .3f;
        m_LevelUpFlashTime = .7f;

        m_Mask.SetActive(false);

        if (m_WhiteIcon.gameObject.activeSelf)
        {
            m_WhiteIcon.gameObject.SetActive(false);
        }
        if (m_IconShine.gameObject.activeSelf)
        {
            m_IconShine.gameObject.SetActive(false);
        }
        if (m_ResultText.gameObject.activeSelf)
        {
            m_ResultText.gameObject.SetActive(false);
        }
        if (m_HeatUp.gameObject.activeSelf)
        {
            m_HeatUp.gameObject.SetActive(true);
        }

        m_WhiteTrans = m_WhiteIcon.transform;
        m_WhiteTrans.localPosition = Vector3.zero;

        m_ResultText.Init();

        m_Skip = false;
    }

    public override void ShowEffect()
    {
        m_Skip = false;

        StartCoroutine(IShowAnimEvol());
    }

    public void SkipTap()
    {
        m_Skip = true;
        Debug.Log("SkipTap");
    }

    public override void TurnOn()
    {
        m_Outline.TurnOn(false);
        m_Inline.TurnOn(false);
        m_CircleLight.spriteName = "bg_light_incircle";
    }

    /// <summary>
    /// While m_Run is set, the white icon rises by Speed units per frame until y reaches 120, then
    /// wraps to -120. The step is tied to the frame rate: at Speed 10, a full pass takes 24 frames.
    /// </summary>
    void Update()
    {
        if (m_Run)
        {
            Vector3 pos = m_WhiteTrans.localPosition;
            if (pos.y < 120.0f)
            {
                pos.y += Speed;
            }
            else
            {
                pos.y = -120;
            }

            m_WhiteTrans.localPosition = pos;
        }
    }

    private IEnumerator IShowAnimEvol()
    {
        TurnOn();

        FillExp(1, m_FillTime);

        // Both ring animations start at a 5s duration and are passed to Accel with 0.6 as the end
        // value; Decel later receives the same 5.
        int startDur = 5;
        float endDur = .6f;
        m_OutAnim.enabled = true;
        m_InAnim.enabled = true;
        m_OutAnim.duration = startDur;
        m_InAnim.duration = startDur;

        Accel(m_OutAnim, endDur);
        Accel(m_InAnim, endDur);

        // Waits for the gauge fill to finish before the icon change begins.
        yield return new WaitForSeconds(m_FillTime);

        m_WhiteTrans.localScale = new Vector3(.8f, .8f, 1.0f);
        m_WhiteIcon.gameObject.SetActive(true);

        // Change Icon
        m_IconShine.gameObject.SetActive(true);
        m_IconShine.alpha = 0;
        SoundManager.Instance.PlaySE("Sound/SE/se_speedUp_02", 1.0f);
        HOTween.To(m_IconShine, m_ChangeIconTime / 2, new TweenParms().Prop("alpha", 1)
            .OnComplete(delegate()
            {
                HOTween.To(m_IconShine, m_ChangeIconTime / 2, new TweenParms().Prop("alpha", 0)
                    .OnComplete(delegate()
                    {
                        m_IconShine.gameObject.SetActive(false);
                        m_IconShine.alpha = 1;
                    }));
            })
        );

        // Inside Icon Change
        HOTween.To(m_WhiteTrans, m_ChangeIconTime, new TweenParms().Prop("localScale", new Vector3(1.5F, 1.5f, 1.0f))
            .Ease(EaseType.EaseOutBack));
        
        m_ItemIconController.gameObject.SetActive(false);
        
        // The loop body runs at most once. It waits one icon-change interval unless skip was
        // already requested, and the check below then handles a skip pressed before or during that
        // wait.
        while (!m_Skip)
        {
            yield return new WaitForSeconds(m_ChangeIconTime);
            break;
        }

        if(m_Skip)
        {
            // On skip, the shine and scale tweens are stopped wherever they are.
            HOTween.Kill(m_IconShine);
            HOTween.Kill(m_WhiteTrans);
        }

        while (!m_Skip)
        {
            yield return new WaitForSeconds(FlashTime);
            break;
        }

        // Long stage, run only without skip. The white icon scrolls with Speed tweened from 10 to
        // 50 over 3s, the burst follows after 2s, then the heat-up fades in, the curtain returns
        // after 1.5s and the rainbow fades in, with the flash after 2.5s, about 6s in all.
        if (!m_Skip)
        {
            m_Mask.SetActive(true);
            Speed = 10.0f;
            m_Run = true;
            HOTween.To(this, 3, new TweenParms().Prop("Speed", 50).Ease(EaseType.EaseOutCubic));
            yield return new WaitForSeconds(2);

            m_Outline.BurstMode();
            m_Inline.BurstMode();

            // 黄色くなるやつ
            m_HeatUp.alpha = 0;
            m_HeatUp.gameObject.SetActive(true);
            HOTween.To(m_HeatUp, .5f, new TweenParms().Prop("alpha", 1));

            yield return new WaitForSeconds(1.5f);

            m_Curtain.FromHighLightToCurtain();

            HOTween.To(m_Rainbow, 1f, new TweenParms().Prop("alpha", 1));

            yield return new WaitForSeconds(2.5f);

            LevelUpFlash();
            m_Mask.SetActive(false);
        }

        // Shared by skipped and full runs: stop the scroll and put the result item's icon back in
        // place of the white one.
        m_Run = false;
        m_WhiteIcon.gameObject.SetActive(false);

        m_ItemIconController.Set(m_ResultData);
        m_ItemIconController.gameObject.SetActive(true);

        m_Curtain.FromCurtainToHighLight();
        yield return new WaitForSeconds(m_LevelUpFlashTime * .75f);

        m_ItemIconController.alpha = 1;
        m_ItemIconController.gameObject.SetActive(true);

        GetNewItem();
        Decel(m_OutAnim, startDur);
        Decel(m_InAnim, startDur);

        yield return new WaitForSeconds(m_GetNewItemTime);

        // Result text and the rainbow fade-out happen only on a full run; the wait covers the part
        // of the decel time left after the new-item wait.
        if (!m_Skip)
        {
            m_IconShine.gameObject.SetActive(true);
            HOTween.To(m_Rainbow, m_DecelTime, new TweenParms().Prop("alpha", 0));
            m_ResultText.Show(m_ResultData.Rarity, false);
            yield return new WaitForSeconds(m_DecelTime - m_GetNewItemTime);
        }

        SoundManager.Instance.PlaySE("Sound/BGM/jgl_fanB");
        TurnOff();
        HOTween.To(m_HeatUp, .5f, new TweenParms().Prop("alpha", 0));
        yield return new WaitForSeconds(.5f);

        // Hands control back to the scene, which hides the curtain and shows the result popup.
        StartCoroutine(ZendeTra.EvolutionSceneController.Instance.ShowEvolResult());
    }

    public void DebugReset()
    {
        Init();
    }
}
