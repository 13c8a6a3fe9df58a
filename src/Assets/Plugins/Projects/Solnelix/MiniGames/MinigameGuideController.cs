/*
 * Plays the guide sequences around a mini-game: a mission intro, a start countdown and a time-up
 * animation. Each sequence has an Init step that instantiates its prefab under this object. Each
 * also has a Show step that stores a finish callback and starts a coroutine. The intro and start
 * Show steps do nothing unless Init ran first. Their coroutines call the callback, destroy the
 * objects and clear the stored state, so each needs Init again before it can be reused. The
 * time-up object is kept after it plays.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class MinigameGuideController : MonoBehaviour
{
	/// <summary>
	/// 紹介アニメ用のPrefabとポジション
	/// </summary>
	[SerializeField]
	protected GameObject m_MissionIntroPrefab;
	[SerializeField]
	protected Vector3 m_MissionIntroPositon;
	
	/// <summary>
	/// スタートカウントダウンのアニメーション
	/// </summary>
	[SerializeField]
	private GameObject m_StartAnimPrefab;

	/// <summary>
	/// タイムアップ時のアニメーション
	/// </summary>
	[SerializeField]
	private GameObject m_TimeUpPrefab;

	private BaseIntroAnim[] m_IntroAnims;
	private TweenAnimation[] m_StartAnims;
	private TweenAnimation m_ResultAnims;

	private System.Action m_OnIntroAnimFinish;
	private System.Action m_OnStartAnimFinish;
	private System.Action m_OnResultAnimFinish;

	public virtual void InitIntroAnim(UIAtlas a_atlas, string a_TitleSprite, string a_TeacherSprite, string a_TeacherMessage, string a_GameMessage)
	{
		m_IntroAnims = new BaseIntroAnim[1];

		GameObject titleObj = NGUITools.AddChild(gameObject, m_MissionIntroPrefab);
		titleObj.transform.localPosition = m_MissionIntroPositon;
		MissionIntroAnim missionAnim = titleObj.GetComponent<MissionIntroAnim>();

		missionAnim.Init( a_atlas, a_TitleSprite, a_TeacherSprite, a_TeacherMessage, a_GameMessage);
		m_IntroAnims[0] = missionAnim;
	}

	public void ShowIntroAnim(System.Action onFinish)
	{
		if(m_IntroAnims == null) { return; }
		m_OnIntroAnimFinish = onFinish;
		StartCoroutine(IRunIntroAnim());
	}

	//タイトルアニメーション開始
	public virtual IEnumerator IRunIntroAnim()
	{
		// Intro animations run one after another. Each waits its own GetAnimTime, not the real
		// length of its tween, before the next one starts.
		for (int index = 0; index < m_IntroAnims.Length; index++)
		{
			m_IntroAnims[index].StartAnim();
			yield return new WaitForSeconds(m_IntroAnims[index].GetAnimTime());
		}

		// The callback fires first. Then the objects are destroyed and the array is cleared, so
		// ShowIntroAnim returns early until InitIntroAnim runs again.
		if(m_OnIntroAnimFinish != null) { m_OnIntroAnimFinish();}
		for (int index = 0; index < m_IntroAnims.Length; index++)
		{
			NGUITools.Destroy(m_IntroAnims[index].gameObject);
		}
		m_IntroAnims = null;
		m_OnIntroAnimFinish = null;
	}

	//===================================================//
	// スタートアニメ
	//===================================================//
	public virtual void InitStartAnim()
	{
		GameObject scaleInObj = NGUITools.AddChild(gameObject, m_StartAnimPrefab);
		scaleInObj.SetActive(false);

		// Both components sit on the one instantiated object: index 0 is the scale-in countdown
		// and index 1 the scale-out. Destroying index 0's object later removes both.
		m_StartAnims = new TweenAnimation[2];
		m_StartAnims[0] = scaleInObj.GetComponent<ScaleInAnim>();
		m_StartAnims[1] = scaleInObj.GetComponent<ScaleOutAnim>();
	}

	public void ShowStartAnim(System.Action onFinish)
	{
		if(m_StartAnims == null) { return; }
		m_OnStartAnimFinish = onFinish;
		StartCoroutine(IRunStartAnim());
	}

	public virtual IEnumerator IRunStartAnim()
	{

		// With fewer than two entries, for example from an overriding InitStartAnim, the coroutine
		// ends without calling the finish callback.
		if (m_StartAnims.Length < 2) { yield break; }

		m_StartAnims[0].gameObject.SetActive(true);
		m_StartAnims[0].StartAnim();

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_timeOver");
		}
		// Waits for the scale-in's total time plus a 0.3-second hold before the scale-out starts.
		yield return new WaitForSeconds(m_StartAnims[0].GetTotalTime() + 0.3f);

		//====================================//
		//START!を出す
		m_StartAnims[1].StartAnim();
		yield return new WaitForSeconds(m_StartAnims[1].GetTotalTime());
		//====================================//
		if(m_OnStartAnimFinish != null) { m_OnStartAnimFinish();}
		// Destroys the shared object that holds both start animations.
		NGUITools.Destroy(m_StartAnims[0].gameObject);
		m_StartAnims = null;
		m_OnStartAnimFinish = null;
	}

	//===================================================//
	// リザルトアニメ
	//===================================================//
	public virtual void InitResultAnim()
	{
		GameObject resultObj = NGUITools.AddChild(gameObject, m_TimeUpPrefab);
		resultObj.SetActive(false);
		m_ResultAnims = resultObj.GetComponent<TweenAnimation>();
	}

	public void ShowResultAnim(System.Action onFinish)
	{
		// Unlike the other Show methods, this checks the callback rather than the animation,
		// because IRunResultAnim calls it without a null check. InitResultAnim must have run
		// first.
		if (onFinish == null) { return; }
		m_OnResultAnimFinish = onFinish;
		StartCoroutine(IRunResultAnim());
	}

	protected virtual IEnumerator IRunResultAnim()
	{
		m_ResultAnims.gameObject.SetActive(true);
		m_ResultAnims.StartAnim();
		// The result object stays active and is never destroyed, so m_ResultAnims stays set after
		// the callback.
		yield return new WaitForSeconds(m_ResultAnims.GetTotalTime() + 0.3f);
		m_OnResultAnimFinish();
	}
}
