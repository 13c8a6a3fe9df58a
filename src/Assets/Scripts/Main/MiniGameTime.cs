/*
 * Shows a game time as HH:MM:SS on a label and keeps the stored time when an update falls two or
 * more seconds below it.
 */
using UnityEngine;
using System;

public class MiniGameTime : MonoBehaviour {

	[SerializeField] private UILabel m_GameTime;
	private TimeSpan m_Time;

	public void SetGameTime(TimeSpan timeSpan){
		// 封包计时不准和格式化不统一问题暂时加入一个2秒误差
		if (m_Time < timeSpan + new TimeSpan(0,0,2)) {
			m_Time = timeSpan;
		}
		m_GameTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 
		                                m_Time.Hours, 
		                                m_Time.Minutes,
		                                m_Time.Seconds); 
	}

}
