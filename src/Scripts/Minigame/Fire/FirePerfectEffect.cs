using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// パフェクト演出を制御するクラス。
/// </summary>
public class FirePerfectEffect : MonoBehaviour
{
	#region private constractions

	/// <summary>
	/// 出現アニメーションの名前。
	/// </summary>
	private const string ANIM_ENTRY = "PerfectEntry";

	/// <summary>
	/// 消滅アニメーションの名前。
	/// </summary>
	private const string ANIM_EXIT  = "PerfectExit";

	#endregion
	#region serialize fields

	/// <summary>
	/// 星の演出への参照。
	/// </summary>
	[SerializeField] FireStarEffect m_StarList;
	
	/// <summary>
	/// コンボ数を表示するラベル。
	/// </summary>
	[SerializeField] UILabel        m_ComboLabel;
	
	#endregion
	#region other fields
	
	/// <summary>
	/// 表示中かどうか。
	/// </summary>
	private bool m_IsPerfect;
	
	#endregion
	#region public methods

	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="comboCount">コンボ数。</param>
	public void Show(int comboCount)
	{
		m_IsPerfect = true;
		
		GetComponent<Animation>().Play(ANIM_ENTRY);
		m_StarList.ShowEffect();
		
		transform.localScale = Vector3.one;
		
		// A combo of 1 or less hides the counter; e.g. 3 shows "3".
		if (comboCount > 1) {
			m_ComboLabel.text = comboCount.ToString();
			m_ComboLabel.gameObject.SetActive(true);
		} else {
			m_ComboLabel.gameObject.SetActive(false);
		}
		
		// Hide is invoked by name after 1.5 s, so renaming it stops the exit silently.
		Invoke("Hide", 1.5f);
	}
	
	/// <summary>
	/// 隠す。
	/// </summary>
	private void Hide()
	{
		// When several Shows have each scheduled a Hide, only the first plays the exit clip.
		if (m_IsPerfect == false) {
			return;
		}
		
		m_IsPerfect = false;
		
		GetComponent<Animation>().Play(ANIM_EXIT);
	}

	#endregion
}
