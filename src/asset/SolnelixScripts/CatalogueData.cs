/*
 * Turns one catalogue quest record from the server into a flat row for the quest list, or builds a
 * random sample row from only an index. The server constructor takes the first reward for the item
 * type, id, icon sprite name and count, then reads progress, the time limit, the remaining player
 * limit and the transfer target. The time limit is normally end_at minus the current server time.
 * For timer quests, which have quest_type 3, it becomes the time-of-day gap until a parsed HHMM
 * value. GetButtonTitle maps Transfer to the label of a navigation button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Beltelio;
using Beltelio.Data;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// Cells read the fields after construction. Count 0 hides the reward amount. A negative
/// LimitPlayer or Transfer hides the matching widget.
/// </summary>
public class CatalogueData
{
	public int Index;
	public int ID;
	public string Title;
	public Solnelix.Models.GameItemType ItemType;
	public int ItemID;
	public string IconName;
	public int Count;
	public int Cleared;
	public int Total;
	public bool HasLimitTime;
	public System.TimeSpan LimitTime;
	public int LimitDay;
	public int LimitPlayer;
	public int Transfer;
    public bool Notice;

    public CatalogueData(int index, CatalogQuestContent data)
	{
		Index = index;
		ID = data.id;
		Title = data.caption;
		// With no rewards, ItemType keeps its default value, IconName stays null and Count becomes
		// 0.
		if (data.reward.Length > 0) {
			var reward = data.reward[0];
			ItemType = (Solnelix.Models.GameItemType)reward.item_type;
			ItemID = reward.item_id;
			// Equipment and RoomItem get no IconName because the cell draws them with their own
			// icon components. Every other type without a case uses the coin-style sprite name.
			switch (ItemType) {
			case GameItemType.Equipment:
				break; // not supported

			case GameItemType.CraftMaterial:
				IconName = Define.GameItemPowerupIconName(ItemID);
				break;

			case GameItemType.EvolutionMaterial:
				IconName = Define.GameItemEvolutionIconName(ItemID);
				break;

			case GameItemType.PaintPiece:
				// If there is no piece row for this id, IconName stays null and the icon sprite is
				// left unset.
				PaintPieceData pieceData = GameDb.From<PaintPieceData>().Get(ItemID);
				if (pieceData != null) {
					IconName = Define.GamePaintPieceIconName(pieceData.PaintData.Id, pieceData.Id);
				}
				break;

				case GameItemType.RoomItem:
					break; // not supported

			default:
				IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
				break;
			}
			Count = reward.amount;
		} else {
			Count = 0;
		}
		Cleared = data.progress.progress;
		Total = data.progress.goal;
		// Only quest_type 0 is untimed. Every other type shows a remaining time.
		if (data.quest_type == 0) {
			HasLimitTime = false;
		} else {
			HasLimitTime = true;
		}
		DateTime endTime = ServerTime.FromUnixTime(data.end_at);
		DateTime now = SessionContext.Current.ServerTime.Now;
		TimeSpan span = endTime - now;
		// The HHMM value is taken from the last four characters of open_time. For example, "2130"
		// gives hour 21 and minute 30. At 19:45, span is 21:30 − 19:45 = 1:45. Seconds and the
		// date are ignored. If parsing fails, span keeps the end_at difference.
		if (data.quest_type == 3) { // timer
			// 21:00 => 2100
			string str = data.open_time;
			if (str.Length > 4) {
				str = str.Substring(data.open_time.Length - 4);
			}
			int time;
			if (Int32.TryParse(str, out time)) {
				int hour = time / 100;
				int minute = time % 100;
				TimeSpan endSpan = TimeSpan.FromHours(hour) + TimeSpan.FromMinutes(minute);
				TimeSpan nowSpan = TimeSpan.FromHours(now.Hour) + TimeSpan.FromMinutes(now.Minute);
				span = endSpan - nowSpan;
			}
		}
		// TimeSpan.Days truncates toward zero, so 1 day 23 hours gives 1, and anything under a day
		// gives 0.
		LimitDay = span.Days;
		LimitTime = span;
		LimitPlayer = data.clear_remainder.limit;
		Transfer = data.transfer;
        // A row is flagged while nothing has been cleared yet, and the list lights its notice
        // badge from this flag.
        if (Cleared == 0) {
            Notice = true;
        } else {
            Notice = false;
        }
    }

	public CatalogueData(int index)
	{
		dummy(index);
	}

	/// <summary>
	/// Fills every field with random values for display without server data. Random.Range with int
	/// arguments excludes the upper bound.
	/// </summary>
	private void dummy(int index)
	{
		Index = index;
		ID = index;
		Title = string.Format("カタログクエスト名{0}", index + 1);

		GameItemType[] types = {
			GameItemType.Equipment,
			GameItemType.CraftMaterial,
			GameItemType.EvolutionMaterial,
			GameItemType.Coin,
			GameItemType.FriendPoint,
			GameItemType.PaintPiece,
			GameItemType.EquipmentCapacity,
			GameItemType.Diamond,
			GameItemType.RoomItem,
			GameItemType.RoomItemCapacity,
		};
		int r = UnityEngine.Random.Range(0, types.Length);
		ItemType = types[r];
		ItemID = 0;
		switch (ItemType) {
		case GameItemType.Equipment:
			ItemID = PopupIconData.RandomEquipment();
			Count = 1;
			break;

		case GameItemType.CraftMaterial:
			ItemID = PopupIconData.RandomCraftMaterial();
			IconName = Define.GameItemPowerupIconName(ItemID);
			Count = UnityEngine.Random.Range(0, 5) + 1;
			break;

		case GameItemType.EvolutionMaterial:
			ItemID = PopupIconData.RandomEvolutionMaterial();
			IconName = Define.GameItemEvolutionIconName(ItemID);
			Count = UnityEngine.Random.Range(0, 5) + 1;
			break;

		case GameItemType.PaintPiece:
			ItemID = UnityEngine.Random.Range(0, 100) + 1;
			PaintPieceData pieceData = GameDb.From<PaintPieceData>().Get(ItemID);
			if (pieceData != null) {
				IconName = Define.GamePaintPieceIconName(pieceData.PaintData.Id, pieceData.Id);
			}
			break;

		case GameItemType.RoomItem:
			ItemID = PopupIconData.RandomFurniture();
			Count = 1;
			break;

		default:
			IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
			Count = UnityEngine.Random.Range(0, 5) + 1;
			break;
		}
			
		// Total is 1–5 and Cleared is 0 to Total−1, so a sample quest is never complete.
		Total = UnityEngine.Random.Range(0, 5) + 1;
		Cleared = UnityEngine.Random.Range(0, Total);
		// Values 0–3: 0 means untimed (one in four), and 3 means a timer quest using the same
		// time-of-day calculation as the server path.
		int time = UnityEngine.Random.Range(0, 4);
		if (time == 0) {
			HasLimitTime = false;
		} else {
			HasLimitTime = true;
		}
		DateTime now = SessionContext.Current.ServerTime.Now;
		DateTime endTime = now;
		TimeSpan days = TimeSpan.FromDays(UnityEngine.Random.Range(0, 31)); // rand:0~30day
		endTime += days;
		TimeSpan span = endTime - now;
		if (time == 3) { // timer
			// End hour 15–23 on the hour. Before that hour the span is positive, and after it the
			// span is negative.
			int hour = UnityEngine.Random.Range(15, 24);
			int minute = 0;
			TimeSpan endSpan = TimeSpan.FromHours(hour) + TimeSpan.FromMinutes(minute);
			TimeSpan nowSpan = TimeSpan.FromHours(now.Hour) + TimeSpan.FromMinutes(now.Minute);
			span = endSpan - nowSpan;
		}
		LimitDay = span.Days;
		LimitTime = span;
		LimitPlayer = UnityEngine.Random.Range(0, 10);
		Transfer = UnityEngine.Random.Range(0, 6);
		Notice = UnityEngine.Random.Range(0, 2) == 0 ? false : true;
	}

	/// <summary>
	/// Returns the transfer label of the first scene entry for Transfer, or "" when there is none.
	/// </summary>
	public string GetButtonTitle()
	{
		List<SceneNoData> noData = SceneNoData.GetSceneNoData(Transfer);
		if (noData == null || noData.Count < 1) {
			return "";
		}
		return noData[0].transfer;
	}
}
