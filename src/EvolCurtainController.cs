/*
 * Dims the screen with five translucent pieces, each shown at 0.5 alpha. The curtain state shows
 * the top, bottom and sides with the centre hole clear, and the highlight state shows the hole,
 * bottom and sides with the top clear. The Show methods enter a state, the From methods crossfade
 * between the two states, and every animation is an alpha tween lasting ANIM_TIME.
 */
using UnityEngine;


using Holoville.HOTween;

public class EvolCurtainController : MonoBehaviour
{
	public const float ANIM_TIME = 0.3f;

	/// <summary>
	/// 中央穴
	/// </summary>
	[SerializeField]
	private UIWidget m_Hole;

	/// <summary>
	/// 上
	/// </summary>
	[SerializeField]
	private UIWidget m_Top;

	/// <summary>
	/// 下
	/// </summary>
	[SerializeField]
	private UIWidget m_Bottom;

	/// <summary>
	/// 左
	/// </summary>
	[SerializeField]
	private UIWidget m_Left;

	/// <summary>
	/// 右
	/// </summary>
	[SerializeField]
	private UIWidget m_Right;

	/// <summary>
	/// Activates the object and clears the hole before the edges reach 0.5, either faded in or set
	/// at once.
	/// </summary>
	public void ShowCurtain(bool hasFade = true)
	{
		this.gameObject.SetActive(true);
		this.m_Hole.alpha = 0;

		// フェードインアニメーションあり
		if (hasFade)
		{
			this.FadeIn(this.m_Top);
			this.FadeIn(this.m_Bottom);
			this.FadeIn(this.m_Left);
			this.FadeIn(this.m_Right);
		}
		else
		{
			this.m_Top.alpha = 0.5f;
			this.m_Bottom.alpha = 0.5f;
			this.m_Left.alpha = 0.5f;
			this.m_Right.alpha = 0.5f;
		}
	}

	public void ShowHighLight(bool hasFade = true)
	{
		this.gameObject.SetActive(true);
		this.m_Top.alpha = 0;

		// フェードインアニメーションあり
		if (hasFade)
		{
			this.FadeIn(this.m_Hole);
			this.FadeIn(this.m_Bottom);
			this.FadeIn(this.m_Left);
			this.FadeIn(this.m_Right);
		}
		else
		{
			this.m_Hole.alpha = 0.5f;
			this.m_Bottom.alpha = 0.5f;
			this.m_Left.alpha = 0.5f;
			this.m_Right.alpha = 0.5f;
		}
	}

	public void Hide()
	{
		this.m_Hole.alpha = 0;
		this.m_Top.alpha = 0;
		this.m_Bottom.alpha = 0;
		this.m_Left.alpha = 0;
		this.m_Right.alpha = 0;
	}

	public void FromCurtainToHighLight()
	{
		this.m_Bottom.alpha = 0.5f;
		this.m_Left.alpha = 0.5f;
		this.m_Right.alpha = 0.5f;

		// Top and hole both jump to the midpoint 0.25, then over 0.3 s the top falls to 0 while
		// the hole rises to 0.5.
		this.m_Top.alpha = 0.25f;
		this.m_Hole.alpha = 0.25f;

		HOTween.To(
			this.m_Top,
			EvolCurtainController.ANIM_TIME,
			new TweenParms().Prop("alpha", 0));

		HOTween.To(
			this.m_Hole,
			EvolCurtainController.ANIM_TIME,
			new TweenParms().Prop("alpha", 0.5f));
	}

	public void FromHighLightToCurtain()
	{
		this.m_Bottom.alpha = 0.5f;
		this.m_Left.alpha = 0.5f;
		this.m_Right.alpha = 0.5f;

		// Reverse crossfade from the same 0.25 midpoint: the hole goes to 0 and the top to 0.5.
		this.m_Top.alpha = 0.25f;
		this.m_Hole.alpha = 0.25f;

		HOTween.To(
			this.m_Hole,
			EvolCurtainController.ANIM_TIME,
			new TweenParms().Prop("alpha", 0));

		HOTween.To(
			this.m_Top,
			EvolCurtainController.ANIM_TIME,
			new TweenParms().Prop("alpha", 0.5f));
	}

	public void FadeIn(UIWidget widget)
	{
		// Resetting to 0 makes each fade start fully transparent.
		widget.alpha = 0;

		HOTween.To(widget, EvolCurtainController.ANIM_TIME,
			new TweenParms()
			.Prop("alpha", 0.5f));
	}

	public void FadeOut(UIWidget widget)
	{
		// No start value is set, so the fade begins at the widget's current alpha.
		HOTween.To(widget, EvolCurtainController.ANIM_TIME,
			new TweenParms()
			.Prop("alpha", 0));
	}
}
