/*
 * Drives the space background used between gate steps. It picks the item texture from the chassis
 * loader or a default, plays the scroll clip at a speed set by the level, and on finishing snaps
 * the object back to the origin and tweens it up.
 */
using UnityEngine;
using Holoville.HOTween;

public class GachaSpaceBackgroundController : GachaBackgroundController 
{
	const string SPACE_BG_ANIM = "SpaceBGAnim";

	[SerializeField] Texture2D m_SpaceItemTexture;
	[SerializeField] Material	m_SpaceItem;

	GachaTypeItemController m_Chassis;

	public float CurrentSpeed{get;private set;}
	public int   CurrentSpeedLevel{get;private set;}

	/// <summary>
	/// Falls back to the default texture when the chassis has no loader or the loader returns no
	/// texture.
	/// </summary>
	public void SetTextreus(GachaTypeItemController a_Item) 
	{
		m_Chassis = a_Item;
		Texture2D texture = null;
		if (a_Item.m_BackItemLoader != null)
		{
			texture = a_Item.m_BackItemLoader.getTexture2D();
		}

		if (texture == null)
		{
			texture = m_SpaceItemTexture;
		}

		m_SpaceItem.SetTexture("_MainTex", texture);
	}

	public void PlayWithLevel(int level)
	{
		gameObject.SetActive (true);
		for (int i = 0; i < m_Backgrounds.Length; i++) 
		{
			// Level 1 uses loader entry 0, so levels start at 1.
			int index = level - 1;
			if (m_Chassis.m_BackLoader != null)
			{
				m_Chassis.SetTexture(m_Chassis.m_BackLoader[index], m_Backgrounds[i]);
			}
		}
		CurrentSpeedLevel = level;
		// Level 3 scrolls at speed 9.
		CurrentSpeed = 3 * level;
		m_Anim [SPACE_BG_ANIM].wrapMode = WrapMode.ClampForever;
		m_Anim [SPACE_BG_ANIM].speed = CurrentSpeed;
		m_Anim.Play (SPACE_BG_ANIM);
	}

	public void Finish() 
	{
		m_Anim.Stop ();
		// The position is reset first so that each finish tween runs the same 2000 units upward.
		transform.localPosition = Vector3.zero;
		HOTween.To (transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 2000, 0)));
	}

	void Awake()
	{
		
	}

	void OnDestroy() 
	{
		// The material is shared, so its default texture is put back instead of leaving the last
		// loaded one.
		m_SpaceItem.SetTexture ("_MainTex", m_SpaceItemTexture);
	}
}
