/*
 * Swaps a sprite using two stacked NGUI sprites: m_Base holds the settled image and m_Above is a
 * fade layer that is transparent when idle.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class ShineSpriteObject : MonoBehaviour {

	const float ANIM_TIME = 0.5f;

	[SerializeField]
	UISprite m_Base;
	[SerializeField]
	UISprite m_Above;

	public void SetSprite(string spriteName, bool immediate = false)
	{
		if(immediate == true)
		{
			this.m_Base.spriteName = spriteName;
			this.m_Base.MakePixelPerfect();
			this.m_Above.alpha = 0f;
			return;
		}
		// The new sprite fades in on m_Above over 0.5 s. On completion it is copied to m_Base and
		// m_Above is hidden, so the result rests in m_Base.
		this.m_Above.alpha = 0f;
		this.m_Above.spriteName = spriteName;
		this.m_Above.MakePixelPerfect();
		HOTween.To(
			this.m_Above,
			ANIM_TIME,
			new TweenParms()
			.Prop("alpha",1)
			.OnComplete(()=>
			{    
				this.m_Base.spriteName = spriteName;
				this.m_Base.MakePixelPerfect();		
				this.m_Above.alpha = 0f;
			})
		);
	}

	public void SetSpriteReverseAnim(string spriteName)
	{
		// m_Base switches at once, and m_Above, still holding its old sprite, fades from opaque to
		// clear over 0.5 s.
		this.m_Base.alpha = 1f;
		this.m_Base.spriteName = spriteName;
		this.m_Base.MakePixelPerfect();
		this.m_Above.alpha = 1f;
			HOTween.To(
				this.m_Above,
				ANIM_TIME,
				new TweenParms()
				.Prop("alpha",0)
			);
	}
}
