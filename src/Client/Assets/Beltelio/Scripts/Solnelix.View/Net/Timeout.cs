/*
 * A deadline measured with Time.realtimeSinceStartup, so Time.timeScale does not affect it. Set
 * rejects negative durations. IsTimeout turns true only when elapsed time strictly exceeds the
 * duration, so a zero duration expires as soon as time advances.
 */
using System;
using Beltelio;

namespace Solnelix.Net
{
	class Timeout
	{
		private float _duration;
		private float _startTime;

		Timeout(float seconds)
		{
			_duration = seconds;
			_startTime = UnityEngine.Time.realtimeSinceStartup;
		}

		public bool IsTimeout
		{
			get { return (UnityEngine.Time.realtimeSinceStartup - _startTime > _duration); }
		}

		public static Timeout Set(float seconds)
		{
			if (seconds < 0.0f)
				throw new ArgumentOutOfRangeException("seconds");
			
			return new Timeout(seconds);
		}

	}
}
