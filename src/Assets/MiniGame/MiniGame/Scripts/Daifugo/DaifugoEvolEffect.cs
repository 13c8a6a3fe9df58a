/*
 * Plays a timed sequence with two figures and four cards. Prepare puts them at scale 2 in fixed
 * fanned poses. IShowEffect then shrinks them to scale 1, turns on smoke, shakes the camera,
 * flashes them, and pulls them to the centre while they shrink away. ShowEffect is a coroutine,
 * and its waits add up to 1.9 seconds (0.2 + 0.6 + 0.6 + 0.5). The camera shake is driven by
 * CameraDelta, which a HOTween tween raises from 5 to 15 over 0.15 seconds while IShakeCamera
 * reads it on every step.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DaifugoEvolEffect : MonoBehaviour
{
	[SerializeField]
	private Camera m_Camera;
	[SerializeField]
	private EvolutionWarningEffect m_EvolWarning;
	[SerializeField]
	private ShineableObject m_Kaku;
	[SerializeField]
	private ShineableObject m_Mei;
	[SerializeField]
	private ShineableObject[] m_CardLeft;
	[SerializeField]
	private ShineableObject[] m_CardRight;
	[SerializeField]
	private GameObject m_Smoke;

	/// <summary>
	/// Tweened by name in ShakeCamera, so renaming the field breaks that string.
	/// </summary>
	[HideInInspector]
	public float CameraDelta;

	public System.Collections.IEnumerator ShowEffect()
	{
		// The object is reset before it is activated, and activated before StartCoroutine, because
		// Unity cannot start a coroutine on an inactive object.
		Prepare();
		gameObject.SetActive(true);
		yield return StartCoroutine(this.IShowEffect());
	}

	private void Prepare()
	{
		// Everything starts at double size and IShowEffect scales it down to 1 with an overshoot
		// ease.
		Vector3 scale = new Vector3(2, 2, 2);

		m_Smoke.SetActive(false);

		m_Kaku.Reset();
		m_Kaku.Transform.localPosition = Vector3.zero;
		m_Kaku.Transform.localScale = scale;

		m_Mei.Reset();
		m_Mei.Transform.localPosition = Vector3.zero;
		m_Mei.Transform.localScale = scale;

		// Each card array must hold at least two entries. Left cards sit at 15 and 30 degrees and
		// right cards mirror them at -15 and -30.
		m_CardLeft[0].Reset();
		m_CardLeft[0].Transform.localPosition = new Vector3(-141, -106, 0);
		m_CardLeft[0].Transform.localScale = scale;
		m_CardLeft[0].Transform.localEulerAngles = new Vector3(0, 0, 15);
		m_CardLeft[1].Reset();
		m_CardLeft[1].Transform.localPosition = new Vector3(-139, -100, 0);
		m_CardLeft[1].Transform.localScale = scale;
		m_CardLeft[1].Transform.localEulerAngles = new Vector3(0, 0, 30);

		m_CardRight[0].Reset();
		m_CardRight[0].Transform.localPosition = new Vector3(141, -106, 0);
		m_CardRight[0].Transform.localScale = scale;
		m_CardRight[0].Transform.localEulerAngles = new Vector3(0, 0, -15);
		m_CardRight[1].Reset();
		m_CardRight[1].Transform.localPosition = new Vector3(139, -100, 0);
		m_CardRight[1].Transform.localScale = scale;
		m_CardRight[1].Transform.localEulerAngles = new Vector3(0, 0, -30);
	}

	private void ShakeCamera()
	{
		// The value starts below 15 so the shake loop runs; the loop ends when the tween reaches
		// 15.
		CameraDelta = 5;

		HOTween.To(this, 0.15f,
			new TweenParms().Prop("CameraDelta", 15).Ease(EaseType.EaseInSine)
		);

		StartCoroutine(this.IShakeCamera());
	}

	private IEnumerator IShakeCamera()
	{
		Transform trans = m_Camera.transform;
		Vector3 position = trans.localPosition;
		// Only y moves, and it swings across zero with growing amplitude. From y=0 with deltas of
		// 5, 7 and 9, y goes 5, -9, 9. Each step lasts 0.003 × delta seconds, from 0.015 at 5 to
		// about 0.045 near 15. Afterwards the camera is tweened back to its local origin.
		while (CameraDelta < 15)
		{
			if (position.y == 0)
			{
				position.y += CameraDelta;
			}
			else if (position.y > 0)
			{
				position.y -= CameraDelta * 2;
			}
			else if (position.y < 0)
			{
				position.y += CameraDelta * 2;
			}

			float time = 0.003f * CameraDelta;
			HOTween.To(trans, time,
				new TweenParms().Prop("localPosition", position)
			);
			yield return new WaitForSeconds(time);
		}

		HOTween.To(trans, 0.03f,
			new TweenParms().Prop("localPosition", Vector3.zero)
		);
	}

	private IEnumerator IShowEffect()
	{
		//黒影現る
		m_Kaku.SetActive(true);
		// All six elements appear together and settle from scale 2 to scale 1 over 0.3 seconds.
		HOTween.To(m_Kaku.Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)
		);
		m_Mei.SetActive(true);
		HOTween.To(m_Mei.Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)

		);
		m_CardLeft[0].SetActive(true);
		HOTween.To(m_CardLeft[0].Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)
		);
		m_CardLeft[1].SetActive(true);
		HOTween.To(m_CardLeft[1].Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)
		);
		m_CardRight[0].SetActive(true);
		HOTween.To(m_CardRight[0].Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)
		);
		m_CardRight[1].SetActive(true);
		HOTween.To(m_CardRight[1].Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutBack)
		);

		//少し待ち、黒煙が煙る
		yield return new WaitForSeconds(0.2f);
		// The smoke starts before the 0.3-second scale-in has finished, and it is only turned off
		// again by the next Prepare.
		m_Smoke.SetActive(true);

		//画面が揺れる
		ShakeCamera();

		//影が少し揺れ、白光る
		yield return new WaitForSeconds(0.6f);
		m_Kaku.ShowShineEffect();
		m_Mei.ShowShineEffect();
		m_CardLeft[0].ShowShineEffect();
		m_CardLeft[1].ShowShineEffect();
		m_CardRight[0].ShowShineEffect();
		m_CardRight[1].ShowShineEffect();

		//カードと共に影が中央に集まり、カードが弾け消える
		yield return new WaitForSeconds(0.6f);
		// Position and scale use separate tweens, so the figures move with EaseInBack while
		// shrinking at the default ease. Each figure deactivates itself when its scale tween
		// completes.
		HOTween.To(m_Kaku.Transform, 0.3f, new TweenParms()
			.Prop("localPosition", new Vector3(20, 20, 0))
			.Ease(EaseType.EaseInBack)				//カーブをかける
		);
		HOTween.To(m_Kaku.Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(0.3f, 0.3f, 1))
			.OnComplete(() => m_Kaku.SetActive(false))
		);
		HOTween.To(m_Mei.Transform, 0.3f, new TweenParms()
			.Prop("localPosition", new Vector3(-20, 20, 0))
			.Ease(EaseType.EaseInBack)
		);
		HOTween.To(m_Mei.Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(0.3f, 0.3f, 1))
			.OnComplete(() => m_Mei.SetActive(false))
		);

		HOTween.To(m_CardLeft[0].Transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(0, -66, 0))
			.Ease(EaseType.EaseInBack)
		);
		HOTween.To(m_CardLeft[0].Transform, 0.2f, new TweenParms()
			.Prop("localScale", new Vector3(0.5f, 0.5f, 1))
		);
		// The second card on each side starts 0.1 seconds late, so the pairs arrive one after the
		// other at (0,-60) and (0,-66).
		HOTween.To(m_CardLeft[1].Transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(0, -60, 0))
			.Ease(EaseType.EaseInBack)
			.Delay(0.1f)
		);
		HOTween.To(m_CardLeft[1].Transform, 0.2f, new TweenParms()
			.Prop("localScale", new Vector3(0.5f, 0.5f, 1))
			.Delay(0.1f)
		);
		HOTween.To(m_CardRight[0].Transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(0, -66, 0))
			.Ease(EaseType.EaseInBack)
		);
		HOTween.To(m_CardRight[0].Transform, 0.2f, new TweenParms()
			.Prop("localScale", new Vector3(0.5f, 0.5f, 1))
		);
		HOTween.To(m_CardRight[1].Transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(0, -60, 0))
			.Ease(EaseType.EaseInBack)
			.Delay(0.1f)
		);
		HOTween.To(m_CardRight[1].Transform, 0.2f, new TweenParms()
			.Prop("localScale", new Vector3(0.5f, 0.5f, 1))
			.Delay(0.1f)
		);

		//余韻を待ち、カードを消す
		yield return new WaitForSeconds(0.5f);
		// Every card tween has finished by 0.3 seconds, so the cards are hidden in their final
		// shrunken positions.
		m_CardLeft[0].SetActive(false);
		m_CardLeft[1].SetActive(false);
		m_CardRight[0].SetActive(false);
		m_CardRight[1].SetActive(false);
	}
}
