/*
 * Animates one light built from two NGUI sprites: m_Color is a tinted overlay that fades, and
 * m_Base switches between an on sprite and an off sprite. An animated switch dims m_Base to half
 * alpha, swaps its sprite at the midpoint, then restores it while the overlay fades.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class ShineObject : MonoBehaviour {

	const float ANIM_TIME = 0.5f;

	[SerializeField]
	UISprite m_Color;
	[SerializeField]
	UISprite m_Base;

	public void TurnOff(string spriteOff, bool immediate = false)
	{
		if(immediate == true)
		{
			this.m_Color.alpha = 0f;
			this.m_Base.alpha = 1f;
			this.m_Base.spriteName = spriteOff;
			this.m_Base.MakePixelPerfect();
			return;
		}
		// Runs in parallel with the sequence below. The overlay fades out in 0.5 s, while the base
		// takes 0.5 s to dim and 0.5 s to recover, about 1 s in all.
		HOTween.To(
			this.m_Color,
			ANIM_TIME,
			new TweenParms()
				.Prop("alpha",0)
		);
		Sequence seq = new Sequence();
		seq.Append(
			HOTween.To(
			this.m_Base,
			ANIM_TIME,
			new TweenParms()
			.Prop("alpha",0.5f)
			)
		);
		
		seq.AppendCallback(
			()=>
			{    
				this.m_Base.spriteName = spriteOff;
				this.m_Base.MakePixelPerfect();
			}
		);
		
		seq.Append(
			HOTween.To(
			this.m_Base,
			ANIM_TIME,
			new TweenParms()
			.Prop("alpha",1f)
			)
		);
		seq.Play();
	}
	public void TurnOn(string spriteOn, bool immediate = false)
	{
		if(immediate == true)
		{
			this.m_Color.alpha = 1f;
			this.m_Base.alpha = 1f;
			this.m_Base.spriteName = spriteOn;
			this.m_Base.MakePixelPerfect();
			return;
		}
		// Reset to 0 so the fade-in starts from hidden. Its 1 s length matches the two 0.5 s base
		// steps.
		this.m_Color.alpha = 0f;
		HOTween.To(
			this.m_Color,
			ANIM_TIME * 2,
			new TweenParms()
				.Prop("alpha",1)
		);
		Sequence seq = new Sequence();
		seq.Append(
			HOTween.To(
			this.m_Base,
			ANIM_TIME ,
			new TweenParms()
			.Prop("alpha",0.5f)
			)
		);
		
		seq.AppendCallback(
			()=>
			{    
				this.m_Base.spriteName = spriteOn;
				this.m_Base.MakePixelPerfect();
			}
		);
		
		seq.Append(
			HOTween.To(
			this.m_Base,
			ANIM_TIME ,
			new TweenParms()
			.Prop("alpha",1f)
			)
		);
		seq.Play();
	}

	/// <summary>
	/// Unlike the switch methods, immediate defaults to true here. An animated change takes
	/// ANIM_TIME * 2 = 1 s.
	/// </summary>
	public void SetColor(Color color, bool immediate = true)
	{
		if(immediate == true)
		{
			this.m_Color.color = color;
			return;
		}
		HOTween.To(
			this.m_Color,
			ANIM_TIME * 2,
			new TweenParms()
			.Prop("color",color)
		);		
	}
}
