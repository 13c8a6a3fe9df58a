/*
 * Animates one orb. Reset hides it at the origin with scale 2 and full alpha. Show activates it
 * and grows it to scale 3. Hide flies it along a curve to one of four fixed targets while fading
 * it, then deactivates it.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DaifugoLightOrb : MonoBehaviour
{
	[SerializeField]
	private UIWidget m_MainOrb;

	public void Reset()
	{
		m_MainOrb.alpha = 1.0f;

		Transform trans = this.transform;
		trans.localScale = new Vector3(2, 2, 2);
		trans.localPosition = Vector3.zero;

		this.gameObject.SetActive(false);
	}

	public System.Collections.IEnumerator Show()
	{
		this.gameObject.SetActive(true);

		HOTween.To(transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(3, 3, 3))
			.Ease(EaseType.EaseOutBack)
		);

		yield return new WaitForSeconds(0.4f);
	}

	public System.Collections.IEnumerator Hide(int index)
	{
		Vector3[] path = new Vector3[3];

		path[0] = Vector3.zero;
		// Indexes 0 to 3 choose a target. Any other index leaves the end point at zero, so the orb
		// loops around the origin.
		switch (index)
		{
			case 0:
				path[2] = new Vector3(276, -208, 0);
				break;
			case 1:
				path[2] = new Vector3(-101, 370, 0);
				break;
			case 2:
				path[2] = new Vector3(86, 370, 0);
				break;
			case 3:
				path[2] = new Vector3(280, 370, 0);
				break;
		}
		path[1] = Vector3.Lerp(path[0], path[2], 0.5f);
		// The midpoint moves by a random whole amount from -40 to 40 on each axis, giving a
		// different arc each time.
		path[1].x += Random.Range(-40, 41);
		path[1].y += Random.Range(-40, 41);
		HOTween.To(this.transform, 0.3f, new TweenParms()
			.Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Path(path, PathType.Curved))
			.Ease(EaseType.EaseInSine)
		);

		// The fade begins 0.25 seconds into the 0.3-second flight.
		HOTween.To(m_MainOrb, 0.2f, new TweenParms()
			.Prop("alpha", 0)
			.Delay(0.25f)
		);

		yield return new WaitForSeconds(0.4f);

		this.gameObject.SetActive(false);
	}
}
