using UnityEngine;

/// <summary>
/// キャラクターの全パーツのスプライトにキャラ用アトラスを設定する
/// </summary>
public class CharaAtlasSetter : MonoBehaviour
{
	[SerializeField] private UIAtlas m_Atlas;

	void Start()
	{
		if (m_Atlas == null)
		{
			return;
		}
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
		{
			sprite.atlas = m_Atlas;
		}
	}
}
