/*
 * Shows a room's friend count as text on a badge.
 */
using UnityEngine;
using Teldanor;

public class RoomFriend : MonoBehaviour {
	[SerializeField] protected UISprite m_Amenity;
	[SerializeField] protected UILabel m_Number;

	void Start () {
	
	}

	void Update () {
	
	}

	public void SetData(int num)
	{
		// For example, 3 is displayed as "3".
		m_Number.text = num.ToString ();
	}
}
