/*
 * Pops the logo in by setting it to three times its size, showing it, and then tweening it back to
 * normal size over 0.3 seconds with an overshooting ease.
 */
using UnityEngine;
using Holoville.HOTween;

public class LogoIntroAnim : BaseIntroAnim
{
	public override void StartAnim()
	{
		Transform logoTransform = transform;
		logoTransform.localScale = Vector3.one * 3f;
		gameObject.SetActive(true);

		//進入
		HOTween.To(logoTransform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public override float GetAnimTime()
	{
		return 0.1f;
	}
}
