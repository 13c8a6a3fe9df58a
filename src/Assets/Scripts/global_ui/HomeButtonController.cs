/*
 * Navigates to the top scene, with no move data, when clicked.
 */
using UnityEngine;
using ZendeTra;

public class HomeButtonController : MonoBehaviour {

	public void OnClick(){
		NavigationHelper.Instance.Navigate(typeof(TopSceneController),null);
	}
}
