/*
 * Menu button that hides its notice object at start and, when tapped with no popup open, opens the
 * catalogue through GlobalUIController.
 */
using UnityEngine;
using ZendeTra;
using Solnelix.Models;
using LitJson;
public class MenuButtonController : MonoBehaviour {

	[SerializeField]
	private GameObject m_Notice;
	private static TopSceneController.OnBadgeUpdateHandler bqd; 
	

	// Use this for initialization
	void Start () {
		if(m_Notice!=null){
			m_Notice.SetActive(false);//オブジェクトを非表示に.
		}

		// Because of this early return, both the badge subscription and the click hook are set up
		// only when TopSceneController.Instance exists.
		if(TopSceneController.Instance==null){
			Debug.LogWarning("TopSceneController.Instance = null.");
			return;
		}

		TopSceneController.Instance.OnBadgeUpdateEvent +=()=>{

			return;
		};

		UIEventListener.Get(gameObject).onClick = OnMenuClick;

	}

	void OnMenuClick(GameObject go){
		if(PopUp.IsAnyPopup()){
			Debug.Log("Popup alive...");
			return;
		}

		GlobalUIController.Instance.OnCatalogueTap ();
	}


}
