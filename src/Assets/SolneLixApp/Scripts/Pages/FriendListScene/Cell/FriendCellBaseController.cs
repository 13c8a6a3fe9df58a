/*
 * Base view for one friend row in an NGUI list. UpdateCellData fills the name, last-login text,
 * avatar icon and appeal mark from a FriendDataBasic, and the three-argument form also sets up the
 * edit-mode checkbox and the background width. EnterOrOutEditMode switches a visible row between
 * modes, resizing the background either at once or by a short tween, then runs a callback.
 * Checkbox clicks, wired in Start, raise CheckBoxEvent with the row's table index and checked
 * state. The row keeps the last FriendDataBasic it was given, so a later avatar click can open
 * that friend's profile popup.
 */
using System;
using System.Collections;
using UnityEngine;
using Solnelix.Models;

public class FriendCellBaseController:MonoBehaviour
{

	/// <summary>
	/// Receives the row's UITableViewCell index and the checkbox value read at click time.
	/// </summary>
	public delegate void CheckBoxHandler(int rowIndex,bool isChecked);
	public event CheckBoxHandler CheckBoxEvent;


	#region public

	public virtual void UpdateAvtarIcon(FriendDataBasic friendData)
	{
		if (_userIcon != null) {

			_userIcon.SetIcon(friendData.PlayerID.ToString());
		}
	}

	protected virtual void UpdateCellData(FriendDataBasic friendData)
	{
		_friendDataBasic = friendData;

		_nameLabel.text = friendData.UserName;

		if (_timeLabel != null) {
			// The text is the localized prefix followed by UserSettings.DateDiff of the profile's
			// local last-login time, so friendProfile must be set before this call.
			_timeLabel.text = Solnelix.SR.FriendLoginTimeSpanTitle + UserSettings.DateDiff(friendData.friendProfile.PlayerInfo.LocalTimeLastLogin);
		}

		bool isLogin = false;
		if (isLogin) {
			if(_timeLabel != null)
			{
				_timeLabel.gameObject.SetActive(false);
			}
			if(_login != null)
			{
				_login.SetActive(true);
			}
		} else {
			if(_timeLabel != null)
			{
				_timeLabel.gameObject.SetActive(true);
			}
			if(_login != null)
			{
				_login.SetActive(false);
			}
		}


		UpdateAvtarIcon (friendData);

		if (_appeal != null) {
			_appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas ();
			// The sprite name is "appeal_" plus the mark ID: ID 3 selects "appeal_3" in the atlas
			// that GlobalUIController supplies.
			_appeal.spriteName = "appeal_" + friendData.friendProfile.PlayerInfo.AppeaMarkID;
		}

	}

	/// <summary>
	/// Does what the one-argument form does and also applies edit mode; passing force as true
	/// leaves the background width as it is.
	/// </summary>
	protected virtual void UpdateCellData(FriendDataBasic friendData, bool isEditMode, bool force)
	{
		_friendDataBasic = friendData;

		_nameLabel.text = friendData.UserName;

		if (_timeLabel != null) {
			_timeLabel.text = Solnelix.SR.FriendLoginTimeSpanTitle + UserSettings.DateDiff(friendData.friendProfile.PlayerInfo.LocalTimeLastLogin);
		}

		bool isLogin = false;
		if (isLogin) {
			if(_timeLabel != null)
			{
				_timeLabel.gameObject.SetActive(false);
			}
			if(_login != null)
			{
				_login.SetActive(true);
			}
		} else {
			if(_timeLabel != null)
			{
				_timeLabel.gameObject.SetActive(true);
			}
			if(_login != null)
			{
				_login.SetActive(false);
			}
		}

		if (_checkBoxToggle != null) {
			_checkBoxToggle.gameObject .SetActive (isEditMode);
			_checkBoxToggle.value=friendData.IsChecked;
			// In edit mode, once FriendListPage reports the delete limit reached, an unchecked box
			// has its collider and button disabled so no more rows can be ticked. Checked rows
			// stay clickable so they can be unticked.
			if(isEditMode&& ZendeTra.FriendListPage.Instance.IsReachLimitDeleteNumber && _checkBoxToggle.value ==false)
			{
				_checkBoxToggle.GetComponent<BoxCollider>(). enabled = false;
				_checkBoxToggle.GetComponent<UIButton>().enabled=false;
			}
			else
			{
				_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
				_checkBoxToggle.GetComponent<UIButton>().enabled=true;
			}

		}

		UpdateAvtarIcon (friendData);

		if (_appeal != null) {
			_appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas ();
			_appeal.spriteName = "appeal_" + friendData.friendProfile.PlayerInfo.AppeaMarkID;
		}

		// The background width becomes 410 in edit mode and 476 otherwise, and the height is kept.
		if (!force) {
			int Width;
			if (isEditMode) {
				Width = EDIT_MODE_WIDTH;			
			} else {
				Width = NORMAL_MODE_WIDTH;
			}
			_backgroundSprite.SetDimensions (Width, (int)_backgroundSprite.localSize.y);
		}
		if (_hideGameObject != null) {
			_hideGameObject.SetActive(!isEditMode);
		}
	}

