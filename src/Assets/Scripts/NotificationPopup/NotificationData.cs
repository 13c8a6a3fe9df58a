/*
 * Fields shared by all notification data; isNew drives each cell's new-mark.
 */
using UnityEngine;

/// <summary>
/// Notification data.
/// </summary>
public class NotificationData
{
    public string Message { get; set; }

    public string Date { get; set; }

    public NotificationTableView.NotificationType type{ get; set; }

    public bool isNew { get; set; }
}
