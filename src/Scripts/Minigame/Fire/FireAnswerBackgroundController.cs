/*
 * Slides the leftover-hand background up to y 158 or down to y -280 over 0.3 seconds. It also
 * shows or hides the mask, formatting a non-empty player name through the shared answer string
 * first.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 回答時に炎群の後ろに配置される背景の制御クラス。
/// </summary>
public class FireAnswerBackgroundController : MonoBehaviour
{
	#region serialize fields
	
	/// <summary>
	/// 背景の残った手。
	/// </summary>
	[SerializeField] GameObject m_HandBackground;
	
	/// <summary>
	/// マスクの制御クラスへの参照。
	/// </summary>
	[SerializeField] MFBackgroundMaskController m_Mask;
	
	#endregion
	#region public methods

	/// <summary>
	/// マスクの下に配置する。
	/// </summary>
	public void AnswerMode()
	{
		var trans = m_HandBackground.transform;
		var pos   = trans.localPosition;
		pos.y = 158;
		// Only y changes, because x and z are copied from the current position, so the tween moves
		// the hand vertically.
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localPosition", pos));
	}
	
	/// <summary>
	/// 背景を隠す。
	/// </summary>
	public void Hide()
	{
		var trans = m_HandBackground.transform;
		var pos   = trans.localPosition;
		pos.y = -280;
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localPosition", pos));
	}

	/// <summary>
	/// マスクを表示するかどうか。
	/// </summary>
	/// <param name="mask">表示するかどうか。</param>
	/// <param name="playerName">表示するプレイヤー名。</param>
	public void SetMask(bool mask, string playerName = "")
	{
		if (mask) {
			if (playerName != string.Empty) {
				// Only a non-empty name is formatted; an empty one is passed to Show as it is.
				playerName = string.Format(Solnelix.SR.MinigameFriendAnswer, playerName);
			}
			m_Mask.Show(playerName);
		} else {
			m_Mask.SetDescription(string.Empty);
			m_Mask.Hide();
		}
	}

	#endregion
}
