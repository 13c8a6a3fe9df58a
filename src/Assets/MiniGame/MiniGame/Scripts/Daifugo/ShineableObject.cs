using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 白く光らせることのできる演出用オブジェクト（革命演出の影とカード）
/// </summary>
public class ShineableObject : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Sprite;
	[SerializeField]
	private UISprite m_Shine;	// 同じ形の白い画像

	private Transform m_Transform;

	public Transform Transform
	{
		get
		{
			if (m_Transform == null)
			{
				m_Transform = transform;
			}
			return m_Transform;
		}
	}

	/// <summary>
	/// 表示前の状態に戻す
	/// </summary>
	public void Reset()
	{
		HOTween.Kill(Transform);
		if (m_Shine != null)
		{
			HOTween.Kill(m_Shine);
			m_Shine.alpha = 0f;
			m_Shine.gameObject.SetActive(false);
		}
		if (m_Sprite != null)
		{
			m_Sprite.color = Color.white;
		}
		gameObject.SetActive(false);
	}

	public void SetActive(bool a_Active)
	{
		gameObject.SetActive(a_Active);
	}

	/// <summary>
	/// 一瞬白く光る
	/// </summary>
	public void ShowShineEffect()
	{
		if (m_Shine == null)
		{
			return;
		}
		m_Shine.gameObject.SetActive(true);
		m_Shine.alpha = 1f;
		HOTween.Kill(m_Shine);
		HOTween.To(m_Shine, 0.4f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutSine));
	}
}
