using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// manage anim and position of stamp
/// </summary>
public class GoodStampController : MonoBehaviour {
	[SerializeField] private Animation m_Anim;

	private Vector3 m_BackupPosition;

	/// <summary>
	/// determine * show or hide
	/// </summary>
	/// <param name="isEnable"></param>
	public void Enable(bool isEnable) {
		gameObject.SetActive(isEnable);
		// The animation object is always hidden here, even when showing; only IGetStampAnim turns
		// it back on.
		m_Anim.gameObject.SetActive(false);
	}

	/// <summary>
	/// set position of stamp
	/// </summary>
	/// <param name="position"></param>
	public void SetGlobalPosition(Vector3 position) {
		Transform thisTrans = transform;
		// Keeps the local slot position before the jump to the world position, so IGetStampAnim
		// can tween back into the slot. Call this before ShowGetStampAnim.
		m_BackupPosition = thisTrans.localPosition;
		thisTrans.position = position;
	}

	/// <summary>
	/// anim for show stamp
	/// </summary>
	public void ShowGetStampAnim(float delayTime = 0.0f) {
		gameObject.SetActive(true);
		StartCoroutine(IGetStampAnim(delayTime));
	}

	private IEnumerator IGetStampAnim(float delay) {
		yield return new WaitForSeconds(delay);
		Transform trans = transform;

		HOTween.To(trans, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 2).Loops(2, LoopType.Yoyo));
		HOTween.To(trans, 0.3f,
			new TweenParms().Prop("localPosition", m_BackupPosition).Ease(EaseType.EaseInOutSine));
		yield return new WaitForSeconds(0.3f);
		SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1f, false);
		//stamp animation
		trans.localEulerAngles = new Vector3(0, 0, Random.Range(-15, 16));
		m_Anim.gameObject.SetActive(true);
		m_Anim.Play();
	}
}
