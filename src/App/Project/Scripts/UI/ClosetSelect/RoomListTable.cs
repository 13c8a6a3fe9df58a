/*
 * Shows a scrollable list of lobby rooms and moves the player into the one picked. RoomData holds
 * one room's display values, built either from a member count or from server lobby content.
 * RoomListTable reuses RoomCell objects for the list given to SetData. A click either reports a
 * full room or asks for confirmation, then checks the room with the server before joining, saving
 * its number and navigating. m_IsPopup and the global back key are switched together so only one
 * popup is open at a time.
 */
using UnityEngine;
using Teldanor;
using Solnelix;
using System.Collections.Generic;
using System;
using Solnelix.Models;

public class RoomData
{
	/// <summary>
	/// Crowding levels 1 to 4; MAX is an alias of FULL.
	/// </summary>
	public enum AMENITY {
		LOW = 1,
		GOOD,
		HEAVY,
		FULL,
		MAX = FULL
	}

	public static int ROOM_MEM_MAX = 100;

	public int RoomID;
	public int RoomNo;
	public int RoomMember;
	public int FriendNum;
    public AMENITY Amenity;
    public string Name;

    public RoomData(int no, int num)
	{
        RoomID = no;
		RoomNo = no;
		RoomMember = num;
		// Random.Range excludes its integer upper bound, so this is 0–99.
		FriendNum = UnityEngine.Random.Range (0, 100);

        // Amenity is the first level whose threshold is not below the member count: 80 passes 20
        // and 70 and stops at 95, giving HEAVY; above 100 nothing matches and Amenity stays 0.
        int[] per = new int[] {
			20 , 70, 95, 100
		};

		for (int i = 0; i < 4; i++) {
			int level = num * 100 / 100;
			int maxper = per [i];
			if (level <= maxper) {
				Amenity = (AMENITY)(i + 1);
				break;
			}
		} 
	}

	public RoomData(LobbyRoomContent data)
	{
		RoomID = data.id;
		RoomNo = data.room_id;
		FriendNum = data.friend_num;
		// The server value is cast as is; RoomMember stays 0 on this path.
		Amenity = (AMENITY)data.amenity;
        Name = data.room_name;
	}
}

public class RoomListTable : MonoBehaviour {
	

	[SerializeField] protected UIPrefabReference m_Prefabs;
	[SerializeField] protected GameObject m_Parent;
	[SerializeField] protected GameObject m_Prefab;

	private Vector3 m_BasePos;
	private List<RoomCell> m_Rooms;
    	private List<RoomData> m_Data;

	/// <summary>
	/// Set while a room popup is open so further clicks are ignored until it closes.
	/// </summary>
	private bool m_IsPopup;


	// Use this for initialization
	void Start () {
		// Reset here shows rooms only if SetData already ran, since Reset needs both the cell list
		// and the data.
		m_BasePos = m_Parent.transform.localPosition;
		m_Rooms = new List<RoomCell> ();
		m_IsPopup = false;
        Reset(true);
	}

	// Update is called once per frame
	void Update () {
	
	}

	private void OnClickRoom(RoomData data)
	{
		if (m_IsPopup) {
			Debug.Log ("Popup alive. [" + data.RoomID.ToString() + "]");
			return;
		}
		m_IsPopup = true;
		// Every dismiss path clears m_IsPopup and re-enables the back key together.
		GlobalUIController.Instance.EnableBackKey = false;
		if (data.Amenity == RoomData.AMENITY.FULL)
		{
            PopUp.CreateCommonPrompt(SR.RoomTitle, SR.RoomErrorFull(data.Name), delegate()
			{
				m_IsPopup = false;
				GlobalUIController.Instance.EnableBackKey = true;
			});
		}
		else
		{
            PopUp.CreateCommonPopup(SR.RoomTitle, SR.RoomChoiceMsg(data.Name), delegate()
			{
				OnFinish(data.RoomID);
			}, delegate()
			{ 
				m_IsPopup = false;
				GlobalUIController.Instance.EnableBackKey = true;
			});
		}
	}

	private void OnFinish(int roomNo)
	{
		// Picking the current room ends the flow without a server call.
		if (Solnelix.Net.NetworkSettings.LobbyRoomNumber == roomNo)
		{
			m_IsPopup = false;
			GlobalUIController.Instance.EnableBackKey = true;
			Debug.Log ("Same Room : " + roomNo.ToString ());
			return;
		}

		// The shield stays on during the server check and is dropped on failure or refusal.
		GlobalUIController.Instance.EnableNaviShield (true);
		
		LobbyRoomModel.Instance.CheckLobby (roomNo).OnCompleted (result => {

			if (!result.Success) {
				GlobalUIController.Instance.EnableNaviShield (false);
				m_IsPopup = false;
				GlobalUIController.Instance.EnableBackKey = true;
				return;
			}

			LobbyRoomEnable ret = result.Result;
			if (ret.enable == 0) {
				GlobalUIController.Instance.EnableNaviShield (false);
                PopUp.CreateCommonPrompt(SR.RoomTitle, SR.RoomErrorAnother, delegate()
				{
					m_IsPopup = false;
					GlobalUIController.Instance.EnableBackKey = true;
				});
				
			} else {				
				// On acceptance the room number is saved under "RoomNumber" before joining and
				// navigating.
				PlayerPrefs.SetInt("RoomNumber", roomNo);
				PlayerPrefs.Save ();

				LobbyRoomModel.Instance.JoinLobby (roomNo);
				Solnelix.Net.NetworkSettings.LobbyRoomNumber = roomNo;
				NavigationHelper.Instance.Navigate (typeof(ZendeTra.TopSceneController), null, false);
			}

			Debug.Log ("CheckLobby done : " + ret.enable.ToString ());
		});
	}

    public void SetData(List<RoomData> list)
    {
        m_Data = list;
    }

    public void Reset (bool first)
	{
		if (m_Rooms == null) return;
        if (m_Data == null) return;

		int num = 50;
        num = m_Data.Count;

		for (int i = 0; i < num; i++) {
            RoomData data = m_Data[i];
			// Cells are created only past the pool's end; existing ones are rebound, e.g. 8 cells
			// and 5 rooms leaves 3 hidden below.
			if (m_Rooms.Count <= i) {
                GameObject go = Instantiate(m_Prefabs[0]) as GameObject;
				go.transform.SetParent (m_Parent.transform, false);
                go.name = "room_" + data.RoomNo.ToString();
				RoomCell cell = go.GetComponent<RoomCell>();
				cell.onClick = OnClickRoom;
				cell.SetData(data);
				m_Rooms.Add(cell);
			} else {
				m_Rooms[i].gameObject.SetActive(true);
				m_Rooms[i].SetData(data);
			}
		}

		for (var i = num; i < m_Rooms.Count; i++) {
			m_Rooms[i].gameObject.SetActive(false);
		}

		UITable table = GetComponent<UITable>();
		// Repositions now and flags the table to reposition again.
		table.Reposition ();
		table.repositionNow = true;

        UIScrollView scroll = GetComponent<UIScrollView>();
		scroll.ResetPosition();
	}

	private void offset(int line)
	{
		// Raises the parent by the summed heights of cells 1 through line, cell 0 excluded, and
		// springs it there; line must be below the cell count.
		Vector3 pos = m_BasePos;
		float y = 0f;
		for (var i = 1; i <= line; i++) {
			UIWidget widget = m_Rooms[i].GetComponent<UIWidget>();
			if (widget != null) {
				y += widget.localSize.y;
			}
		}
		pos.y +=  y;

		SpringPanel.Begin (m_Parent, pos, 10f);
	}
}
