using UnityEngine;

/// <summary>
/// Noti school data.
/// </summary>
public class NotiSchoolData : NotificationData
{
	/// <summary>
	/// Null after construction; assign it before handing the data to a cell.
	/// </summary>
	public Solnelix.Models.SchoolNewsItem SchoolItem;

	public NotiSchoolData () : base()
	{
	}
}
