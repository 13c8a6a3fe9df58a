namespace Solnelix.Net.Utilities
{
	using System;

	using System.Linq;
	using System.Diagnostics;
	using System.Reflection;

	/// <summary>
	/// class to help logging.
	/// </summary>
	public static class LogHelper
	{
		static Func<object, string> blv;

		public static void LogMethod2(params object[] args)
		{
		}

		/// <summary>
		/// Log calling of method.
		/// </summary>
		/// <param name="args">Optional Arguments which shows caller's arguments.</param>
		public static void LogMethod(params object[] args)
		{
			// A skip of 2 steps past both LogMethod overloads, so the reported name is this
			// method's caller.
			LogMethod(2, args);
		}


		/// <summary>
		/// Log calling of method.
		/// </summary>
		/// <param name="skip">The numbers to skip stack frames.</param>
		/// <param name="args">Optional Arguments which shows caller's arguments.</param>
		[Conditional("NETWORK_LOG_VISIBLE")]
		public static void LogMethod(int skip, params object[] args)
		{
			// Calls to this overload compile away unless NETWORK_LOG_VISIBLE is defined, and then
			// their arguments are never evaluated.
			var frame = new StackFrame(skip);
			var caller = frame.GetMethod().Name;

			var arguments = string.Empty;
			if (args.Length > 0)
			{
				arguments = string.Join(", ", args.Select(o => GetString(o)).ToArray());

			}
			UnityEngine.Debug.Log (string.Format ("[MLN:b]{0}({1})", caller, arguments));
		}

		static string GetString(object obj)
		{
			if (obj == null)
			{
				return "null";
			}
			else if (obj is ulong)
			{
				// ulong values are shown in hex; for example, 255 is shown as ff.
				return ((ulong)obj).ToString("x"); ;
			}
			else if (obj is string)
			{
				var s = (string)obj;
				if (s == string.Empty)
				{
					return "\"\"";
				}
				return s;
			}
			else
			{
				return obj.ToString();
			}
		}
	}
}
