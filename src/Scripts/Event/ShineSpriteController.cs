/*
 * Groups ShineSpriteObject children and switches them all among three sprite names stored by Init,
 * which must be called first. Turning on and burst crossfade the new sprite in from above. An
 * animated turn-off uses the reverse fade, so the off sprite is uncovered underneath.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class ShineSpriteController : MonoBehaviour {

	[SerializeField]
	List<ShineSpriteObject> m_Shines;

	private string m_SpriteOn;
	private string m_SpriteOff;
	private string m_SpriteBurst;

	public void Init(string spriteOn, string spriteOff, string spriteBurst)
	{
		this.m_SpriteOn = spriteOn;
		this.m_SpriteOff = spriteOff;
		this.m_SpriteBurst = spriteBurst;
	}

	public void TurnOn(bool immediate = false)
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
		{
			this.m_Shines[i].SetSprite(m_SpriteOn,immediate);
		}
	}

	/// <summary>
	/// Always animated, whatever the current state.
	/// </summary>
	public void BurstMode()
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
			this.m_Shines[i].SetSprite(m_SpriteBurst,false);
	}

	public void TurnOff(bool immediate = false)
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
		{
			if(immediate == true)
			{
				this.m_Shines[i].SetSprite(m_SpriteOff,true);
			}
			else
			{
				this.m_Shines[i].SetSpriteReverseAnim(m_SpriteOff);
			}
		}
	}
}
