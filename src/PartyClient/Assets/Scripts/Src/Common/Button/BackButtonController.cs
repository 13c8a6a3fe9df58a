/*
 * Forwards this object's OnClick to NavigationHelper.Instance.GoBack with its default one-second
 * fade.
 */
using UnityEngine;

public class BackButtonController : MonoBehaviour {

	void OnClick()
	{
		NavigationHelper.Instance.GoBack();
	}
}
