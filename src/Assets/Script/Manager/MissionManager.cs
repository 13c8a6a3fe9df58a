/*
 * Builds a read-only view model of one mini-game class for the mission screens. The constructor
 * maps the class Id to an icon sprite name and a play type. It turns that type into a localized
 * label through GetGameTypeNameWithType. It then copies mastery progress, using starting values
 * when the class has no mastery record. After construction only the two score properties can still
 * be set publicly.
 */
using Holoville.HOTween;
using UnityEngine;
using Beltelio;
using LitJson;
using Solnelix;
using Solnelix.Models;

public sealed class MissionLevelData
{
	public MissionLevelData(ClassData classData)
	{
		MiniGameID = classData.Id;
		MiniGameName = classData.Name;
		// An Id outside these cases leaves the icon name null and the type at its default enum
		// value, Battle, so the label computed below becomes the battle label.
		switch (classData.Id)
		{
		case 3001: //Slot
			MiniGameLevelIconName = "msn_icon_slotmsn";
			MinigameType = MiniGameType.Cooperation;
			break;
		case 2001: //Truck
			MiniGameLevelIconName = "msn_icon_truckmsn";
			MinigameType = MiniGameType.Cooperation;
			break;
		case 1001: //Magic
			MiniGameLevelIconName = "msn_icon_magicmsn";
			MinigameType = MiniGameType.Cooperation;
			break;
		case 4001: //Daifugo
			MiniGameLevelIconName = "msn_icon_daifugomsn";
			MinigameType = MiniGameType.Battle;
			break;
		case 5001: //Bingo
			MiniGameLevelIconName = "msn_icon_bingomsn";
			MinigameType = MiniGameType.Battle;
			break;
		case 6001: //Pac
			MiniGameLevelIconName = "msn_icon_packman";
			MinigameType = MiniGameType.Soloist;
			break;
		default:
			break;
		}
	
		MiniGameTypeName = GetGameTypeNameWithType (MinigameType);
		// With no mastery record the player is treated as level 1 with 0 of 100 points, so the
		// message is built from the full 100.
		if (classData.Mastery == null) {
			MiniGameLevel = 1;
			NextLevelUpPoint = 0;
			TotalLevelUpPoint = 100;
			NextLevelUpPointMsg = SR.MissionLevelUpPointNextTime(TotalLevelUpPoint);
			HighScore = 0;
			MonthyScore = 0;
		} else {
			MiniGameLevel = classData.Mastery.MasteryLevel;
			NextLevelUpPoint = classData.Mastery.CurrentExperience;
			TotalLevelUpPoint = classData.Mastery.NextLevelExperience;
			// The message shows the points still needed, e.g. NextLevelExperience 250 minus
			// CurrentExperience 180 gives 70.
			NextLevelUpPointMsg = SR.MissionLevelUpPointNextTime(classData.Mastery.NextLevelExperience - classData.Mastery.CurrentExperience);
			HighScore = classData.Mastery.HighScore;
			MonthyScore = classData.Mastery.MonthlyTotalScore;
		}
	}

	public enum MiniGameType
	{
		Battle,
		Cooperation,
		Soloist,
		DAMAGE
	}

	public int MiniGameID { get; private set; }

	public string MiniGameName { get; private set; }

	public MiniGameType MinigameType { get; private set; }

	public string MiniGameTypeName { get; private set; }

	public int MiniGameLevel { get; private set; }

	public string MiniGameLevelIconName { get; private set; }

	public int NextLevelUpPoint { get; private set; }

	public int TotalLevelUpPoint { get; private set; }

	public string NextLevelUpPointMsg { get; private set; }

	public int HighScore { get; set; }

	public int MonthyScore { get; set; }

	/// <summary>
	/// Returns an empty string for DAMAGE, the one member with no case here.
	/// </summary>
	private string GetGameTypeNameWithType (MiniGameType gameType)
	{
		string name = string.Empty;
		switch (gameType) {
		case MiniGameType.Battle:
			name = SR.MissionMiniGameTypeBattle;
			break;
		case MiniGameType.Cooperation:
			name = SR.MissionMiniGameTypeCooperation;
			break;
		case MiniGameType.Soloist:
			name = SR.MissionMiniGameTypeSingle;
			break;
		}
		return name;
	}
}
