/*
 * Drives one skill icon. Init clears the count label and hides the animated object, and InitSkill
 * builds the sprite name from the skill's icon name. PopIn and PopOut show and hide the animated
 * object, with m_Flg recording whether it is currently shown.
 */
using UnityEngine;

public class MissionSkillIcon : MonoBehaviour {
	[SerializeField] private GameObject m_Anim;
	[SerializeField] private UISprite m_Icon;
	[SerializeField] private UILabel m_Label;

	public bool m_Flg{	get; private set;}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		m_Label.text = "";
		m_Anim.SetActive( false );
		m_Flg = false;
	}

	/// <summary>
	/// skill情報
	/// </summary>
	public void InitSkill( Solnelix.Models.SkillData data )
	{
		Solnelix.Models.SkillData missionData = data;
		if( missionData != null ){
			m_Icon.spriteName = "btn_skill_" + missionData.IconName;
		}else{
			m_Icon.spriteName = "btn_skill_";
		}
	}

	/// <summary>
	/// numの更新
	/// </summary>
	public void UpdateNum( int num )
	{
		m_Label.text = num.ToString( "0" );
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void PopIn()
	{
		m_Flg = true;

		m_Anim.SetActive( true );
		m_Anim.GetComponent<Animation>().Play( "PopIn" );
	}

	/// <summary>
	/// 消える
	/// </summary>
	public bool PopOut()
	{
		if( m_Flg == false )
		{
			// Returns false when the icon is not shown, so callers can tell whether a pop-out
			// actually happened.
			return false;
		}
		m_Anim.GetComponent<Animation>().Play( "PopOut" );
		m_Anim.SetActive( false );

		m_Flg = false;
		return true;
	}
}
