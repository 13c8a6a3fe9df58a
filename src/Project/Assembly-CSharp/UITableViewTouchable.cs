/// <summary>
/// Notified when the row at an index in a table view is selected.
/// </summary>
public interface IUITableViewTouchable
{
	void DidSelectedRowAtIndexInTableView(UITableView tableView, int rowIndex);
}
