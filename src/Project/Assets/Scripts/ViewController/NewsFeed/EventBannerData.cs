/*
 * Holds one event banner's title and date, fixed by the constructor. Its image name, event item,
 * notification type and new flag are settable; the cell reads EventItem.AssetName.
 */
using UnityEngine;
using Solnelix.Models;

public class EventBannerData {

	public EventBannerData(string title, string date)
    {
        Date = date;
        Title = title;
    }

    public string ImgName { get; set; }
    public string Date { get; private set; }
    public string Title { get; private set; }
    public Solnelix.Models.EventNewsItem EventItem { get; set; }
    public NotificationTableView.NotificationType type { get; set; }

    public bool isNew { get; set; }
}
