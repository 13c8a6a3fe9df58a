/*
 * Wraps one inner exception, passing a null message to the base Exception.
 */
using System;

namespace Beltelio
{
	[System.Serializable]
	public class AggregateException : Exception
	{
		public AggregateException(Exception innerException)
			: base(null, innerException)
		{
		}
	}
}
