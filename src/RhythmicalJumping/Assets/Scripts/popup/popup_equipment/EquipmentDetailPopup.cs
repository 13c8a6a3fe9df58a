/*
 * Shows one equipment item in a detail popup. The payload dictionary must hold both the
 * "Equipment" and "Callback" keys, because indexing a missing key throws. The callback, when
 * present, becomes the yes callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Beltelio.UI;
using Solnelix.Models;

namespace ZendeTra
{
	public class EquipmentDetailPopup :  CommonPopupController
	{
		[SerializeField]
		private ClosetItemDisplayController _displayController;
		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			var o = data as Dictionary<string, object>;

			// An owned Equipment is tried first. If that fails, raw EquipmentData is shown with 0
			// as the second argument. Any other type leaves the display untouched.
			var e = o ["Equipment"] as Equipment;
			if (e != null) {
				_displayController.SetInfor (e);
			} else {
				var ed = o ["Equipment"] as EquipmentData;
				if (ed != null) {
					_displayController.SetInforData (ed, 0);
				}
			}

			var callback = o ["Callback"] as Action;
			if (callback != null) {
				this.m_YesCallback = callback;
			}
		}
		#endregion
	}
}
