/*
 * Gives single-player mini-game scenes their shared ways to end: sending the result, retiring, or
 * retiring on application pause. Each path closes the top popup and goes back to the mission
 * scene.
 */
using UnityEngine;

using Solnelix.Models;
using Solnelix.MiniGames;

public abstract class MiniGameSingleSceneBase : MiniGameSceneBase
{
	protected override void Initialize()
	{
		base.Initialize();
	}
	
	public void Retire()
	{
		if (NavigationHelper.Instance == null) { return; }

		MissionModel.Instance.Retire();

		// ポップアップを閉じる
		PopUp.CloseTop();

		NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), null, true);
	}

	protected void Common_GameEnd()
	{
	}

	protected void Common_SendResult(string a_josn)
	{
		// With no navigation helper, the result JSON is only logged and nothing is sent.
		if (NavigationHelper.Instance == null) { Debug.Log(a_josn); return; }

		Utilities.CopyLastTeamIndex();

		// リザルトを送って、結果を受けとる
		if (MissionModel.Instance.CurrentTeam.MissionData != null)
		{
			MissionModel.Instance.GetMissionSingleResult(a_josn).ContinueWith(result =>
			{
				if (MiniGame.Current != null) { MiniGame.Current.Dispose(); }
				// ポップアップを閉じる
				PopUp.CloseTop();

				NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), result.Result, null, 0.5f, true);
			});
		}
		else
		{
			Retire();
		}
	}

	protected void ApplicationPauseUpdate(System.Action a_ControlEnd)
	{
		// Passes Retire to the base pause handling together with the caller's control-end action.
		ApplicationPause(a_ControlEnd, Retire);
	}
}
