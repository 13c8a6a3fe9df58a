/*
 * Supplies the single-player stats, name, appearance and skills that a minigame reads. The values
 * come from the current mission team and player profile, or from Inspector fields when no team
 * exists, so the scene can run alone. Init chooses the source: with a team it clears the debug
 * flag, otherwise it builds a three-entry debug skill array. Every getter branches on DebugFlg, so
 * Init must run first; before that the flag is already true but the debug skill array is still
 * null.
 */
using System;
using Beltelio.Data;
using UnityEngine;
using Solnelix.MiniGames;
using Solnelix.Models;

public class MiniGameSinglePlayerStatusData : MonoBehaviour
{
	[Tooltip("単体テスト時のミニゲームタイプ")]
	[SerializeField]
	private MiniGameType Debug_MiniGame;
	[Tooltip("単体テスト時のミッション難易度(1:初級,2:中級,3:上級,4:チャレンジ,...)")]
	[Range(1f, 9f)]
	[SerializeField]
	private int Debug_MissionDifficulty;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーの名前(9文字まで)")]
	private string Debug_Name;
	[Range(1f, 999f)]
	[Tooltip("単体テスト時のプレイヤーのこのゲームのやりこみレベル(0～)")]
	[SerializeField]
	private int Debug_Level;
	[Tooltip("単体テスト時のプレイヤーのHP(100～)\n装備のHPに100した数値")]
	[Range(100f, 9999f)]
	[SerializeField]
	private int Debug_MaxHP;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのテクニック(0～)")]
	[Range(0f, 9999f)]
	private int Debug_Technique;
	[Tooltip("単体テスト時のプレイヤーのパワー(0～)")]
	[Range(0f, 9999f)]
	[SerializeField]
	private int Debug_Power;
	[Tooltip("単体テスト時のプレイヤーのラック(0～)")]
	[Range(0f, 9999f)]
	[SerializeField]
	private int Debug_Luck;
	private SkillData[] m_Debug_SkillData;
	[Tooltip("単体テスト時のプレイヤーのヘッドスキル(DB未参照)\nスキルの種類(0:なし,1000*Debug_MiniGame+(1～))")]
	[SerializeField]
	private SkillEffectType Debug_Skill_Head_EffectType;
	[Tooltip("単体テスト時のプレイヤーのヘッドスキル(DB未参照)\nスキルのパラメータ(0～)")]
	[SerializeField]
	private int Debug_Skill_Head_Parameter;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのボディスキル(DB未参照)\nスキルの種類(0:なし,1000*ミニゲーム番号+番号)")]
	private SkillEffectType Debug_Skill_Body_EffectType;
	[Tooltip("単体テスト時のプレイヤーのボディスキル(DB未参照)\nスキルのパラメータ(0～)")]
	[SerializeField]
	private int Debug_Skill_Body_Parameter;
	[Tooltip("単体テスト時のプレイヤーのボディスキル(DB未参照)\nスキルの使用可能回数(0～) パッシブ(ヘッド)は0固定")]
	[SerializeField]
	private int Debug_Skill_Body_MaxUseInAGame;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのボディスキル(DB未参照)\nスキルのアイコン名(指定する場合は\"btn_skill_\"以降、指定しない場合は\"\"でよい)")]
	private string Debug_Skill_Body_IconName;
	[Tooltip("単体テスト時のプレイヤーのフットスキル(DB未参照)\nスキルの種類(0:なし,1000*ミニゲーム番号+番号)")]
	[SerializeField]
	private SkillEffectType Debug_Skill_Foot_EffectType;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのフットスキル(DB未参照)\nスキルのパラメータ(0～)")]
	private int Debug_Skill_Foot_Parameter;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのフットスキル(DB未参照)\nスキルの使用可能回数(0～) パッシブ(ヘッド)は0固定")]
	private int Debug_Skill_Foot_MaxUseInAGame;
	[SerializeField]
	[Tooltip("単体テスト時のプレイヤーのフットスキル(DB未参照)\nスキルのアイコン名(指定する場合は\"btn_skill_\"以降、指定しない場合は\"\"でよい)")]
	private string Debug_Skill_Foot_IconName;
	/// <summary>
	/// Starts true, so getters use Inspector values until Init finds a team.
	/// </summary>
	private bool m_DebugFlg = true;
	public bool DebugFlg
	{
		get
		{
			return this.m_DebugFlg;
		}
	}
	public void Init()
	{
		if (MissionModel.Instance.CurrentTeam != null)
		{
			this.m_DebugFlg = false;
		}
		else
		{
			this.Debug_CreateSkillData();
		}
		// Logged after the source is chosen, so the values reflect the branch taken.
		Debug.Log(string.Concat(new object[]
		{
			"やりこみレベル:",
			this.Get_Level(),
			",HP:",
			this.Get_MaxHP(),
			",パワー:",
			this.Get_Power(),
			",テクニック:",
			this.Get_Technique(),
			",ラック:",
			this.Get_Luck()
		}));
	}
	private void Debug_CreateSkillData()
	{
		// Slots 0, 1 and 2 hold the head, body and foot entries, and Get_SkillDataBase indexes
		// this array by the part's integer value; the head entry's use count is fixed at 0 and its
		// icon is empty.
		this.m_Debug_SkillData = new SkillData[3];
		this.m_Debug_SkillData[0] = new SkillData();
		this.m_Debug_SkillData[0].Id = 0;
		this.m_Debug_SkillData[0].UsableMiniGame = this.Debug_MiniGame;
		this.m_Debug_SkillData[0].EffectType = this.Debug_Skill_Head_EffectType;
		this.m_Debug_SkillData[0].Parameter = this.Debug_Skill_Head_Parameter;
		this.m_Debug_SkillData[0].MaxUseInAGame = 0;
		this.m_Debug_SkillData[0].IconName = string.Empty;
		this.m_Debug_SkillData[0].SoundEffectId = 0;
		this.m_Debug_SkillData[0].Name = "ヘッドスキル";
		this.m_Debug_SkillData[0].Description = "ヘッドスキルの説明文";
		this.m_Debug_SkillData[1] = new SkillData();
		this.m_Debug_SkillData[1].Id = 1;
		this.m_Debug_SkillData[1].UsableMiniGame = this.Debug_MiniGame;
		this.m_Debug_SkillData[1].EffectType = this.Debug_Skill_Body_EffectType;
		this.m_Debug_SkillData[1].Parameter = this.Debug_Skill_Body_Parameter;
		this.m_Debug_SkillData[1].MaxUseInAGame = this.Debug_Skill_Body_MaxUseInAGame;
		this.m_Debug_SkillData[1].IconName = this.Debug_Skill_Body_IconName;
		this.m_Debug_SkillData[1].SoundEffectId = 1;
		this.m_Debug_SkillData[1].Name = "ボディスキル";
		this.m_Debug_SkillData[1].Description = "ボディスキルの説明文";
		this.m_Debug_SkillData[2] = new SkillData();
		this.m_Debug_SkillData[2].Id = 2;
		this.m_Debug_SkillData[2].UsableMiniGame = this.Debug_MiniGame;
		this.m_Debug_SkillData[2].EffectType = this.Debug_Skill_Foot_EffectType;
		this.m_Debug_SkillData[2].Parameter = this.Debug_Skill_Foot_Parameter;
		this.m_Debug_SkillData[2].MaxUseInAGame = this.Debug_Skill_Foot_MaxUseInAGame;
		this.m_Debug_SkillData[2].IconName = this.Debug_Skill_Foot_IconName;
		this.m_Debug_SkillData[2].SoundEffectId = 1;
		this.m_Debug_SkillData[2].Name = "フットスキル";
		this.m_Debug_SkillData[2].Description = "フットスキルの説明文";
	}
	/// <summary>
	/// Always the first team member; reach this only with a current team, which means with DebugFlg
	/// false.
	/// </summary>
	private TeamMember Get_ByTeam()
	{
		return MissionModel.Instance.CurrentTeam.Members[0];
	}
	/// <summary>
	/// Returns null in debug mode, where skills come from m_Debug_SkillData instead.
	/// </summary>
	private PlayerSkillData Get_Skill(TeamMember.SKILL_PARTS a_Parts)
	{
		if (this.DebugFlg)
		{
			return null;
		}
		return this.Get_ByTeam().ConvPlayerSkill(a_Parts);
	}
	public int Get_MissionDifficulty()
	{
		if (this.DebugFlg)
		{
			return this.Debug_MissionDifficulty;
		}
		return MissionModel.Instance.CurrentTeam.MissionDifficulty;
	}
	public string Get_Name()
	{
		if (this.DebugFlg)
		{
			return this.Debug_Name;
		}
		return this.Get_ByTeam().PlayerInfo.Name;
	}
	public int Get_Level()
	{
		if (this.DebugFlg)
		{
			return this.Debug_Level;
		}
		return this.Get_ByTeam().MasteryLevel;
	}
	public int Get_MaxHP()
	{
		if (this.DebugFlg)
		{
			return this.Debug_MaxHP;
		}
		// Adds 100 to the avatar's HP value; an avatar HP of 250 gives a maximum of 350.
		return ProfileModel.Instance.CurrentPlayer.Avatar.GetValue(Avatar.PARAMS.HP) + 100;
	}
	public int Get_Technique()
	{
		if (this.DebugFlg)
		{
			return this.Debug_Technique;
		}
		return ProfileModel.Instance.CurrentPlayer.Avatar.GetValue(Avatar.PARAMS.TECHNIQUE);
	}
	public int Get_Power()
	{
		if (this.DebugFlg)
		{
			return this.Debug_Power;
		}
		return ProfileModel.Instance.CurrentPlayer.Avatar.GetValue(Avatar.PARAMS.POWER);
	}
	public int Get_Luck()
	{
		if (this.DebugFlg)
		{
			return this.Debug_Luck;
		}
		return ProfileModel.Instance.CurrentPlayer.Avatar.GetValue(Avatar.PARAMS.LUCK);
	}
	/// <summary>
	/// Null in debug mode, so callers must handle a missing appearance.
	/// </summary>
	public AvatarAppearance Get_Appearance()
	{
		if (this.DebugFlg)
		{
			return null;
		}
		return this.Get_ByTeam().Appearance;
	}
	public SkillData Get_SkillDataBase(TeamMember.SKILL_PARTS a_Parts)
	{
		if (this.DebugFlg)
		{
			return this.m_Debug_SkillData[(int)a_Parts];
		}
		// Looks up the full skill record in the game database by the player skill's Id; when
		// ConvPlayerSkill yields null, null is returned before the lookup.
		PlayerSkillData playerSkillData = this.Get_Skill(a_Parts);
		if (playerSkillData == null)
		{
			return null;
		}
		return GameDb.From<SkillData>().Get(playerSkillData.Id);
	}
	/// <summary>
	/// The head part is treated as the passive skill.
	/// </summary>
	public SkillData Get_PassiveSkill()
	{
		return this.Get_SkillDataBase(TeamMember.SKILL_PARTS.HEAD);
	}
	/// <summary>
	/// Shifts the button index by one: button 0 reads part value 1 and button 1 reads part value 2,
	/// which in debug mode are the body and foot entries.
	/// </summary>
	public SkillData Get_BottonSetSkillDataBase(int a_BottonIndex)
	{
		return this.Get_SkillDataBase((TeamMember.SKILL_PARTS)(a_BottonIndex + 1));
	}
}
