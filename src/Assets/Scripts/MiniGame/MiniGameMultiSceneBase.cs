/*
 * Adds the shared shutdown path for multiplayer minigame scenes. SceneEnd does nothing while
 * m_SleepCount is positive. Otherwise it tears the scene down through GCEnd, copies the last team
 * index, and requests the mission result. When that result arrives it disposes the current
 * MiniGame and navigates to the mission scene, passing the result, or null and true if there is
 * none.
 */
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using ZendeTra;
using System;
using Beltelio;

public abstract class MiniGameMultiSceneBase : MiniGameSceneBase
{
	protected override void Initialize()
	{
		base.Initialize();
	}

	protected void ApplicationPauseUpdate( Action a_Retire )
	{
		ApplicationPause( ControlEnd, a_Retire );
	}

	public virtual void ControlEnd()
	{
		m_Gameover = true;
		PopUp.CloseTop();
	}

	public virtual void GCEnd()
	{
		GCEndDo( () =>
		{
		} );
	}
	protected void GCEndDo( Action a_Clear )
	{

		// Order matters here: the loading overlay and disabled buttons are in place and audio is
		// stopped before a_Clear runs and the collector is forced.
		LoadingController.Instance.ShowBigLoading();
		ButtonEnable( false );
		SoundManager.Instance.StopBGM();

		SoundManager.Instance.StopSE();

		m_TextureLoadFlgGetter = null;
		if( a_Clear != null ){ a_Clear(); }

		System.GC.Collect();
	}

	protected void SceneEnd()
	{
        if (m_SleepCount > 0)
        {
            return;
        }
		GCEnd();

		Utilities.CopyLastTeamIndex();

		Debug.Log("リザルトシーンへ移行");
		var res = MissionModel.Instance.GetMissionResult();

		res.ContinueWith((result) =>
		                 {
			if(Solnelix.MiniGames.MiniGame.Current != null)
			{
				Solnelix.MiniGames.MiniGame.Current.Dispose();
			}
			if(result.Result != null)
			{
				NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), result.Result);
			}
			else
			{
				NavigationHelper.Instance.Navigate(typeof(ZendeTra.MissionSceneController), null, true);
			}
		});
	}

	public virtual void ButtonEnable( bool l_flg ) { }
}
