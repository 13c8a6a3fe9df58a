/*
 * Controls one skill button in a mini-game HUD. Init first disables the button. It shows and fills
 * the button only when skill data exist, the skill is allowed in this mini-game, and the skill is
 * not passive. Otherwise the button stays hidden, and CanUseInCurrentMinigame makes every later
 * call return early. Callers then use SetRemain for the use count, SetActive or Sleep for
 * tappability, and UseSkill to fire the stored skill callback. A tap only forwards the button
 * index to the tap handler.
 */
using UnityEngine;
using System;
using Solnelix.Models;

public class SkillButton : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Icon;

	[SerializeField]
	private UILabel m_RemainLabel;

	[SerializeField]
	private BoxCollider m_BoxCollider;

	[SerializeField]
	private GameObject m_Shine;

	[SerializeField]
	private GameObject m_RemainGrp;

	[SerializeField]
	private UILabel m_SkillName;

	[SerializeField]
	private UISprite m_SkillBG;

	/// <summary>
	/// Uses left. Init does not set it, so SetActive(true) keeps the button inactive until
	/// SetRemain gives a count above 0.
	/// </summary>
	private int m_Remain;
	private int m_MaxRemain;
	private string m_IconNamePrefix;

	private Action<int> m_OnTap;

	public SkillData m_SkillDataBase
	{
		get;
		private set;
	}

	/// <summary>
	/// True when the remaining count equals the per-game maximum read from the skill data in Init.
	/// </summary>
	public bool IsMaxUsage
	{
		get { return m_Remain == m_MaxRemain; }
	}

	public int Index
	{
		get;
		private set;
	}

	public bool IsActive
	{
		get;
		private set;
	}
	
	public bool CanUseInCurrentMinigame
	{
		get;
		private set;
	}

	private Action<int> m_UseSkill;

	private MiniGameDefineBase m_Define;

	public void ShineActive(bool a_flg)
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return; }
		m_Shine.SetActive(a_flg);
	}

	public void DisableInCurrentMinigame()
	{
		CanUseInCurrentMinigame = false;
		gameObject.SetActive(false);
		m_IconNamePrefix = string.Empty;
	}

	public bool Init(MiniGameType minigame, MiniGameDefineBase a_Define, int index, SkillData data, Action<int> onTap, UIAtlas a_atlas, System.Action<int> a_UseSkill)
	{
		m_Define = a_Define;
		DisableInCurrentMinigame();

		Index = index;
		// Index is set even when data is null; returning false then leaves the button hidden.
		if (data == null) {	return false;	}
		m_SkillDataBase = data;

		CanUseInCurrentMinigame = MiniGameDefineBase.Is_CanUseSkill(minigame, m_SkillDataBase.EffectType);
		//ミニゲームで使えないスキルなら無効化
		if (!CanUseInCurrentMinigame) { return true; }

		//パッシブスキルは何もしない
		if (Utilities.IsPassiveSkill(m_SkillDataBase.EffectType)) { return true; }
		gameObject.SetActive(true);

		if (a_atlas != null)
		{
			m_Icon.atlas = a_atlas;
		}
		m_UseSkill = a_UseSkill;
		
		// 識別子
		if (m_SkillDataBase.IconName != string.Empty)
		{
			m_IconNamePrefix = "btn_skill_" + m_SkillDataBase.IconName;
		}
		else
		{
			m_IconNamePrefix = string.Empty;
		}

		m_OnTap = onTap;
		m_MaxRemain = m_SkillDataBase.MaxUseInAGame;
		// 文字の設定
		if (m_SkillName != null) { m_SkillName.text = m_SkillDataBase.Name; }
		if (m_SkillBG != null) { Utilities.SetSkillIcon(null , m_SkillBG , m_SkillDataBase);}

		//ボタンのスキルがあるなら使うする
		if (m_IconNamePrefix != string.Empty) { m_Icon.spriteName = m_IconNamePrefix; }
		m_Icon.MakePixelPerfect();

		m_RemainLabel.text = m_SkillDataBase.MaxUseInAGame.ToString();

		// Starts not shining and not active; tap state comes later through SetActive.
		SetActive(false);
		m_RemainGrp.SetActive(true);
		return true;
	}


	// タップできなくする
	public void Sleep()
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return; }
		m_BoxCollider.enabled = false;
	}

	// タップできるようにする
	public void SetActive(bool isActive)
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return; }
		// The collider is re-enabled even when isActive is false, so any SetActive call undoes
		// Sleep.
		m_BoxCollider.enabled = true;
		// Active only with uses left: SetActive(true) with m_Remain at 0 still ends inactive.
		if (isActive && m_Remain > 0)
		{
			if (m_IconNamePrefix != string.Empty) { m_Icon.spriteName = m_IconNamePrefix; }
			IsActive = true;
			ShineActive(true);
		}
		else
		{
			IsActive = false;
			ShineActive(false);
		}
	}

	public bool SetRemain(int a_Remain)
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return false; }

		// Returns true only when the count changes. Reaching 0 also clears the active state and
		// the shine.
		if(m_Remain != a_Remain)
		{
			// 使用回数が変わったらtrueで返す
			bool re = (a_Remain == m_Remain) ? false : true;
			m_Remain = a_Remain;
			m_RemainLabel.text = a_Remain.ToString();
			if(m_Remain == 0)
			{
				DisableState();
			}
			else
			{
				if (m_IconNamePrefix != string.Empty) { m_Icon.spriteName = m_IconNamePrefix; }
			}
			return re;
		}
		return false;
	}

	private void OnClick()
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return; }

		if (m_OnTap != null)
		{
			m_OnTap(Index);
		}
	}

	private void DisableState()
	{
		IsActive = false;
		m_Icon.MakePixelPerfect();
		m_Shine.SetActive(false);

	}

	public bool UseSkill()
	{
		//ミニゲームで使えないスキルはなにもしない
		if (!CanUseInCurrentMinigame) { return false; }
		
		//最低限独自通信してたらダメ
		if (m_Define.Get_NowCommunication()) { return false; }

		// Refuses a barred skill, a define that is communicating, or an inactive button, in that
		// order. Only then is the button deactivated before the skill callback gets the index.
		if (!IsActive) { return false; }

		SetActive(false);
		m_UseSkill(Index);
		return true;
	}

	public int AsyncGetRemain()
	{
		return m_Remain;
	}

}
