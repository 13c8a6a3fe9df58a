/*
 * Handles the answer button. A tap greys the sprite, turns off the collider, calls OnTap and plays
 * a tap sound. Pressing shrinks the button to 0.9 scale and releasing springs it back to 1, and
 * the owner must call SetEnabled(true) before another tap is taken.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 回答の決定ボタンの制御クラス。
/// </summary>
public class FireDecideButton : MonoBehaviour
{
	#region serialize fields

	/// <summary>
	/// 決定ボタンのスプライト。
	/// </summary>
	[SerializeField] UISprite m_Image;
	
	/// <summary>
	/// 決定ボタンのコライダー。
	/// </summary>
	[SerializeField] BoxCollider m_BoxCollider;

	#endregion
	#region public fields

	/// <summary>
	/// 決定ボタンがタップされたときに呼ばれるコールバック。
	/// </summary>
	public Action OnTap;

	#endregion
	#region unity events

	/// <summary>
	/// タップ時に呼ばれるコールバック。
	/// </summary>
	void OnClick()
	{
		// Disabling first turns off the collider, so no second tap registers until
		// SetEnabled(true) is called.
		SetEnabled(false);  // ボタンの機能を無効にする
		if (OnTap != null) OnTap();
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
	}
	
	/// <summary>
	/// 指の押下状態の変更時に呼ばれるコールバック。
	/// </summary>
	/// <param name="isDown">押下しているかどうか。</param>
	void OnPress(bool isDown)
	{
		var trans = GetComponent<Transform>();
		
		// Kills any running scale tween so that a quick press and release don't compete over
		// localScale.
		if (HOTween.IsTweening(trans)) {
			HOTween.Kill(trans);
		}
		
		float scale = 1.0f;
		if (isDown) scale = 0.9f;
		
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localScale", Vector3.one * scale).Ease(EaseType.EaseOutBack));
	}

	#endregion
	#region public methods

	/// <summary>
	/// 機能を有効化するかどうか。
	/// </summary>
	/// <param name="enabled">機能を有効化するかどうか。</param>
	public void SetEnabled(bool enabled)
	{
		HOTween.To(m_Image, 0.2f, new TweenParms().Prop("color", (enabled) ? Color.white : Color.gray));
		m_BoxCollider.enabled = enabled;
	}

	#endregion
}
