using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix.Models;

/// <summary>
/// Shows a cut-in banner announcing a player's skill. Init stores the hide and show positions and
/// starts the banner Inactive and hidden. SetData fills the icon, names and background and sets
/// Ready. Show slides the banner in, then the avatar, and sets Active. Hide slides the banner back
/// out and destroys the object once the callback has run.
/// </summary>
public class SkillCutInController : MonoBehaviour
{
	[SerializeField]
	private UITexture m_Icon;
	[SerializeField]
	private UILabel m_PlayerName;
	[SerializeField]
	private UILabel m_SkillName;
	[SerializeField]
	private UISprite[] m_SkillBackground;
	
	private int m_CurrentSlot;
	private Transform m_Trans;
	private System.Action<int> m_HideCallback;

	private Vector3 HIDE_POS;
	private Vector3 SHOW_POS ;

	private Vector3 AVATAR_BEGIN ;
	private Vector3 AVATAR_END;

	public enum SkillCutInStatus
	{
		Inactive,
		Ready,
		Active
	}

	public SkillCutInStatus Status
	{
		get;
		private set;
	}

	private MiniGameDefineBase m_Define;

	public void Init(MiniGameDefineBase a_Define , Vector3 hidePos , Vector3 showPos)
	{
		m_Define = a_Define;
		HIDE_POS = hidePos;
		SHOW_POS = showPos;

		AVATAR_END = new Vector3(-200f , 6f , 0f);
		AVATAR_BEGIN = new Vector3(-150f , 6f , 0f);

		m_Trans = transform;
		Status = SkillCutInStatus.Inactive;
		gameObject.SetActive(false);
	}

	public void SetData(int playerIndex, string a_PlayerName, SkillData a_SkillData)
	{
		Status = SkillCutInStatus.Ready;
		m_Define.Set_PlayerIcon(m_Icon, playerIndex);
		m_PlayerName.text = a_PlayerName;
		m_SkillName.text = a_SkillData.Name;

		for(int i = 0; i < m_SkillBackground.Length; i++)
		{
			// The background sprite follows a one-based player number: playerIndex 0 gives
			// bg_skillcutin_01.
			m_SkillBackground[i].spriteName = string.Format("bg_skillcutin_0{0}" , (playerIndex + 1));
		}
	}
	public void Relocate(int slot)
	{
		// The offsets add to the current values: calling Relocate(1) twice raises both Y positions
		// by 200.
		m_CurrentSlot = slot % 4;
		SHOW_POS.y += slot*100; // ローカル座標
		HIDE_POS.y += slot*100;
	}

	public void Show(TweenDelegate.TweenCallback callback = null)
	{
		Status = SkillCutInStatus.Active;
		m_Trans.localPosition = HIDE_POS;
		
		gameObject.SetActive(true);
		HOTween.To(m_Trans,
			0.3f,
			new TweenParms().Prop("localPosition", SHOW_POS).Ease(EaseType.EaseInQuad).OnComplete(callback)
		);

		//アイコンのアニメーション

		m_Icon.transform.localPosition = AVATAR_BEGIN;

		// The avatar waits 0.3 seconds, the banner's slide time, then moves 50 units left in 0.2
		// seconds.
		HOTween.To( 
			m_Icon.transform,
			0.2f,
			new TweenParms().Prop("localPosition", AVATAR_END).Delay(0.3f)
		);
	}


	public void Hide(float delay, TweenDelegate.TweenCallback callback)
	{
		HOTween.To(m_Trans,
			0.3f,
			new TweenParms().Prop("localPosition", HIDE_POS).Ease(EaseType.EaseOutQuad).Delay(delay).OnComplete(() =>
			{
				// The callback runs before the object is destroyed; Status is not changed here.
				if (callback != null) { callback(); }
				NGUITools.Destroy(gameObject);
				return;
			})

		);
	}

	public void Disable()
	{
		// Changes only Status; the banner's visibility is untouched.
		Status = SkillCutInStatus.Inactive;
	}

}
