using System.Collections.Generic;

/// <summary>
/// 作られた Timer をまとめて進める（シーンが毎フレーム Update を呼ぶ）
/// </summary>
public static class TimerManager
{
	private static readonly List<Timer> s_Timers = new List<Timer>();

	/// <summary>前のシーンのタイマーを捨てる</summary>
	public static void Init()
	{
		s_Timers.Clear();
	}

	internal static void Add(Timer timer)
	{
		s_Timers.Add(timer);
	}

	public static void Update(float deltaTime)
	{
		foreach (Timer timer in s_Timers.ToArray())
		{
			timer.Update(deltaTime);
		}
	}
}
