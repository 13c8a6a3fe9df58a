/*
 * Plays the configured clip on a spawned bingo or reach effect and reports whether it is still
 * playing, which BingoCharacterController polls each frame.
 */
using UnityEngine;

namespace Bingo
{
	/*---------------------------------------------------------
	ビンゴリーチエフェクト
---------------------------------------------------------*/
	public class BingoReachEffectController : MonoBehaviour
	{
		[SerializeField]	private string	m_Animation;

		public void Init()
		{
			if(gameObject.GetComponent<Animation>()==null){
				return;
			}
			
			gameObject.GetComponent<Animation>().Play(m_Animation);

		}
		
		public bool IsPlay()
		{
			// Returns false with no Animation component, so a polling wait ends at once.
			return gameObject.GetComponent<Animation>()!=null && gameObject.GetComponent<Animation>().IsPlaying(m_Animation);
		}
	}
}
