/*
 * Moves a player nameplate between hidden and shown positions on the left or right, choosing the
 * path by standIndex. Seat 0 sets the text and slides in from the right at once. Seats 1 and 2
 * first slide out to the right and set the new name only once off-screen, and seat 2 then jumps to
 * the left hide spot. Any other index leaves to the left and comes back in there, and Hide exits
 * left and then disables the plate.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 炎群用の名前プレート。
/// 普通の名前プレートと動きが異なるため独自に作成している。
/// </summary>
public class FireNameplateController : MinigameNameplateController
{
	#region serialize fields

	/// <summary>
	/// 左に出入りするときの表示位置。
	/// </summary>
	[SerializeField] UnityEngine.Vector3 m_LeftShowPosition;

	/// <summary>
	/// 右に出入りするときの表示位置。
	/// </summary>
	[SerializeField] Vector3 m_RightShowPosition;

	/// <summary>
	/// 左に出入りするときの非表示位置。
	/// </summary>
	[SerializeField] Vector3 m_LeftHidePosition;

	/// <summary>
	/// 右に出入りするときの非表示位置。
	/// </summary>
	[SerializeField] Vector3 m_RightHidePosition;

	#endregion
	#region public methods

	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="standIndex">プレイヤーの座席のインデックス。</param>
	/// <param name="playerIndex">プレイヤーのインデックス。</param>
	/// <param name="playerName">プレイヤーの名前。</param>
	public void Show(int standIndex, int playerIndex, string playerName)
	{
		gameObject.SetActive(true);
		
		// The position is set directly, not tweened, so a plate still visible elsewhere snaps to
		// the right hide spot before sliding in.
		if (standIndex == 0) { // 前から右に
			Set(playerIndex, playerName);
			
			m_Transform.localPosition = m_RightHidePosition;
			HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_RightShowPosition).Ease(EaseType.EaseOutQuad));
			
		} else if (standIndex == 1) { // 後から右に
			// Setting the name in OnComplete keeps the old name visible until the plate is
			// off-screen.
			HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_RightHidePosition).Ease(EaseType.EaseInQuad).OnComplete(() => {
				Set(playerIndex, playerName);
				
				HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_RightShowPosition).Ease(EaseType.EaseOutQuad));
			}));
			
		} else if (standIndex == 2) { // 後から左に
			HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_RightHidePosition).Ease(EaseType.EaseInQuad).OnComplete(() => {
				// Jumps from the right hide spot to the left one, so the plate comes back in from
				// the other side.
				m_Transform.localPosition = m_LeftHidePosition;
				Set(playerIndex, playerName);
				
				HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_LeftShowPosition).Ease(EaseType.EaseOutQuad));
			}));
			
		} else { // 前から左に
			HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_LeftHidePosition).Ease(EaseType.EaseInQuad).OnComplete(() => {
				Set(playerIndex, playerName);
				
				HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_LeftShowPosition).Ease(EaseType.EaseOutQuad));
			}));
		}
	}

	/// <summary>
	/// 隠す。
	/// </summary>
	public void Hide()
	{
		HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_LeftHidePosition).Ease(EaseType.EaseInQuad).OnComplete(() =>
		{
			// Disable runs only after the 0.2 second slide out has finished.
			Disable();
		}));
	}

	#endregion
}
