/*
 * Showing or hiding first plays the same call on each dependent SSAnimationExt, and through them
 * on their own dependents, before this object's base animation.
 */
using UnityEngine;

public class SSAnimationExt : SSAnimation
{
	[SerializeField] SSAnimationExt[] m_DependAnim;

	public override void PlayShow()
	{
		foreach (var anim in m_DependAnim)
		{
			anim.PlayShow();
		}
		
		base.PlayShow();
	}
	
	public override void PlayHide()
	{
		foreach (var anim in m_DependAnim)
		{
			anim.PlayHide();
		}
		
		base.PlayHide();
	}
}
