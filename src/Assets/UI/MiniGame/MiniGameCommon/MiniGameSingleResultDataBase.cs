/*
 * Collects a single-player result: a score, a count of skills used and their ids. Set copies these
 * into a new MissionSingleResultBase. Init must run before Set or UseSkillAdd, because it creates
 * the skill list.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
public abstract class MiniGameSingleResultDataBase : MonoBehaviour
{
	#region データ
	public int score { get; protected set; }

	public int useSkillNum { get; protected set; }

	/// <summary>
	/// 使用スキルの中身欲しい時はこれ
	/// </summary>
	public List<int> useSkill { get; protected set; }
	#endregion

	public MissionSingleResultBase Set()
	{
		MissionSingleResultBase result = new MissionSingleResultBase();
		result.score = score;
		result.useSkillNum = useSkillNum;
		// The list is copied element by element, so later UseSkillAdd calls do not change a result
		// already built.
		result.useSkill = new List<int>();
		for( int i = 0; i < useSkill.Count; i++ )
		{
			result.useSkill.Add( useSkill[i] );
		}

		return result;
	}

	public virtual void Init()
	{
		score = 0;
		useSkillNum = 0;
		useSkill = new List<int>();
	}

	public void SetScore( int a_score )
	{
		score = a_score;
	}

	public virtual void UseSkillAdd( SkillEffectType skillId )
	{
		// The counter and the list grow together, one entry per use, duplicates included.
		useSkillNum++;
		useSkill.Add( (int)skillId );
	}
}
