/*
 * Drives a list of ShineObject children as one group, using one shared pair of on and off sprite
 * names and two colours. Init must run before the other calls, because they only read the values
 * Init stores.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ShineController : MonoBehaviour {

	[SerializeField]
	List<ShineObject> m_Shines;

	private string m_SpriteOn;
	private string m_SpriteOff;
	
	private Color m_NormalColor;
	private Color m_BurstColor;

	public void Init(string spriteOn, string spriteOff)
	{
		this.m_NormalColor = new Color(255/255.0f, 162/255.0f, 0/255.0f);
		this.m_BurstColor = new Color(246/255.0f, 106/255.0f, 0/255.0f);
		this.m_SpriteOn = spriteOn;
		this.m_SpriteOff = spriteOff;
	}

	public void TurnOn(bool immediate = false)
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
		{
			this.m_Shines[i].SetColor(m_NormalColor);
			this.m_Shines[i].TurnOn(m_SpriteOn,immediate);
		}
	}

	/// <summary>
	/// Only tweens the colour, over one second through SetColor with immediate set to false. The
	/// sprites stay as they are.
	/// </summary>
	public void BurstMode()
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
		this.m_Shines[i].SetColor(m_BurstColor,false);
	}

	public void TurnOff(bool immediate = false)
	{
		for(int i = 0;i < this.m_Shines.Count;i++)
			this.m_Shines[i].TurnOff(m_SpriteOff,immediate);
	}
}
