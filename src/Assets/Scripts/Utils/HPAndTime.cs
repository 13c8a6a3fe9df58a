/*
 * Forwards HP changes to an HP gauge and the game time to a time display.
 */
using System;
using UnityEngine;

public class HPAndTime : MonoBehaviour
{
	public HPGaugeExt m_HPGauge;
	[SerializeField]
	private MiniGameTime m_Time;

	public void Init()
	{
		if (this.m_HPGauge == null)
		{
			return;
		}
		// Falls back to a maximum of 1 when no SystemManager instance exists.
		int maxHitPoint = 1;
		if (SystemManager.Instance != null)
		{
			maxHitPoint = SystemManager.Instance.CurrentProfile.BasicInfo.MaxHitPoint;
		}
		this.m_HPGauge.Init(maxHitPoint);
	}

	public void SetMaxHP(int maxHP)
	{
		this.m_HPGauge.Init(maxHP);
	}

	public void SetHP(int amount)
	{
		this.m_HPGauge.SetCurrentHP(amount, false);
	}

	/// <summary>
	/// Adds to the gauge's current value; no clamping happens here.
	/// </summary>
	public void IncreaseHP(int amount)
	{
		this.m_HPGauge.SetCurrentHP(this.m_HPGauge.CurrentValue + amount, false);
	}

	public void DecreaseHP(int amount)
	{
		this.m_HPGauge.SetCurrentHP(this.m_HPGauge.CurrentValue - amount, false);
	}

	public void SetGameTime(TimeSpan timeSpan)
	{
		this.m_Time.SetGameTime(timeSpan);
	}
}
