/*
 * Runs the present button on the top screen. A click opens the gift box page, and a badge shows
 * how many new gifts there are. The badge is refreshed each time the top scene raises its badge
 * update event.
 */
using UnityEngine;

public class GiftBoxPresentBtnController : MonoBehaviour
{
	private const string PresentInIcon    = "gift_icon_present_in";    // プレゼントの中身があるとき
	private const string PresentEmptyIcon = "gift_icon_present_empty"; // プレゼントが空のとき
	
	[SerializeField]
	private UIButton _presentButton;
	
	private bool _isNewPresentReceived;
	
	[SerializeField, Tooltip("通知バッジオブジェクト")]
	private GameObject _noticeMark;
	
	[SerializeField, Tooltip("新着の数を表示するテキストオブジェクト")]
	private UILabel _newGiftNumber;
	

	public bool IsNewPresentReceived{
		get{ return _isNewPresentReceived; }
		set{
			_isNewPresentReceived = value;
			ChangePresentStatus(_isNewPresentReceived);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(_presentButton.gameObject).onClick = OnPresentClick;
		_noticeMark.SetActive (false);
		
		// Without the top scene instance the handler is never attached, so the badge stays hidden.
		if( ZendeTra.TopSceneController.Instance == null ){
			Debug.LogWarning( "TopSceneController.Instance = null." );
			return;
		}
		ZendeTra.TopSceneController.Instance.OnBadgeUpdateEvent += delegate{
			// Two school gifts and one player gift show the badge with "3"; a total of 0 hides it.
			int newGiftCount = Solnelix.Models.MyPageModel.Instance.SchoolGiftCount + Solnelix.Models.MyPageModel.Instance.PlayerGiftCount;
			if(newGiftCount > 0){
				_noticeMark.SetActive (true);
				IsNewPresentReceived = true;
				_newGiftNumber.text = newGiftCount.ToString ();
			}else{
				_noticeMark.SetActive (false);
				IsNewPresentReceived = false;
			}
			ChangePresentStatus (_isNewPresentReceived);
		};
	}
	
	private void OnPresentClick(GameObject go)
	{
		// Clicks are ignored while any popup is open.
		if( PopUp.IsAnyPopup() ){
			Debug.Log( "Popup alive..." );
			return;
		}
		
		// プレゼントボックスのページに移動
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap",1,false);
		NavigationHelper.Instance.Navigate(typeof(ZendeTra.GiftBoxPage), null, false);
		ChangePresentStatus (false);
	}
		
		
		
	private void ChangePresentStatus(bool isNewPresent)	{
	}
		

}
