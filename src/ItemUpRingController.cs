/*
 * Animates a ring-shaped UI effect around an equipment icon. Init resets the outline, inline and
 * circle light to their unlit sprites, empties the exp fill and hides the full-light sprite;
 * TurnOn and TurnOff then swap those between lit and unlit states. Flash and LevelUpFlash grow the
 * full-light sprite to three times its size and hide it when that scale tween ends. The protected
 * helpers tween sprite alpha, exp fill, icon scale and rotation speed, for use by subclasses that
 * override the virtual methods.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core.Easing;
using Solnelix.Models;

public class ItemUpRingController : MonoBehaviour
{
	[SerializeField]
	protected ShineSpriteController m_Outline;

	[SerializeField]
	protected ShineController m_Inline;

	[SerializeField]
	protected TweenRotation m_OutAnim;

	[SerializeField]
	protected TweenRotation m_InAnim;

	[SerializeField]
	protected UISprite m_CircleLight;

	[SerializeField]
	protected UISprite m_FullLight;

	[SerializeField]
	protected UISprite m_Exp;

	[SerializeField]
	protected EquipmentIconController m_ItemIconController;

	protected float m_OnOffTime = 0.5f;

	protected float m_AccelTime = 1f;

	protected float m_DecelTime = 1f;

	protected float m_LevelUpFlashTime = 0.2f;

	protected float m_GetNewItemTime = 0.4f;

	public float FlashTime
	{
		// A fixed 0.3 seconds, shared by both tweens in Flash so they end together.
		get { return 0.3f; }
	}

	public void SetItemIcon(EquipmentData equipmentData)
	{
		this.m_ItemIconController.Set(equipmentData);
	}

	public virtual void Init()
	{
		if (this.m_FullLight.gameObject.activeSelf)
			this.m_FullLight.gameObject.SetActive(false);
		// The rotations start disabled; Accel and Decel later change their speed.
		this.m_OutAnim.enabled = false;
		this.m_InAnim.enabled = false;
		this.m_Exp.fillAmount = 0.0f;
		this.m_Outline.Init("shine_b_yellow", "shine_b_nomal", "shine_b_orange");
		this.m_Outline.TurnOff(true);
		this.m_Inline.Init("shineparts_c01", "shineparts_c_off");
		this.m_Inline.TurnOff(true);
		this.m_CircleLight.spriteName = "bg_incircle";
		this.m_CircleLight.alpha = 1f;
	}

	public virtual void Flash()
	{
		var transform = this.m_FullLight.transform;
		transform.localScale = Vector3.one;
		this.m_FullLight.alpha = 1f;
		this.m_FullLight.gameObject.SetActive(true);
		// Only the scale tween hides the sprite on completion; the alpha tween has the same
		// length, so the sprite is fully faded when it is hidden.
		HOTween.To(
			transform,
			this.FlashTime,
			new TweenParms()
			.Prop("localScale", Vector3.one * 3f)
			.Ease(EaseType.EaseOutQuad)
			.OnComplete(this.HideFullLight)
		);
		HOTween.To(
			this.m_FullLight,
			this.FlashTime,
			new TweenParms()
			.Prop("alpha", 0)
			.Ease(EaseType.EaseOutQuad)
		);
	}

	public void LevelUpFlash()
	{
		var transform = this.m_FullLight.transform;
		transform.localScale = Vector3.one;
		this.m_FullLight.alpha = 1f;
		this.m_FullLight.gameObject.SetActive(true);
		// Unlike Flash, the alpha is not faded: the sprite stays opaque while it grows over 0.2
		// seconds, then it is hidden.
		HOTween.To(
			transform,
			this.m_LevelUpFlashTime,
			new TweenParms()
			.Prop("localScale", Vector3.one * 3f)
			.Ease(EaseType.EaseOutQuad)
			.OnComplete(this.HideFullLight)
		);
	}

	public virtual void ShowEffect()
	{
	}

	public virtual void TurnOn()
	{
		this.m_Outline.TurnOn();
		this.m_Inline.TurnOn();
		this.m_CircleLight.spriteName = "bg_light_incircle";
	}

	public virtual void TurnOff()
	{
		this.m_Outline.TurnOff();
		this.m_Inline.TurnOff();
		this.m_CircleLight.spriteName = "bg_incircle";
	}

	public void ResetFillExp()
	{
		this.m_Exp.fillAmount = 0f;
	}

	protected void GetNewItem()
	{
		var transform = this.m_ItemIconController.transform;
		// The icon starts at 3x and shrinks to 1x over 0.4 seconds, briefly pulling back before it
		// shrinks.
		transform.localScale = Vector3.one * 3f;
		HOTween.To(
			transform,
			this.m_GetNewItemTime,
			new TweenParms()
			.Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInBack)
		);
	}

	protected void HideFullLight()
	{
		this.m_FullLight.gameObject.SetActive(false);
	}

	protected void LightOn(UISprite sprite)
	{
		HOTween.To(
			sprite,
			this.m_OnOffTime,
			new TweenParms()
			.Prop("alpha", 1)
		);
	}

	protected void LightOff(UISprite sprite)
	{
		HOTween.To(
			sprite,
			this.m_OnOffTime,
			new TweenParms()
			.Prop("alpha", 0)
		);
	}

	protected void Accel(TweenRotation tween, float endDuration)
	{
		// Tweening the rotation's duration changes its speed: going from 2 to 0.5 over one second
		// makes the spin four times faster.
		HOTween.To(
			tween,
			this.m_AccelTime,
			new TweenParms()
			.Prop("duration", endDuration)
		);
	}

	protected void Decel(TweenRotation tween, float endDuration)
	{
		HOTween.To(
			tween,
			this.m_DecelTime,
			new TweenParms()
			.Prop("duration", endDuration)
			.OnComplete(() =>
			{
				tween.enabled = false;
			})
		);
	}

	protected void FillExp(float value, float time)
	{
		// The fill tweens from its current amount, so ResetFillExp is needed first for a sweep
		// that starts from empty.
		HOTween.To(
			this.m_Exp,
			time,
			new TweenParms()
			.Prop("fillAmount", value)
			.Ease(EaseType.EaseOutSine)
		);
	}
}
