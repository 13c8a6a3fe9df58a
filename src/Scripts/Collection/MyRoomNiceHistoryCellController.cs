/*
 * A list row for one entry of the room like history. UpdateCellData keeps the entry and fills the
 * name, elapsed-time text, appeal mark, thumbnail, badges and status message. Tapping the row
 * opens the avatar info popup for the entry it keeps.
 */
using UnityEngine;
using Solnelix;

public class MyRoomNiceHistoryCellController : MonoBehaviour {
	
	[SerializeField]
	protected UITexture _userPicture;
	[SerializeField]
	protected UILabel _nameLabel;
	[SerializeField]
	private UILabel _timeLabel;
	[SerializeField]
	private GameObject _friend;
	[SerializeField]
	private GameObject _notice;
	[SerializeField]
	protected UILabel _message;
	[SerializeField]
	protected UISprite _appeal;

	private Solnelix.Models.FurnitureModel.NiceHistoryResult m_data;

	/// <summary>
	/// Updates the cell data.
	/// </summary>
	/// <param name="a_data">Like history data.</param>
	public void UpdateCellData(Solnelix.Models.FurnitureModel.NiceHistoryResult a_data)
	{
		m_data = a_data;
		_nameLabel.text = m_data.PlayerInfo.Name;
		_timeLabel.text = UserSettings.DateDiff(m_data.LocalTimeSendDate) + "にいいね！をくれました！";
		
		if( _appeal != null ){
			_appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas ();
			// The sprite name is built from the mark id, so id 4 gives "appeal_4".
			_appeal.spriteName = "appeal_"+m_data.PlayerInfo.AppeaMarkID.ToString ();
		}
		
		_userPicture.mainTexture = LiveThumbTexture.Instance.Load(m_data.PlayerInfo.UserCode.ToString());

		_friend.SetActive ( m_data.IsFriend);
		// The notice badge shows only while IsReceived is 0.
		_notice.SetActive ( m_data.IsReceived == 0 );
		_message.text = m_data.PlayerInfo.StatusMessage;
	}

	public void OnClick()
	{
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlaySE( "Sound/SE/se_btn_tap" );
		}

		PopUp.CreateAvatarInforPopup(m_data);
	}
}
