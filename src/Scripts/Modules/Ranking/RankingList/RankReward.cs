using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// 順位の範囲 (start～end位) とその報酬
/// </summary>
public class RankReward
{
	public int start;
	public int end;
	public List<RankRewardItem> items = new List<RankRewardItem>();

	public RankReward(int start, int end)
	{
		this.start = start;
		this.end = end;
	}

	/// <summary>サーバの報酬一覧を、グループごと・順位の範囲ごとにまとめる</summary>
	public static List<RankReward> FromContents(IEnumerable<RankingRewardContent> contents, int groupId)
	{
		var list = new List<RankReward>();
		foreach (var content in contents)
		{
			if (content.group_id != groupId)
			{
				continue;
			}
			var reward = list.Find(r => r.start == content.upper_limit && r.end == content.lower_limit);
			if (reward == null)
			{
				reward = new RankReward(content.upper_limit, content.lower_limit);
				list.Add(reward);
			}
			reward.items.Add(new RankRewardItem((GameItemType)content.item_type, content.item_id, content.amount));
		}
		list.Sort((a, b) => a.start.CompareTo(b.start));
		return list;
	}
}
