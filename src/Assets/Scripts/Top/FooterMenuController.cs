/*
 * Footer buttons that change scenes, hiding the chat with a 0.5 s delay before each navigation;
 * the shortcut button only logs.
 */
using UnityEngine;

public class FooterMenuController : MonoBehaviour {

	public void OnComuButtonTap(){
		ChangeScene (typeof(ZendeTra.ComuSceneController));
	}
	
	public void OnMyCharaButtonTap(){
		ChangeScene (typeof(ZendeTra.MyCharaScene));
	}
	
	public void OnShortcutButtonTap(){
		Debug.Log("OnShortcutButtonTap");
	}
	
	public void OnMenuButtonTap(){
		ChangeScene (typeof(Menu_TopSceneController));
	}
	
	private void ChangeScene (System.Type type){
		
		//ここでチャットの非表示してからシーンへ飛ぶ
		ChatController.Instance.SetShowDelay(false,0.5f);
		NavigationHelper.Instance.Navigate(type, null, null, 1f, false);
	}
}