	/// <summary>
	/// Ignored while the friend list page is in edit mode, so a tap there does not open the popup.
	/// </summary>
	public virtual void OnAvatarIconClick ()
	{
		if(ZendeTra.FriendListPage.Instance!= null
			&& ZendeTra.FriendListPage.Instance.IsEditMode)
		{			
			return;
		}

	
		if (_friendDataBasic != null)
		{
			PopUp.CreateAvatarInforPopup(_friendDataBasic.friendProfile);
		}
	}
	#endregion public

	/// <summary>
	/// Background widths in pixels; edit mode is 66 pixels narrower.
	/// </summary>
	protected const int EDIT_MODE_WIDTH = 410;
	protected const int NORMAL_MODE_WIDTH = 476;

	#region protected variable

	[SerializeField]
	protected AvatarIconController _userIcon;

	[SerializeField]
	protected UISprite _appeal;	

	[SerializeField]
	protected UILabel _nameLabel;

	[SerializeField]
	private UILabel _timeLabel;

	[SerializeField]
	private GameObject _login;

	[SerializeField]
	private UISprite _backgroundSprite;

	[SerializeField]
	protected UIToggle _checkBoxToggle;

	[SerializeField]
	protected GameObject _hideGameObject;

	protected FriendDataBasic _friendDataBasic;
	#endregion protected variable

	#region protected function

	protected virtual void Start ()
	{
		if (_checkBoxToggle != null) {
			// This assigns the listener rather than adding it, so it replaces any other onClick on
			// the checkbox object.
			UIEventListener.Get (_checkBoxToggle.gameObject).onClick = OnCheckBoxClick;
		}
	}

	protected void OnCheckBoxClick (GameObject go)		
	{
		if (CheckBoxEvent != null) {
			// Needs a UITableViewCell on the same GameObject to supply the row index.
			CheckBoxEvent (gameObject.GetComponent<UITableViewCell> ().Index, _checkBoxToggle.value);
		}
	}

	/// <summary>
	/// Does nothing for inactive rows. Leaving edit mode re-enables and unticks the checkbox before
	/// hiding it. Unlike UpdateCellData, this method needs _checkBoxToggle and _hideGameObject
	/// assigned.
	/// </summary>
	protected void EnterOrOutEditMode(bool isEditMode, Action afterAction, bool isPlayAnimate)
	{
		if (gameObject != null) {
			if (gameObject.activeSelf) {
				int Width;
				if (isEditMode) {
					Width = EDIT_MODE_WIDTH;
				} else {
					Width = NORMAL_MODE_WIDTH;
					_checkBoxToggle.GetComponent<BoxCollider> ().enabled = true;
					_checkBoxToggle.GetComponent<UIButton>().enabled=true;
					_checkBoxToggle.value = false;
				}
				_checkBoxToggle.gameObject .SetActive (isEditMode);
				_hideGameObject.SetActive(!isEditMode);

				if (isPlayAnimate) {
					StartCoroutine (PlayAnimate (afterAction, Width, isEditMode));
				} else {
					EnterEditModeWithoutAnimate(afterAction, Width, isEditMode);;
				}
			}
		}
	}
	
	/// <summary>
	/// When the limit is reached only unchecked boxes are locked; otherwise every box is unlocked.
	/// </summary>
	protected void OnCheckReachLimit(bool isReachLimit)
	{
		if (isReachLimit) {
			if(_checkBoxToggle.value ==false)
			{
				_checkBoxToggle.GetComponent<BoxCollider>(). enabled = false;
				_checkBoxToggle.GetComponent<UIButton>().enabled=false;
			}
			else
			{
				_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
				_checkBoxToggle.GetComponent<UIButton>().enabled=true;
			}
		} else {
			_checkBoxToggle.GetComponent<BoxCollider>(). enabled = true;
			_checkBoxToggle.GetComponent<UIButton>().enabled=true;
		}
	}

	private void EnterEditModeWithoutAnimate(Action afterAction,int width, bool isEditMode)
	{
		_backgroundSprite.SetDimensions (width, (int)_backgroundSprite.localSize.y);
		if (afterAction != null) {
			afterAction ();
		}
	}
		
	/// <summary>
	/// Tweens the width over 0.1 seconds and waits that long. afterAction is called without a null
	/// check, so animated callers must pass one.
	/// </summary>
	private IEnumerator PlayAnimate(Action afterAction, int width, bool isEditMode)
	{
		TweenWidth.Begin (_backgroundSprite, 0.1f, width);
		yield return new WaitForSeconds (0.1f);
		afterAction ();

		yield return null;
	}

	#endregion protected function
}

/// <summary>
/// Friend entry shared by the list cells. IsChecked holds the edit-mode selection that
/// UpdateCellData copies into the checkbox, and friendProfile supplies the last-login time and
/// appeal mark.
/// </summary>
public abstract class FriendDataBasic
{
	public int PlayerID{ get; private set;}
	public string UserName{ get; private set;}
	public string LastDate{ get; private set;}
	public bool IsChecked{ get; set;}

	public FriendDataBasic(int playerID, string userName, string lastDate)
	{
		PlayerID = playerID;
		UserName = userName;
		LastDate = lastDate;
	}

	public OthersSummaryProfile friendProfile{get;set;}
}
