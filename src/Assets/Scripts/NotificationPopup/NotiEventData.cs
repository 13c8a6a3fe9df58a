/*
 * Notification data whose title and date are fixed at construction; its Date hides the base Date.
 */
using UnityEngine;

/// <summary>
/// Noti event data.
/// </summary>
public class NotiEventData : NotificationData
{
	public NotiEventData (string title, string date)
	{
		Date = date;
		Title = title;
	}

	public string ImgName { get; set; }
	public string Date { get; private set; }
	public string Title { get; private set; }
}
