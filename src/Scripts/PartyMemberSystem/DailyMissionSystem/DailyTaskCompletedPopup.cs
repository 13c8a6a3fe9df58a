/*
 * Fills the popup shown after a daily task is cleared. OnSet takes a dictionary holding the clear
 * reward and an optional callback. It sets the clear message, picks the task icon and text from
 * the mission type, picks the reward icon and text from the item type, and stores the callback as
 * the yes action.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltelio.UI;
using Solnelix.Models;

namespace ZendeTra
{

	//=========================================================
	public class DailyTaskCompletedPopup : CommonPopupController
	{
		[SerializeField]
		private UISprite _taskIconSprite;
		
		[SerializeField]
		private UILabel _taskDescriptionLabel;
		
		[SerializeField]
		private UILabel _rewardMsg;

		[SerializeField]
		private UISprite _itemIconSprite;

		public override void OnSet(object data)
		{
			Dictionary<string, object> dic = data as Dictionary<string, object>;
			DailyMissionClearReward dailyMissionClearReward = dic["DailyMissionClearReward"] as DailyMissionClearReward;
			m_Content.text = dailyMissionClearReward.ClearMessage;
			string missionMsg = string.Empty;
			string spriteName = string.Empty;
			// A mission type not listed here leaves both the sprite name and the message empty.
			switch(dailyMissionClearReward.DailyMissionType)
			{
			case DailyMissionType.Gift :
				spriteName = "icon_norm_03";
				missionMsg = Solnelix.SR.DailyBoardTaskPresent(dailyMissionClearReward.ClearCount);
				break;
			case DailyMissionType.Mission:
				spriteName = "icon_norm_01";
				missionMsg = Solnelix.SR.DailyBoardTaskMission(dailyMissionClearReward.ClearCount);
				break;
			case DailyMissionType.Yell:
				spriteName = "icon_norm_02";
				missionMsg = Solnelix.SR.DailyBoardTaskYell(dailyMissionClearReward.ClearCount);
				break;
			}

			_taskIconSprite.spriteName = spriteName;
			_taskDescriptionLabel.text = missionMsg;
			_taskIconSprite.MakePixelPerfect();
			
			// Only coins, friend points and diamonds are handled. Any other item type keeps the
			// reward icon and message as they were.
			if(dailyMissionClearReward.ItemType == GameItemType.Coin)
			{
				_itemIconSprite.spriteName = "icon_coinbig";
				_rewardMsg.text = Solnelix.SR.DailyBoardTaskCompletedCoin(dailyMissionClearReward.Amount);
			}
			else if(dailyMissionClearReward.ItemType == GameItemType.FriendPoint)
			{
				_itemIconSprite.spriteName = "icon_waipoint_big";
				_rewardMsg.text = Solnelix.SR.DailyBoardTaskCompletedFriendPoint(dailyMissionClearReward.Amount);
			}else if(dailyMissionClearReward.ItemType == GameItemType.Diamond)
			{
				_itemIconSprite.spriteName = "icon_shopdid_01";
				_rewardMsg.text = Solnelix.SR.DailyBoardTaskCompletedDiamond(dailyMissionClearReward.Amount);
			}
			
			// The Callback key must exist even when there is no callback. A value that is not a
			// System.Action becomes null through the cast.
			if (dic["Callback"] != null)
			{
				m_YesCallback = dic["Callback"] as System.Action;
			}
		}
	}

}
