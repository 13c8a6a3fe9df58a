/*
 * Runs the gacha opening as timed coroutines. IPhase1 lifts the base and runs one gate-and-chain
 * step for each rarity tier of the main capsule. IPhase2 moves the capsule onto the result dish,
 * either drops and shines sub capsules or opens the capsule, and ends with the result animation. A
 * chained draw reaches IPhase2 through the chain controller's finish callback, and a plain draw
 * reaches it directly. A skip tap stops the stored coroutine and jumps every part to its final
 * state.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GachaEffectController : MonoBehaviour 
{
	[SerializeField] Transform m_TopLayerTrans;
	[SerializeField] GachaBackgroundController m_GachaBG;
	[SerializeField] GachaSpaceBackgroundController m_EffectBGCtrl;
	[SerializeField] GachaGateEffectController m_GateCtrl;
	[SerializeField] GachaChainEffectController m_ChainCtrl;
	[SerializeField] GachaCapsuleController m_Capsule;
	[SerializeField] GachaResultDishController m_ResultDish;
	[SerializeField] GachaResultController m_ResultCtrl;
	[SerializeField] GameObject m_SkipButton;
	[SerializeField] Animation m_OutAnim;
	[SerializeField] GameObject m_Base;


	/// <summary>
	/// Indices 0 to 2 are the waits before each gate step, and index 3 is the wait before the chain
	/// is told to finish. Gate times line up with the step index.
	/// </summary>
	readonly float[] PHASE_DELAY = new float[]{.5f, .7f, .7f, .42f};
	readonly float[] GATE_MOVE_TIME = new float[]{.3f, .3f, .25f, .25f};

	Coroutine m_CurrentCoroutine;

	public void Init()
	{
		m_ResultCtrl.Init ();
		m_GateCtrl.Hide ();
		m_ResultDish.Hide ();
		m_SkipButton.SetActive (false);
		m_GachaBG.Show (false);
		m_Capsule.Show (false);
	}

	public void StartEffectSequence()
	{
		// The handle is kept so that OnSkipTap can stop this sequence.
		m_CurrentCoroutine = StartCoroutine (IPhase1 ());
	}

	public void OnSkipTap()
	{
		SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap");
		m_SkipButton.SetActive (false);
		StopCoroutine (m_CurrentCoroutine);
		m_SkipButton.SetActive (false);
		m_GachaBG.gameObject.SetActive(true);
		m_GachaBG.Stop();
		m_EffectBGCtrl.gameObject.SetActive(false);
		m_ChainCtrl.gameObject.SetActive (false);
		m_GateCtrl.gameObject.SetActive (false);
		// Skipping hides the travel effects and shows the dish and results at once without the
		// timed moves.
		m_ResultDish.ShowImmediate ();
		m_Capsule.gameObject.SetActive (false);
		m_ResultCtrl.ShowAnim ();
	}

	IEnumerator IPhase1()
	{
		m_GachaBG.Show (true);
		m_OutAnim.Play ();
		yield return new WaitForSeconds (0.8f);
		m_GachaBG.Play (0.8f);
		HOTween.To (m_Base.transform, 0.6f, new TweenParms().Prop("localPosition", new Vector3(0, 1500, 0)));
		yield return new WaitForSeconds (0.6f);
		m_Capsule.ChangeParent (m_TopLayerTrans);
		m_Capsule.ChangeDepth (14);
		m_Capsule.ShowLightEffect (0);
		m_Capsule.Zoom (-.4f, PHASE_DELAY [0]);
		m_GachaBG.Zoom(-0.3f, PHASE_DELAY[0]);
		int moveCount = 0;
		// HighRare gives one gate step, SuperRare two, and UltraRare and SuperUltraRare three. Any
		// other type gives none and goes straight to IPhase2.
		switch (GachaResultController.MainCapsule) {
		case CapsuleType.HighRare:
			moveCount = 1;
			break;
		case CapsuleType.SuperRare:
			moveCount = 2;
			break;
		case CapsuleType.UltraRare:
		case CapsuleType.SuperUltraRare:
			moveCount = 3;
			break;
		}
		m_SkipButton.SetActive (true);
		if (moveCount > 0) {
			// For SuperRare this waits .5 s, opens the gate in .3 s, waits .4 s and starts level
			// 1. It then waits .7 s, opens in .3 s, waits .4 s and starts level 2, so the
			// background speed level equals the number of steps.
			for (int i = 0; i < moveCount; i++) {
				yield return new WaitForSeconds(PHASE_DELAY[i]);
				if (i == 0) SoundManager.Instance.PlaySERetain("Sound/SE/se_gacha_03");
				m_GateCtrl.Show (GATE_MOVE_TIME [i]);
				yield return new WaitForSeconds(GATE_MOVE_TIME[i] + .1f);
				m_EffectBGCtrl.PlayWithLevel (i + 1);
				m_ChainCtrl.Play (i);
				if (i == 0) m_GachaBG.Show (false);
				m_Capsule.ChangeSpeed (i + 1);
			}
			yield return new WaitForSeconds (PHASE_DELAY [3]);
			// IPhase2 starts only when the chain's top clip reports its end after this call.
			m_ChainCtrl.Finish (delegate() 
			{
				m_SkipButton.SetActive(false);
				StartCoroutine(IPhase2 ());
			});
		} else {
			yield return new WaitForSeconds (PHASE_DELAY [0]);
			m_SkipButton.SetActive (false);
			StartCoroutine (IPhase2 ());
		}
	}

	IEnumerator IShowSubCapsuleSE()
	{
		// The sound plays only when the result has sub capsules.
		if (m_ResultCtrl.m_SubCapsule.Count == 0)
			yield break;
		if (SoundManager.Instance != null)
			SoundManager.Instance.PlaySE ("Sound/SE/se_gacha_02");
	}

	IEnumerator IPhase2()
	{
		m_EffectBGCtrl.Finish ();
		m_GachaBG.Show (true);
		yield return new WaitForSeconds(0.1f);
		float time = 0;
		// Speed levels 0 and 1 give a .7 s move, level 2 gives .49 s and level 3 gives .48 s. Any
		// other level leaves the time at zero, so the background is never played.
		switch (m_EffectBGCtrl.CurrentSpeedLevel) {
		case 0:
			time = .7f;
			m_GachaBG.Play(1.0f);
			break;
		case 1:
			time = .7f;
			m_GachaBG.Play(1.0f);
			break;
		case 2:
			time = .49f;
			m_GachaBG.Play(1.3f);
			break;
		case 3:
			time = .48f;
			m_GachaBG.Play(1.43f);
			break;
		}
		if (m_Capsule.gameObject.activeSelf) {
			m_Capsule.MoveToResultDish (time);
		}
		m_ResultDish.Show (time);
		yield return new WaitForSeconds(time);
		m_GachaBG.Stop ();
		yield return new WaitForSeconds (0.1f);
		m_ResultDish.ShowLightEffect ();
		SoundManager.Instance.PlaySE ("Sound/SE/se_gacha_05");
		yield return new WaitForSeconds (1);
		// The capsule is reparented under the dish before sub capsules are placed relative to it.
		m_Capsule.ChangeParent (m_ResultDish.GetCapsuleGrp ());
		// When sub capsules are shown, the first two waits add up to exactly DropTime, after which
		// the background is moved under the dish with x reset to 0.
		if (m_ResultCtrl.ShowSubCapsule (m_Capsule.transform)) {
			yield return new WaitForSeconds (m_ResultCtrl.DropTime - .4f);
			yield return new WaitForSeconds (0.4f);
			m_GachaBG.gameObject.SetActive (false);
			Transform gachaBGTrans = m_GachaBG.transform;
			gachaBGTrans.parent = m_ResultDish.transform;
			Vector3 pos = gachaBGTrans.localPosition;
			pos.x = 0;
			gachaBGTrans.localPosition = pos;
			m_GachaBG.gameObject.SetActive (true);
			m_ResultDish.Zoom (.4f, 0.3f);
			yield return new WaitForSeconds (0.5f);
			if (SoundManager.Instance != null)
				SoundManager.Instance.PlaySE ("Sound/SE/se_gacha_06");
			m_ResultCtrl.StartSubCapsuleShine ();
			m_Capsule.StartShineAnim (true);
			yield return new WaitForSeconds (.5f);
			m_ResultCtrl.HideSubCapsule ();
			yield return new WaitForSeconds (0.1f);
		} else {
			m_ResultDish.Zoom(.3f, .3f);
			m_GachaBG.Zoom(.3f, .3f);
			yield return new WaitForSeconds(0.5f);
			m_Capsule.StartOpenAnim ();
			yield return new WaitForSeconds (.4f);
			m_Capsule.StartShineAnim (false);
			yield return new WaitForSeconds (.7f);
		}
		m_ResultCtrl.ShowAnim ();
	}
}
