/*
 * Plays the in or out animation for the matching notice through a phase machine. Phase 1 waits for
 * animation 0 and then reaches 2 (shown); phase 11 waits for animation 1, hides the object and
 * reaches 12. m_Tween, when not null, is paused during either animation and re-enabled only after
 * the in animation ends.
 */
using UnityEngine;

using Teldanor;

public class MatchingNotice : MonoBehaviour
{
	[SerializeField] AnimationHelper m_Anim;
	
	private int m_Phase;
	
	private UITweener m_Tween;
	
	/// <summary>
	/// UnityEngine.MonoBehaviour.Start.
	/// </summary>
	private void Start()
	{
		m_Anim.InitAnimation (0);
	}
	
	/// <summary>
	/// UnityEngine.MonoBehaviour.Update.
	/// </summary>
	private void Update()
	{
		switch(m_Phase){
		case 0:
			break;
		case 1:
			if (m_Anim.IsPlayingAnimation(0)) {
				break;
			}
			if (m_Tween != null) {
				m_Tween.enabled = true;
			}
			m_Phase ++;
			break;
		case 2:
			break;

		case 11:
			if (m_Anim.IsPlayingAnimation(1)) {
				break;
			}
			m_Phase ++;
			this.gameObject.SetActive(false);
			break;
		case 12:
			break;
		}
	}
	
	public void In()
	{
		// The call is ignored while already animating in, so repeated calls do not restart the
		// animation.
		if (m_Phase == 1) {
			return;
		}
		
		this.gameObject.SetActive(true);
		
		if (m_Tween != null) {
			m_Tween.enabled = false;
		}
		m_Anim.PlayAnimation(0);
		m_Phase = 1;
	}
	
	public bool IsIn()
	{
		if (m_Phase == 2) {
			return true;
		}
		return false;
	}
	
	public void Out()
	{
		if (m_Phase == 11) {
			return;
		}
		
		if (m_Tween != null) {
			m_Tween.enabled = false;
		}
		
		m_Anim.PlayAnimation(1);
		m_Phase = 11;
	}
	
	public bool IsOut()
	{
		// Phase 0 counts as out, so the notice reads as out before it is ever shown.
		if (m_Phase == 0 || m_Phase == 12) {
			return true;
		}
		return false;
	}
}
