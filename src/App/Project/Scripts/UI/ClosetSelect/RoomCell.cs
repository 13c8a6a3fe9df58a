/*
 * Shows one lobby room in a selection grid: its amenity sprite, its number, its name, an optional
 * friend badge, and a border for the room the player is in. Clicking the cell passes the room it
 * was last given to the onClick callback.
 */
using UnityEngine;
using Teldanor;
using System;

public class RoomCell : MonoBehaviour {
	[SerializeField] protected UISprite m_Amenity;
	[SerializeField] protected UINumberSprite m_Number;
	[SerializeField] protected UILabel m_RoomName;
	[SerializeField] private GameObject m_Border;

	[SerializeField] private RoomFriend m_Friend;

	private string ROOM_AMENITY_ICON = "icon_room_amenity";
	private string ROOM_AMENITY_TEXT = "txt_room_amenity";

	private RoomData m_RoomData;

	public Action<RoomData> onClick;

	void Start () {
		// Replaces any click handler already on this object, so only this cell's handler runs.
		UIEventListener.Get (gameObject).onClick = OnRoomClick;
	}

	void Update () {
	
	}

	private void OnRoomClick(GameObject go)
	{
		// Passes null if SetData has not been called yet.
		if (onClick != null) onClick (m_RoomData);
	}

	public void SetData(RoomData data)
	{
		m_RoomData = data;
		int amenity = (int)data.Amenity;
		// The sprite name is the text prefix plus the amenity's integer value, so an amenity of 2
		// gives "txt_room_amenity2".
		m_Amenity.spriteName = ROOM_AMENITY_TEXT + amenity.ToString();
		m_Number.integer = data.RoomNo;

        m_RoomName.text = data.Name;

        // The friend badge appears only for a count above zero. Zero or a negative count hides it.
        if (data.FriendNum > 0)
        {
            m_Friend.gameObject.SetActive(true);
            m_Friend.SetData(data.FriendNum);
        }
        else
        {
            m_Friend.gameObject.SetActive(false);
        }
        
        int id = Solnelix.Net.NetworkSettings.LobbyRoomNumber;
        // The border marks the room whose ID matches the lobby room number in the network
        // settings.
        if (data.RoomID == id)
        {
            m_Border.SetActive(true);
        }
        else
        {
            m_Border.SetActive(false);
        }
	}
}
