/*
 * A navigation page that unpacks the dictionary built by
 * MonthlyBonusPopupController.OnCalendarClick and passes its parts to the history panel and the
 * calendar.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

//=========================================================
public class CalendarNavigationItem : NaviItemBase
{
	[SerializeField]
	private CalendarHistoryController _calendarHistory;

	[SerializeField]
	private CalendarController _calendar;

	[SerializeField]
	private UILabel _dailyCompleted;

	//--------------------------------------------------------------------------------------
	public override void SetData(object data)
	{
		// The keys Monthly, Completed and Texture must all be present, because the dictionary
		// indexer throws for a missing key.
		Dictionary<string, object> dic = data as Dictionary<string, object>;
		MonthlyBoardInfo monthyInfo = dic["Monthly"] as MonthlyBoardInfo;
		int? complete = dic["Completed"] as int?;

		Texture leftAdPicture = null;
		Texture rightAdPicture = null;

		List<Texture> textures = dic["Texture"] as List<Texture>;
		if (textures != null)
		{
			// The first texture is shown on the left and the second on the right. A shorter or
			// null list leaves the missing side null.
			if (textures.Count > 0) leftAdPicture = textures[0];
			if (textures.Count > 1) rightAdPicture = textures[1];
		}

		_calendarHistory.SetData(
			leftAdPicture,
			rightAdPicture,
			monthyInfo.QuestDescription,
			monthyInfo.Reward1RequiredItemCount,
			monthyInfo.Reward2RequiredItemCount);

		_calendar.SetMonthyData(monthyInfo);

		if (_dailyCompleted != null)
		{
			// A null count prints as an empty string.
			_dailyCompleted.text = complete.ToString();
		}
	}
}
