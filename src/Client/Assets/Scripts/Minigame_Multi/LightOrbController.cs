/*
 * Animates an orb that pops up at a start point, flies to a target and bursts out, calling back
 * when it arrives. Init must run first because it caches the transform that Reset and Show use.
 * Each Show resets scale, alpha and position, so the same object can be reused.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// 降ってくる拡大、輝くオーブの演出
/// </summary>
public class LightOrbController : MonoBehaviour
{
    [SerializeField] private UIWidget m_MainOrb;
	private Transform		m_Trans;				// 自身のTransform
	
	public void Init () {
		m_Trans = transform;
		Reset();

		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// リセットする
	/// </summary>
	public void Reset () {
        m_MainOrb.alpha = 1f;
		m_Trans.localScale = Vector3.one;
		m_Trans.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// 飛んでいく
	/// </summary>
	/// <param name='from'>
	/// From.
	/// </param>
	public void Show ( Vector3 from, Vector3 destination, System.Action callback ) {
		Reset();
		gameObject.SetActive(true);
		// Set after Reset has already moved it to the origin.
		m_Trans.localPosition = from;
		
		HOTween.To(m_Trans, 0.2f, new TweenParms()
			.Prop("localScale", new Vector3(2f, 2f, 2f))
			.Ease(EaseType.EaseOutBack));
		
		StartCoroutine(IMove(destination,callback));
	}


    /// <summary>
    /// 目的地へ移動し、拡大しながら消えるアニメ
    /// </summary>
    IEnumerator IMove(Vector3 destination, System.Action callback)
    {
        yield return new WaitForSeconds(0.2f);
        HOTween.To(m_Trans, 0.3f, new TweenParms()
           .Prop("localPosition", destination)
           .Ease(EaseType.EaseOutQuad));

        // Waits 0.1 s past the 0.3 s move, so the callback runs after the orb has arrived.
        yield return new WaitForSeconds(0.4f);
        callback();
        // The fade and the growth to triple size run together over 0.3 s, and the object is
        // deactivated once they finish.
        HOTween.To(m_MainOrb, 0.3f, new TweenParms()
            .Prop("alpha", 0)
            .Ease(EaseType.EaseOutQuad));

        HOTween.To(m_Trans, 0.3f, new TweenParms()
           .Prop("localScale", new Vector3(3f, 3f, 3f))
           .Ease(EaseType.EaseOutQuad));

        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}
