using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ガチャ演出の背景（流れる背景のアニメーションとズーム）
/// </summary>
public class GachaBackgroundController : MonoBehaviour
{
	const string BG_ANIM = "GachaBGAnim";

	[SerializeField] protected UITexture[] m_Backgrounds;
	[SerializeField] protected Animation m_Anim;

	public void Show(bool isShow)
	{
		gameObject.SetActive(isShow);
	}

	public void Play(float speed)
	{
		gameObject.SetActive(true);
		m_Anim[BG_ANIM].wrapMode = WrapMode.Loop;
		m_Anim[BG_ANIM].speed = speed;
		m_Anim.Play(BG_ANIM);
	}

	public void Stop()
	{
		m_Anim.Stop();
	}

	public void Zoom(float delta, float time)
	{
		Vector3 s = transform.localScale;
		s.x += delta;
		s.y += delta;
		HOTween.To(transform, time, new TweenParms().Prop("localScale", s).Ease(EaseType.Linear));
	}
}
