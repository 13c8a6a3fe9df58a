using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 子オブジェクトを DelayTime ずつずらして、UnitTime かけて動かすアニメーションの基底
/// </summary>
public class TweenAnimation : MonoBehaviour
{
    public GameObject[] m_Children;

    /// <summary>子ごとの開始の間隔</summary>
    public float DelayTime;

    /// <summary>子ひとつのアニメーションの長さ</summary>
    public float UnitTime;

    /// <summary>最後の子のアニメーションが終わったとき</summary>
    public Action AnimationFinished;

    /// <summary>
    /// 既定の動き：子を順に表示していき、最後の子の UnitTime 後に終わる
    /// </summary>
    public virtual void StartAnim()
    {
        Reset();
        StartCoroutine(ShowInOrder());
    }

    public virtual void StopAnim()
    {
        StopAllCoroutines();
        for (int i = 0; i < m_Children.Length; i++)
        {
            HOTween.Kill(m_Children[i].transform);
        }
    }

    public virtual void Reset()
    {
        for (int i = 0; i < m_Children.Length; i++)
        {
            HOTween.Kill(m_Children[i].transform);
            m_Children[i].SetActive(false);
        }
    }

    /// <summary>全体の長さ</summary>
    public float GetTotalTime()
    {
        return DelayTime * m_Children.Length + UnitTime;
    }

    IEnumerator ShowInOrder()
    {
        for (int i = 0; i < m_Children.Length; i++)
        {
            yield return new WaitForSeconds(DelayTime);
            m_Children[i].SetActive(true);
        }

        yield return new WaitForSeconds(UnitTime);
        if (AnimationFinished != null)
        {
            AnimationFinished();
        }
    }
}
