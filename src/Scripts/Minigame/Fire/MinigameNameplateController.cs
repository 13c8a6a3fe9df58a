using UnityEngine;

/// <summary>
/// 解答中のプレイヤーの名前プレート
/// </summary>
public class MinigameNameplateController : MonoBehaviour
{
	[SerializeField] protected UILabel m_NameLabel;
	[SerializeField] protected UISprite m_Background;

	protected Transform m_Transform;

	public void Init()
	{
		m_Transform = transform;
		Disable();
	}

	/// <summary>
	/// プレイヤーの番号（背景の色）と名前を設定する
	/// </summary>
	public void Set(int playerIndex, string playerName)
	{
		m_NameLabel.text = playerName;
		m_Background.spriteName = string.Format("now_{0}", (playerIndex + 1).ToString("D2"));
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
