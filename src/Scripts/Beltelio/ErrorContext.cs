/*
 * Routes errors through a replaceable process-wide handler; the lazily created default logs each
 * error to the Unity console and returns Operation.Completed.
 */
using UnityEngine;

namespace Beltelio
{
	public class ErrorContext
	{
		public static ErrorContext Current {
			get {
				if (_sCurrent == null) {
					_sCurrent = new ErrorContext();
				}
				
				return _sCurrent;
			}
		}

		public virtual Operation Post(object error)
		{			
			Debug.LogError("[:r]" + (error != null ? error.ToString() : "(null)"));

			return Operation.Completed;
		}

		private static ErrorContext _sCurrent;

		/// <summary>
		/// Passing null makes Current create a fresh default on its next access.
		/// </summary>
		public static void SetErrorContext(ErrorContext context)
		{
			_sCurrent = context;
		}
	}
}
