/*
 * Plays one of three pot-shake animations, clamping any requested level into the list's index
 * range. Splash requests go to the splash controller as either a perfect or a normal effect.
 */
using UnityEngine;

public class MFPotController : MonoBehaviour
{
	[SerializeField] MFPotSplashController m_PotSplash;
	string[] m_ShakeAnimNameList = new string[]
	{
		"PotShakeLevel2",
		"PotShakeLevel3",
		"PotShakeLevel4"
	};


	// 初期化（Unity側で呼び出される）
	void Start ()
	{
		// int.MinValue clamps to index 0, so the pot starts on the first shake animation.
		SetShakeLevel(int.MinValue);
	}
	
	// 「鍋」が「ブルブル」する
	public int SetShakeLevel(int shakeLevel)
	{
		int clamp = shakeLevel;
		if(clamp >= m_ShakeAnimNameList.Length)
		{
			clamp = m_ShakeAnimNameList.Length - 1;
		}
		else if(clamp < 0)
		{
			clamp = 0;
		}
		
		Animation animation = GetComponent<Animation>();
		animation.Play(m_ShakeAnimNameList[clamp]);
		return clamp;
	}
	
	// 「鍋」が「スプラッシュ！」する
	public void DoSplashEffect(bool bPerfect)
	{
		if(bPerfect == true)
		{
			m_PotSplash.DoSplashPerfectEffect();
		}
		else
		{
			m_PotSplash.DoSplashEffect();
		}
	}
}
