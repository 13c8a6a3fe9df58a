/*
 * Fills a game level header. It picks the title bar and high-score caption sprites by minigame
 * type and shows the equipment set and rank. It then calls the inherited SetLevelInfo.
 */
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class GameLevelController : MissionLevelController {

	[SerializeField]
	UISprite _gameTitle;

	[SerializeField]
	GamePlantSet _gamePlant;

	[SerializeField]
	UILabel _rankNum;
	[SerializeField]
	UISprite _highScoreBG;

	void Start()
	{
	}

	void Update()
	{

	}

	public void SetLevelInfo(MissionLevelData mData,ClassData data, int rank)
	{
		// title_bar1 stays for any type not matched below, and the high-score background is then
		// left unchanged.
		_gameTitle.spriteName = "title_bar1";
		if (mData.MinigameType == MissionLevelData.MiniGameType.Battle)
		{
			_gameTitle.spriteName = "title_bar2";
			if (_highScoreBG != null)
				_highScoreBG.spriteName = "txt_highdamage";
		}
		else if(mData.MinigameType == MissionLevelData.MiniGameType.Cooperation)
		{
			_gameTitle.spriteName = "title_bar1";
			if (_highScoreBG != null)
				_highScoreBG.spriteName = "txt_highscore";
		}
		else if(mData.MinigameType == MissionLevelData.MiniGameType.Soloist)
		{
			_gameTitle.spriteName = "title_bar3";
			if (_highScoreBG != null)
				_highScoreBG.spriteName = "txt_highscore";
		}

		_gamePlant.SetData(0, data, null);
		// A rank of 0 or less shows "--", so 0 shows "--" and 12 shows "12".
		if (rank > 0){
			_rankNum.text = rank.ToString();
		}else{
			_rankNum.text = "--";
		}
		// Calls the inherited three-argument overload with no ranking scene and 0.
		SetLevelInfo(mData, RankingSceneController.RankScene.None, 0);
	}
}
