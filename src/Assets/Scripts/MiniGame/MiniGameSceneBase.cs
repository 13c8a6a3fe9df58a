using System;
using UnityEngine;
using ZendeTra;

/// <summary>
/// マルチ・シングルのミニゲーム画面の共通部分（読み込みの進み具合、ゲームオーバー、アプリの中断）
/// </summary>
public abstract class MiniGameSceneBase : TorlaNorPage
{
	/// <summary>ゲームが終わった（以後の受信は無視する）</summary>
	protected bool m_Gameover;

	/// <summary>アプリが中断している数（中断中はリザルトへ進まない）</summary>
	protected int m_SleepCount;

	protected TextureLoadFlgGetter m_TextureLoadFlgGetter;

	/// <summary>読み込みが終わり、ゲームを開始した</summary>
	protected bool m_LoadEndFlg;

	/// <summary>サーバーからゲーム開始を受けた</summary>
	protected bool m_ConnectStartFlg;

	private bool m_Resumed;

	protected override void Initialize()
	{
		base.Initialize();

		m_Gameover = false;
		m_SleepCount = 0;
		m_LoadEndFlg = false;
		m_ConnectStartFlg = false;
		m_TextureLoadFlgGetter = new TextureLoadFlgGetter( this );
	}

	private void OnApplicationPause( bool a_Pause )
	{
		if( a_Pause )
		{
			m_SleepCount++;
		}
		else if( m_SleepCount > 0 )
		{
			m_Resumed = true;
		}
	}

	/// <summary>
	/// 毎フレーム呼ぶ。中断から戻ったときは、通信が切れているのでゲームを終えてリタイアする。
	/// </summary>
	protected void ApplicationPause( Action a_ControlEnd, Action a_Retire )
	{
		if( !m_Resumed ){ return; }
		m_Resumed = false;
		m_SleepCount = 0;

		if( m_Gameover ){ return; }
		Debug.Log( "アプリ中断から復帰：リタイア" );
		if( a_ControlEnd != null ){ a_ControlEnd(); }
		if( a_Retire != null ){ a_Retire(); }
	}
}
