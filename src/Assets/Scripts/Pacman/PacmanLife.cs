using UnityEngine;

/// <summary>
/// パックマンのライフ.
/// </summary>
public class PacmanLife : MonoBehaviour {

	/// <summary>
	/// ライフ時間表示.
	/// </summary>
	[SerializeField]
	private LifeAndTime hpAndTimeScr;

	/// <summary>
	/// ライフ初期化処理.
	/// </summary>
	/// <param name="a_LifeMax">A_ life max.</param>
	public void Init( int a_LifeMax )
	{
		// All life state lives in hpAndTimeScr, assigned in the inspector. This class only
		// forwards calls.
		hpAndTimeScr.Init( a_LifeMax );
	}

	/// <summary>
	/// ライフを返す.
	/// </summary>
	/// <returns>ライフ</returns>
	public int getLife() {
		return hpAndTimeScr.GetLife();
	}
	
	/// <summary>
	/// ライフ減らし.
	/// </summary>
	public void decrementLife() {
		hpAndTimeScr.DecrementLife();
	}
}
