using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 自分の番でないときに回答欄にかかるマスク（誰が解答中かを表示する）
/// </summary>
public class MFBackgroundMaskController : MonoBehaviour
{
	[SerializeField] UIWidget m_Mask;
	[SerializeField] UILabel m_Description;

	private const float MASK_ALPHA = 0.6f;

	/// <summary>
	/// マスクをかける
	/// </summary>
	public void Show(string description)
	{
		SetDescription(description);
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			m_Mask.alpha = 0f;
		}
		HOTween.Kill(m_Mask);
		HOTween.To(m_Mask, 0.2f, new TweenParms().Prop("alpha", MASK_ALPHA));
	}

	public void SetDescription(string description)
	{
		m_Description.text = description;
	}

	/// <summary>
	/// マスクを外す
	/// </summary>
	public void Hide()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		HOTween.Kill(m_Mask);
		HOTween.To(m_Mask, 0.2f, new TweenParms().Prop("alpha", 0f).OnComplete(() => gameObject.SetActive(false)));
	}
}
