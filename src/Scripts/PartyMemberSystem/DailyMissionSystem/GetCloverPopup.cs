/*
 * A common popup subclass that holds a serialized clover icon sprite. Its OnSet casts the passed
 * data to a string-keyed dictionary and applies nothing from it.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltelio.UI;
using Solnelix.Models;

namespace ZendeTra
{
	//=========================================================
	public class GetCloverPopup : CommonPopupController
	{
		[SerializeField]
		private UISprite _cloverIconSprite;

		public override void OnSet(object data)
		{
			Dictionary<string, object> dic = data as Dictionary<string, object>;
		}
	}
}
