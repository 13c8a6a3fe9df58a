/*
 * Shows stamina as a gauge and label and counts down the time to the next recovery each second.
 * Init seeds the countdown from the cached profile info, Start redraws after an async profile
 * refresh, and Update writes the counted stamina and remaining time back into the shared info. The
 * countdown runs only while the remaining-time label is active, which Refresh turns off at full
 * stamina.
 */
using System.Collections;
using UnityEngine;
using Solnelix.Models;

public class StaminaDisplayer : MonoBehaviour
{
	#region Stamina

	/// <summary> 1 minute </summary>
	int DELTA = 60;

	#endregion
	#region Components
	[SerializeField] private UIProgressBar m_Gauge;
	[SerializeField] private UILabel m_GaugeLabel;
	[SerializeField] private UILabel m_RemainTime;

	#endregion

	#region Temp value
	private float		m_timer;
	private int			m_lastTime;
	/// <summary>
	/// Seconds until the next recovery point; the first interval comes from the profile, later ones
	/// are m_recover.
	/// </summary>
	private int			m_delta;
	private int			m_recover;
	private int			m_stamina;
	private int			m_min;
	private int			m_sec;
	#endregion

	IEnumerator Start()
	{
		Init();

		bool done = false;
		ProfileModel.Instance.RefreshAsync().OnCompleted((result) =>
		{
			Refresh();
			done = true;
		});
		while (!done)
		{
			yield return null;
		}
	}

	private void Update()
	{
        if (!m_RemainTime.gameObject.activeSelf)
		{
			return;
		}

		m_timer += Time.deltaTime;
		var currentInfo = SystemManager.Instance.CurrentProfileBasicInfo;
		// With NextRecoveyTime 125 the clock starts at 02:05; after 125 s stamina rises by one and
		// the next interval is 180 s, shown as 03:00.
		if (m_timer > m_delta)
		{
			m_stamina++;
			if (m_stamina <= currentInfo.MaxStamina)
			{
				m_min = m_recover / DELTA;
				m_sec = m_recover % DELTA;

				currentInfo.CurrentStamina  = m_stamina;
				currentInfo.NextRecoveyTime = m_recover;

				Refresh();
			}
			m_timer = 0;
			m_lastTime = 0;
			m_delta = m_recover;
		}
		else
		{
			var sec = (int)m_timer;
			if (m_lastTime != sec)
			{
				if (m_sec > 0)
				{
					// Subtracts every whole second passed since the last tick, so a frame longer
					// than a second keeps the clock in step.
					m_sec -= sec - m_lastTime;
				}
				else
				{
					if (m_min > 0)
					{
						m_min--;
					}
					if (m_stamina <= currentInfo.MaxStamina)
					{
						// At 00 seconds the minute drops by one and the seconds wrap to 59, e.g.
						// 02:00 becomes 01:59.
						m_sec = (DELTA - 1);
					}
				}
				if (m_sec < 0)
				{
					m_sec = 0;
				}

				currentInfo.NextRecoveyTime = m_min * DELTA + m_sec;

				UpdateTime();
				m_lastTime = sec;
			}
		}
	}

	public void Init()
	{
		PlayerInfo info = SystemManager.Instance.CurrentProfileBasicInfo;
		m_min = info.NextRecoveyTime / DELTA;
		m_sec = info.NextRecoveyTime % DELTA;

		m_timer = 0;
		m_lastTime = 0;
		m_delta = info.NextRecoveyTime;
		m_recover = 180;
		Refresh();
	}

	public void Refresh()
	{
		var currentInfo = SystemManager.Instance.CurrentProfileBasicInfo;
		m_GaugeLabel.text = string.Format("{0}/{1}", currentInfo.CurrentStamina, currentInfo.MaxStamina);
		m_Gauge.value = (currentInfo.CurrentStamina * 1.0f / currentInfo.MaxStamina);
        m_RemainTime.gameObject.SetActive(m_Gauge.value < 1f);
		UpdateTime();

		m_stamina = currentInfo.CurrentStamina;
	}

	void UpdateTime()
	{
		string	time = string.Format("{0:D2}:{1:D2}", m_min, m_sec);
		m_RemainTime.text = time;
	}
}
