/*
 * Holds one maintenance notice whose dates, title and message are fixed at construction. The item
 * id, count and received flag stay writable, and the table view updates that flag.
 */
using UnityEngine;

public class MaintenanceData
{

    public MaintenanceData(string dateUp, string title, string msg, string dateDown)
    {
        this.DateUp = dateUp;
        this.Title = title;
        this.Message = msg;
        this.DateDown = dateDown;
    }

    public string DateUp { get; private set; }
    public string DateDown { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    public int ItemID { get; set; }
    public int ItemNumber { get; set; }
    public bool IsReceiveItem { get; set; }
}
