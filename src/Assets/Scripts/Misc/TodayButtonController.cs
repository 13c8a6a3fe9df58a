/*
 * Closes the popup's current navigation screen, queuing a popup reset for when the root item's
 * tween finishes, if it has one.
 */
using UnityEngine;
using ZendeTra;


public class TodayButtonController : MonoBehaviour
{
	public void OnClick()
	{
		var tweener = MonthlyBonusPopupController.Instance.MainNavigation.RootNavigationItem.GetComponent<UITweener>();

		if (tweener != null) {
			tweener.AddOnFinished(MonthlyBonusPopupController.Instance.Reset);
		}

		MonthlyBonusPopupController.Instance.MainNavigation.PopNavigationItem();
	}
}
