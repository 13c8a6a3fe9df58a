/*
 * Shows a right or wrong sprite by popping its parent transform from zero to full scale over 0.4
 * seconds. Hiding shrinks that transform back to zero with an ease that pulls back first.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 回答の正解、不正解を表示する。
/// </summary>
public class FireAnswerMark : MonoBehaviour
{
	#region serialize fields

	/// <summary>
	/// 正解、不正解が表示されるスプライト。
	/// </summary>
	[SerializeField] UISprite    m_Mark;
	
	/// <summary>
	/// アニメーションする親のTransform。
	/// </summary>
	[SerializeField] Transform m_BaseTransform;
	
	#endregion
	#region public methods

	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="isAnswerCorrect">正解かどうか。</param>
	public void Show(bool isAnswerCorrect)
	{
		m_Mark.spriteName = (isAnswerCorrect) ? "img_right" : "img_wrong";
		// Resetting scale to zero first makes the pop-in start from nothing, even if a previous
		// mark is still shown.
		m_BaseTransform.localScale = Vector3.zero;
		HOTween.To(m_BaseTransform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// 隠す。
	/// </summary>
	public void Hide()
	{
		HOTween.To(m_BaseTransform, 0.4f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack));
	}

	#endregion
}
