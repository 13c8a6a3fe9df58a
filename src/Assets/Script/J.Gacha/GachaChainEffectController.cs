/*
 * Plays the chain animations at a speed that grows with the level and, once Finish has been
 * called, ends them at the next top-clip end event by running a callback and sliding the object
 * upward. Play must come before Finish, since Finish only arms a flag and callback that
 * OnChainTopAnimEnd checks.
 */
using UnityEngine;
using Holoville.HOTween;

public class GachaChainEffectController : MonoBehaviour
{
	private static readonly string TOP_ANIM_NAME = "ChainTopAnim";
	private static readonly string OBJ_ANIM_NAME = "ChainObjectAnim";

	[SerializeField] Animation m_TopAnim;
	[SerializeField] Animation[] m_ObjAnims;

	bool m_WaitToFinish = false;
	System.Action m_FinishCallback;
	int m_CurrentLevel;

	void OnEnable()
	{
		m_TopAnim.playAutomatically = false;
		// Clips start only through Play, so enabling the object does not start them.
		for (int i = 0; i < m_ObjAnims.Length; i++) m_ObjAnims[i].playAutomatically = false;
	}

	public void Play(int level)
	{
		gameObject.SetActive (true);
		m_WaitToFinish = false;
		m_CurrentLevel = level + 1;
		// Level 0 gives speed 1.0 and level 2 gives 1.8. The stored level plus one later sets the
		// slide time.
		float speed = 1.0f + 0.4f * level;
		PlayAnim (m_TopAnim, speed, TOP_ANIM_NAME);
		for (int i = 0; i < m_ObjAnims.Length; i++) PlayAnim (m_ObjAnims [i], speed, OBJ_ANIM_NAME);
	}

	public void Finish(System.Action onFinish)
	{
		m_WaitToFinish = true;
		m_FinishCallback = onFinish;
	}

	void OnChainTopAnimEnd()
	{
		// Until Finish arms the flag, each end event is ignored and the clamped clips stay on
		// their last frame.
		if (!m_WaitToFinish)
			return;
		m_TopAnim.Stop ();
		for (int i = 0; i < m_ObjAnims.Length; i++)
			m_ObjAnims [i].Stop ();

		// The offset is taken before the callback runs and added to the position read after it. If
		// the callback does not move the object, it ends at y 1900 over 1/(level+1) seconds, which
		// is 0.33 s at level 2.
		float diff = 1900 - transform.localPosition.y;
		m_FinishCallback ();

		Vector3 localPos = transform.localPosition;
		localPos.y += diff;
		HOTween.To (transform, 1.0f / m_CurrentLevel, new TweenParms ().Prop ("localPosition", localPos));
	}

	void PlayAnim(Animation anim, float speed, string animName)
	{
		anim [animName].wrapMode = WrapMode.ClampForever;
		anim [animName].speed = speed;
		anim.Play (animName);
	}
}
