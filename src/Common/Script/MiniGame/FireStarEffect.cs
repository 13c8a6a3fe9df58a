/*
 * Bursts the star sprites out from the center. Each star gets an evenly spaced angle plus a random
 * distance and scale. Over one second it moves out with EaseOutBack while fading from white to
 * clear.
 */
using Holoville.HOTween;
using UnityEngine;

public class FireStarEffect : MonoBehaviour
{
	[SerializeField] UISprite[] m_StarList;

	private const float BASE_DISTANCE = 200;
	private const float MIN_DISTANCE_RATE = 0.7f;
	private const float MAX_DISTANCE_RATE = 1.0f;
	private const float MIN_SCALE = 0.5f;
	private const float MAX_SCALE = 1.0f;
	private const float PI360 = 2 * Mathf.PI;

	public void ShowEffect()
	{
		float distance = 0;
		float angle    = 0;
		int count      = m_StarList.Length;
		// With 8 stars the step is 2π/8, which is 45 degrees, starting from angle 0; with no stars
		// the loop never runs.
		float interval = PI360 / count;

		for (int i = 0; i < count; i++)
		{
			// Gives a distance between 140 and 200.
			distance = Random.Range(MIN_DISTANCE_RATE, MAX_DISTANCE_RATE) * BASE_DISTANCE;
			ShowSingleStar(m_StarList[i], Random.Range(MIN_SCALE, MAX_SCALE), new Vector3(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance));
			angle += interval;
		}
	}

	private void ShowSingleStar(UISprite spr, float scale, Vector3 target)
	{
		Transform transform = spr.GetComponent<Transform>();
		transform.localScale = Vector3.one * scale;
		// Each star is reset to the center at its new scale, so the effect can be replayed.
		transform.localPosition = Vector3.zero;

		HOTween.To(transform, 1.0f, new TweenParms()
			.Prop("localPosition", target)
			.Ease(EaseType.EaseOutBack));

		spr.color = Color.white;
		HOTween.To(spr, 1.0f,new TweenParms()
			.Prop("color", Color.clear)
			.Ease(EaseType.EaseInCirc));
	}
}
