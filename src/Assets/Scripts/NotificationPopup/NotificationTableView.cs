using UnityEngine;

// NotiList がこの一覧表の代わり。通知の種類だけがここに残る
public class NotificationTableView
{
	public enum NotificationType
	{
		FromStudent,
		FromSchool,
		FromEvent,
	}
}
