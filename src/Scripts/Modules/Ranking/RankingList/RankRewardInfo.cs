using System.Collections.Generic;

/// <summary>
/// 報酬タブ1つ分：タブ名、報酬の一覧、自分の順位
/// </summary>
public class RankRewardInfo
{
	public string title;
	public List<RankReward> reward;
	public int myRank;
}
