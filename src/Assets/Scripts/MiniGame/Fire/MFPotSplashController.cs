using System.Collections;
using UnityEngine;

/// <summary>
/// 鍋から吹き上がるスプラッシュ（全員正解のときは大きいもの）
/// </summary>
public class MFPotSplashController : MonoBehaviour
{
	private const float SPLASH_SECOND = 1.5f;

	[SerializeField] GameObject m_Splash;
	[SerializeField] GameObject m_PerfectSplash;

	public void DoSplashEffect()
	{
		Play(m_Splash, "Sound/SE/se_answer_right1");
	}

	public void DoSplashPerfectEffect()
	{
		Play(m_PerfectSplash, "Sound/SE/se_answer_right1_05");
	}

	private void Play(GameObject a_Splash, string a_Se)
	{
		StopAllCoroutines();
		m_Splash.SetActive(false);
		m_PerfectSplash.SetActive(false);
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE(a_Se, 1f, false);
		}
		StartCoroutine(IPlay(a_Splash));
	}

	private IEnumerator IPlay(GameObject a_Splash)
	{
		a_Splash.SetActive(true);
		var anim = a_Splash.GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
		yield return new WaitForSeconds(SPLASH_SECOND);
		a_Splash.SetActive(false);
	}
}
