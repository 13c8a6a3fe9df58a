/*
 * Plays the player intro card: it starts at four times its size and shrinks to normal in 0.3
 * seconds. It then holds for 1.3 seconds and shrinks to nothing in 0.3 seconds, 1.9 seconds in
 * all, the value GetAnimTime reports.
 */
using UnityEngine;
using Holoville.HOTween;

public class PlayerIntroAnim : BaseIntroAnim
{
	[SerializeField]
	protected UISprite m_Border;
	[SerializeField]
	protected UISprite m_Arrow;

	public override void StartAnim()
	{
		Transform playerTransform = GetComponent<Transform>();
		playerTransform.localScale = Vector3.one * 4;
		gameObject.SetActive(true);
		Sequence sequence = new Sequence();


		//進入
		sequence.Append(HOTween.To(playerTransform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));

		//インターバル
		sequence.AppendInterval(1.3f);

		//退避
		sequence.Append(HOTween.To(playerTransform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)));

		sequence.Play();
	}

	public override float GetAnimTime()
	{
		return 1.9f;
	}
}
