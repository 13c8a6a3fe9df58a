using System;

/// <summary>
/// TimerManager が進める一回きりのカウントダウン。間隔が過ぎると止まって TimerTick を呼ぶ。
/// </summary>
public class Timer
{
	private float m_Interval;
	private float m_Remain;

	public Timer(string tag, float interval)
	{
		m_Interval = interval;
		m_Remain = interval;
		TimerManager.Add(this);
	}

	/// <summary>時間になったときの処理</summary>
	public Action TimerTick { get; set; }

	public bool IsRunning { get; private set; }

	/// <summary>残り秒数</summary>
	public float GetRemain()
	{
		return m_Remain;
	}

	/// <summary>間隔を変える（次の Start から）</summary>
	public void ChangeInterval(float interval)
	{
		m_Interval = interval;
	}

	/// <summary>最初から数え始める</summary>
	public void Start()
	{
		m_Remain = m_Interval;
		IsRunning = true;
	}

	/// <summary>止めて残りを戻す</summary>
	public void Stop()
	{
		IsRunning = false;
		m_Remain = m_Interval;
	}

	/// <summary>止まっていたところから数え直す（数えかけでなければ何もしない）</summary>
	public void Resume()
	{
		if (m_Remain <= 0f || m_Remain >= m_Interval)
		{
			return;
		}
		IsRunning = true;
	}

	internal void Update(float deltaTime)
	{
		if (!IsRunning)
		{
			return;
		}
		m_Remain -= deltaTime;
		if (m_Remain > 0f)
		{
			return;
		}
		m_Remain = 0f;
		IsRunning = false;
		if (TimerTick != null)
		{
			TimerTick();
		}
	}
}
