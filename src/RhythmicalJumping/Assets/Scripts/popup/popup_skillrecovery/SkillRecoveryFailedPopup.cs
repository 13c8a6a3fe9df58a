/*
 * Failure popup that stores an optional "callback" from a dictionary payload and runs it whenever
 * the component is disabled, before the base disable logic. The payload must be a dictionary.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ZendeTra
{
	public class SkillRecoveryFailedPopup : CommonPopupController 
	{
		#region VARS
		protected Action m_Callback;
		#endregion

		#region OVERRIDE
		public override void OnSet (object data)
		{
			var o = data as Dictionary<string, object> ;
			if (o.ContainsKey ("callback")) {
				m_Callback = o ["callback"] as Action;
			}
		}

		/// <summary>
		/// Runs on every disable, not just the first one.
		/// </summary>
		public override void OnDisable ()
		{
			if (m_Callback != null) {
				m_Callback ();
			}
			base.OnDisable ();
		}
		#endregion
	}
}
