/*
 * Plays a bullet animation as coroutines. ShowEffect plays it once and then collapses the object
 * away. ShowIconEffect leaves the object showing until ShowIconOutEffect plays the out clip. m_flg
 * links the last two, so the out clip plays only after an icon effect has finished.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using ZendeTra;

public class DaifugoBulletEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Bullet;

	/// <summary>
	/// True while an icon effect is left on screen; cleared by the out clip or by ShowEffect.
	/// </summary>
	private bool m_flg;

	public IEnumerator ShowEffect()
	{
		gameObject.SetActive(true);
		// Resets the scale that the collapse tween leaves at (0,1,0), so a replay starts at full
		// size.
		transform.localScale = Vector3.one;

		m_Bullet.GetComponent<Animation>().Play("BulletAnim");

		while (this.m_Bullet.GetComponent<Animation>().IsPlaying("BulletAnim"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.3f);

		// Over 0.3 s the x and z scale shrink to 0, and the wait below matches it before the
		// object is hidden.
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 1f, 0f)).Ease(EaseType.EaseInBack));

		yield return new WaitForSeconds(0.3f);

		this.gameObject.SetActive(false);
		this.m_flg = false;
	}

	public IEnumerator ShowIconEffect()
	{
		gameObject.SetActive(true);

		m_Bullet.GetComponent<Animation>().Play("BulletAnim");

		while (this.m_Bullet.GetComponent<Animation>().IsPlaying("BulletAnim"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);

		m_Bullet.GetComponent<Animation>().Play("BulletIconAnim");

		while (this.m_Bullet.GetComponent<Animation>().IsPlaying("BulletIconAnim"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.m_flg = true;
	}

	public IEnumerator ShowIconOutEffect()
	{
		if (m_flg == false)
		{
			yield break;
		}
		m_Bullet.GetComponent<Animation>().Play("BulletIconOutAnim");

		while (this.m_Bullet.GetComponent<Animation>().IsPlaying("BulletIconOutAnim"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.m_flg = false;
	}
}
