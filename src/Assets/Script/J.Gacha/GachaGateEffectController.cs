using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ガチャ演出のゲート（カプセルがくぐる門が上から降りてくる）
/// </summary>
public class GachaGateEffectController : MonoBehaviour
{
	static readonly Vector3 START_POSITION = new Vector3(0, 1200, 0);
	static readonly Vector3 END_POSITION = new Vector3(0, -1200, 0);

	[SerializeField] Transform m_Gate;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 上から下へ time 秒で通過させる
	/// </summary>
	public void Show(float time)
	{
		gameObject.SetActive(true);
		m_Gate.localPosition = START_POSITION;
		HOTween.To(m_Gate, time, new TweenParms().Prop("localPosition", END_POSITION).Ease(EaseType.Linear));
	}
}
