using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 炎群のプレイヤーが持つ袋（プレイヤーの色）
/// </summary>
public class FirePlayerBag : MonoBehaviour
{
	[SerializeField] UISprite m_Sprite;

	/// <summary>
	/// プレイヤーの色にする
	/// </summary>
	public void SetType(int teamIndex)
	{
		m_Sprite.spriteName = string.Format("obj_mf_bag_{0}", Define.PlayerColors[teamIndex % Define.PlayerColors.Length]);
	}

	public void Show(bool isShow)
	{
		if (isShow == gameObject.activeSelf)
		{
			return;
		}
		gameObject.SetActive(isShow);
		if (isShow)
		{
			transform.localScale = Vector3.zero;
			HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}
	}
}
