/*
 * Holds one ranking entry, copied from a ranking content object, along with a thumbnail name.
 */
using UnityEngine;

using Solnelix.Models;


public class RankData
{
	/// <summary>
	/// Leaves every field at its default of 0 or null.
	/// </summary>
	public RankData() {

	}

	public RankData(RankingUserContent content, string thumb)
	{
		rank = content.rank;
		userID = content.user_id;
		appeal = content.appeal_mark_id;
		score = content.score;
		name = content.nickname;
		thumbName = thumb;
	}
	public int rank;		//順位
	public int userID;		//ユーザーID
	public int appeal;		//マークid
	public int score;		//スコア
	public string name;		//名前
	public string thumbName;	//サムネ名
}
