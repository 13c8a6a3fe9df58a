/*
 * Team member in a mission. It extends BasicProfile with a ready status and mastery level. It
 * turns the avatar's equipped skills into mini-game skill data only when they match the mini-game
 * of MissionModel.Instance.CurrentTeam.
 */
using Newtonsoft.Json;
using UnityEngine;
using Solnelix.Api;
using Solnelix.Api.Model;
using Beltelio.Data;
using Solnelix.RedDot;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TeamMember : BasicProfile
	{
		[JsonProperty("status")]
		private int _status; // WATING:0, READY:1

		public TeamMember()
		{

		}
		
		/// <summary>
		/// Looks at the head slot only. Returns null when nothing is equipped there or when its
		/// skill belongs to a different mini-game.
		/// </summary>
		public SkillData CurrentSkill
		{
			get
			{
				var head = Appearance.HeadEquipmentData;
				if (head != null)
				{
					var skill = head.SkillData;
					if (MissionModel.Instance.CurrentTeam.MissionData.MiniGameType
						== skill.UsableMiniGame)
					{
						return skill;
					}
				}
				return null;
			}
		}

		//マスタレベルを使っている
		[JsonProperty("mini_game_lv")]
		public int MasteryLevel
		{
			get;
			private set;
		}

		/// <summary>
		/// Any non-zero status counts as ready, not only 1.
		/// </summary>
		public bool IsReadyForStart
		{
			get
			{
				return _status != 0;
			}
		}

		/// <summary>
		/// 装備の効果情報をPlayerSkillDataに変換して返す。
		/// 該当するスキルが存在しない部分はnullを返す
		/// </summary>
		/// <param name="parts">PlayerSkillData作る部位</param>
		/// <returns>スキルが存在すればPlayerSkillData、存在しないならnull</returns>
		public Solnelix.MiniGames.PlayerSkillData ConvPlayerSkill(SKILL_PARTS parts)
		{
			EquipmentData eq;
			// Values outside HEAD, BODY and FOOT return null instead of reading a slot.
			switch (parts)
			{
				case SKILL_PARTS.HEAD:
					eq = Appearance.HeadEquipmentData;
					break;
				case SKILL_PARTS.BODY:
					eq = Appearance.BodyEquipmentData;
					break;
				case SKILL_PARTS.FOOT:
					eq = Appearance.FootEquipmentData;
					break;
				default:
					return null;
			}

			//対象装備が無ければ NULL
			if (null == eq)
			{
				return null;
			}	
			// A skill meant for a different mini-game than the current team's mission gives null,
			// the same match CurrentSkill uses.
			var skill = eq.SkillData;
			//持っている装備がパック用以外なら NULL
			if (skill.UsableMiniGame != MissionModel.Instance.CurrentTeam.MissionData.MiniGameType)
			{
				return null;
			}


			// Only the skill's id, effect type and parameter are carried into the new
			// PlayerSkillData.
			var ret = new Solnelix.MiniGames.PlayerSkillData();
			ret.SetFromSkillData(skill.Id, skill.EffectType, skill.Parameter);
			return ret;
		}

		public enum SKILL_PARTS
		{
			HEAD = 0,
			BODY = 1,
			FOOT = 2,
		}
	}
}
