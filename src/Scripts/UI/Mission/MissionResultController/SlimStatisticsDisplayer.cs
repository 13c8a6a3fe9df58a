using UnityEngine;

/// <summary>
/// リザルトの数値1行（ハイスコア・順位など）：ラベルと背景
/// </summary>
public class SlimStatisticsDisplayer : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_Label = null;
	[SerializeField]
	protected UISprite m_Background = null;

	public void Enable(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public void SetLabel(string text)
	{
		m_Label.text = text;
	}

	public void SetBackground(string spriteName)
	{
		if (m_Background != null)
		{
			m_Background.spriteName = spriteName;
		}
	}
}
