using UnityEngine;
using Holoville.HOTween;
using ZendeTra;

/// <summary>
/// 負けたプレイヤーの残り手札の数だけ頭上に浮かぶ爆弾風船（カットイン用）
/// </summary>
public class BombBalloon : MonoBehaviour
{
	private const string BALLOON_SPRITE = "mgm_dfg_balloon_{0}";

	[SerializeField]
	private UISprite m_Balloon;
	[SerializeField]
	private GameObject m_Explosion;
	[SerializeField]
	private GameObject m_Smoke;

	private Vector3 m_TargetPos;	// 風船の並ぶ位置
	private int m_Index;
	private float m_Delay;
	private bool m_FromCard;

	/// <summary>
	/// 色と並び順。位置は呼び出し前に設定されている
	/// </summary>
	public void Init(string a_Color, int a_Index)
	{
		m_Index = a_Index;
		m_TargetPos = transform.localPosition;
		m_Delay = 0f;
		m_FromCard = false;
		m_Balloon.spriteName = string.Format(BALLOON_SPRITE, a_Color);
		m_Balloon.gameObject.SetActive(true);
		m_Explosion.SetActive(false);
		m_Smoke.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 元になる手札（プレイヤー、手札の位置）。手札のカードの場所から飛び立つ
	/// </summary>
	public void SetIndex(int a_GlobalId, int a_CardIndex, float a_Delay = 0f)
	{
		m_Delay = a_Delay;
		var cards = DaifugoSceneController.Instance.m_Desk.m_PlayerCards[a_GlobalId];
		if (a_CardIndex < cards.Count && cards[a_CardIndex].Transform != null)
		{
			transform.position = cards[a_CardIndex].Transform.position;
			m_FromCard = true;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 並ぶ位置へ移動する
	/// </summary>
	public void MoveToPosition()
	{
		if (!m_FromCard && m_Delay <= 0f)
		{
			transform.localPosition = m_TargetPos;
			return;
		}
		HOTween.Kill(transform);
		HOTween.To(transform, 0.5f, new TweenParms()
			.Prop("localPosition", m_TargetPos)
			.Ease(EaseType.EaseOutQuad)
			.Delay(m_Delay + m_Index * 0.05f));
	}

	/// <summary>
	/// 破裂する
	/// </summary>
	public void ShowExplosionAnim()
	{
		m_Balloon.gameObject.SetActive(false);
		m_Explosion.SetActive(true);
		m_Smoke.SetActive(true);
	}

	public void HideSmoke()
	{
		m_Smoke.SetActive(false);
	}
}
