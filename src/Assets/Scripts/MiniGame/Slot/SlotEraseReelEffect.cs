using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// イレーススキルでリールの選択肢が消えるときのエフェクト。終わるとリール番号でコールバックする。
/// </summary>
public class SlotEraseReelEffect : MonoBehaviour
{
    private const float ANIM_TIME = 0.5f;

    [SerializeField]
    private UISprite m_Effect;

    private int m_ReelIndex;
    private Action<int> m_OnFinished;

    public void Init(int reelIndex, Action<int> onFinished)
    {
        m_ReelIndex = reelIndex;
        m_OnFinished = onFinished;
        gameObject.SetActive(false);
    }

    /// <summary>リールを担当するプレイヤーの色にする</summary>
    public void SetColor(int handleIndex)
    {
        m_Effect.spriteName = string.Format("eff_erase_{0}", Define.PlayerColors[handleIndex % Define.PlayerColors.Length]);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_Effect.alpha = 1f;
        HOTween.To(m_Effect, ANIM_TIME, new TweenParms().Prop("alpha", 0f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (m_OnFinished != null)
            {
                m_OnFinished(m_ReelIndex);
            }
        }));
    }
}
