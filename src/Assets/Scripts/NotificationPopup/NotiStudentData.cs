/*
 * Letter notification data with a user ID and name fixed at construction and a settable news item
 * read by the student cell and page.
 */
using UnityEngine;

using Solnelix;
using Solnelix.Models;


// おてがみデータ
public class NotiStudentData : NotificationData
{
	public NotiStudentData(int userID, string username) : base()
	{
		UserID = userID;
		Username = username;
	}

	public string Username { get; private set; }

	public int UserID { get; private set; }

	public Solnelix.Models.PlayerNewsItem StudentItem { get; set; }
}
